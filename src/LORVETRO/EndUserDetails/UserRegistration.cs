/*
 * Looks up one pending registration by the RegistrationId request value in the WEBADMIN database
 * and copies its first row onto a user object. That object is handed to the ODIN upload, and
 * strResult carries the outcome text for the page, set on each of the three paths: not found,
 * sent, or failed.
 */
using System;
using System.Data;
using LORVETRO.GenericBL;
using Microsoft.Practices.EnterpriseLibrary.Data;

namespace LORVETRO.EndUserDetails
{
    /// <summary>
    /// web/EndUser/Registration.aspx: registers an end user (RegistrationId, a WEBADMIN registration whose mobile number
    /// and e-mail are kept compressed) with ODIN through UserMSMQUpload.SendUserDataToODIN.
    /// </summary>
    public class UserRegistration : System.Web.UI.Page
    {
        protected string strResult = string.Empty;

        protected void Page_Load(object sender, EventArgs e)
        {
            string strRegistrationId = Convert.ToString(Request["RegistrationId"]);
            try
            {
                // The stored procedure takes the registration id as its only parameter, and only
                // the first result table is read.
                DataTable dtUser = DatabaseFactory.CreateDatabase(GenericConfigManager.WEBADMIN_CONN_STRING, true)
                    .ExecuteDataSet("stp_GetNewUserRegistration", strRegistrationId).Tables[0];
                if (dtUser.Rows.Count == 0)
                {
                    strResult = "Registration " + strRegistrationId + " not found";
                    return;
                }
                DataRow dr = dtUser.Rows[0];
                // A null nCategory or nStatus makes Convert.ToInt32 throw, which lands in the
                // catch so nothing is sent.
                UserMSMQUpload.SendUserDataToODIN(new LORVETRO.UserBL.User
                {
                    NewUserRegistrationId = strRegistrationId,
                    GroupId = Convert.ToString(dr["sGroupId"]),
                    FirstName = Convert.ToString(dr["sFirstName"]),
                    LastName = Convert.ToString(dr["sLastName"]),
                    Password = Convert.ToString(dr["sPassword"]),
                    Category = Convert.ToInt32(dr["nCategory"]),
                    AddressLine1 = Convert.ToString(dr["sAddressLine1"]),
                    AddressLine2 = Convert.ToString(dr["sAddressLine2"]),
                    City = Convert.ToString(dr["sCity"]),
                    PINCode = Convert.ToString(dr["sPINCode"]),
                    MobileNo = Convert.ToString(dr["sMobileNo"]),
                    Fax = Convert.ToString(dr["sFax"]),
                    EMailId = Convert.ToString(dr["sEMailId"]),
                    Status = Convert.ToInt32(dr["nStatus"])
                });
                // Reached only when SendUserDataToODIN returns without throwing.
                strResult = "Registration " + strRegistrationId + " sent to ODIN";
            }
            catch (Exception ex)
            {
                strResult = "Registration " + strRegistrationId + " could not be sent";
                // The exception goes to the error log under the configured stack-trace setting,
                // while the page shows only the generic message.
                ErrorLog.WriteLog("Registration.aspx", "Page_Load", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
            }
        }
    }
}
