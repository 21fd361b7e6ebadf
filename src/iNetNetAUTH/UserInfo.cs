using System;
using System.Data;
using Microsoft.Practices.EnterpriseLibrary.Data;
using LORVETRO.GenericBL;

namespace iNetNetAUTH
{
    /// <summary>
    /// Where a user's data lives: the connection strings, queues and server addresses of the ODIN manager that the
    /// user's group is mapped to, read from WEBADMIN (stp_GetUserDetails).
    /// </summary>
    [Serializable]
    public class UserInfo
    {
        #region Properties
        public string WEBADMINConString { get; set; }
        public string OMConString { get; set; }
        public string OCProfileDBConString { get; set; }
        public string OFConString { get; set; }
        public string EIPOConString { get; set; }
        public string OCMsmqpath { get; set; }
        public string PGMsmqpath { get; set; }
        public string OMIP { get; set; }
        public string PGOMIP { get; set; }
        public string MultiOC { get; set; }
        public int TemplateId { get; set; }
        public string OCInteractiveIPAddress { get; set; }
        public int OCInteractivePort { get; set; }
        public string OCBroadcastIPAddress { get; set; }
        public int OCBroadcastPort { get; set; }
        public string OCPolicyIPAddress { get; set; }
        public int OCPolicyPort { get; set; }
        public string OCBcastPolicyIPAddress { get; set; }
        public int OCBcastPolicyPort { get; set; }

        /// <summary>The user master row that the details were read with (null when the user is not known).</summary>
        internal DataRow UserRow { get; private set; }
        #endregion

        #region Constructors
        public UserInfo()
        {
        }

        /// <summary>The details of a user who signs in with an access token (single sign-on), by user id alone.</summary>
        public UserInfo(string strUserId, string strAccessToken, string strSingleInterfaceStatus)
        {
            GetUserDetails(strUserId, string.Empty);
        }
        #endregion

        /// <summary>
        /// Reads the user's details; an empty group takes the user's first group. The properties stay empty when
        /// the user is not known.
        /// </summary>
        public UserInfo GetUserDetails(string strUserId, string strGroupId)
        {
            WEBADMINConString = GenericConfigManager.WEBADMIN_CONN_STRING;
            Database db = DatabaseFactory.CreateDatabase(WEBADMINConString, true);
            DataTable dtUser = db.ExecuteDataSet("stp_GetUserDetails", strUserId ?? "", strGroupId ?? "").Tables[0];
            if (dtUser.Rows.Count == 0)
            {
                return this;
            }
            DataRow dr = dtUser.Rows[0];
            UserRow = dr;
            OMConString = Convert.ToString(dr["sOMConString"]);
            OCProfileDBConString = Convert.ToString(dr["sOCProfileConString"]);
            OFConString = Convert.ToString(dr["sOFConString"]);
            EIPOConString = Convert.ToString(dr["sEIPOConString"]);
            OCMsmqpath = Convert.ToString(dr["sOCMsmqPath"]);
            PGMsmqpath = Convert.ToString(dr["sPGMsmqPath"]);
            OMIP = Convert.ToString(dr["sOMIP"]);
            PGOMIP = Convert.ToString(dr["sPGOMIP"]);
            MultiOC = Convert.ToString(dr["sMultiOC"]);
            TemplateId = Convert.ToInt32(dr["nTemplateId"]);
            OCInteractiveIPAddress = Convert.ToString(dr["sOCInteractiveIP"]);
            OCInteractivePort = Convert.ToInt32(dr["nOCInteractivePort"]);
            OCBroadcastIPAddress = Convert.ToString(dr["sOCBroadcastIP"]);
            OCBroadcastPort = Convert.ToInt32(dr["nOCBroadcastPort"]);
            OCPolicyIPAddress = Convert.ToString(dr["sOCPolicyIP"]);
            OCPolicyPort = Convert.ToInt32(dr["nOCPolicyPort"]);
            OCBcastPolicyIPAddress = Convert.ToString(dr["sOCBcastPolicyIP"]);
            OCBcastPolicyPort = Convert.ToInt32(dr["nOCBcastPolicyPort"]);
            return this;
        }
    }
}
