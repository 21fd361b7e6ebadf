/*
 * Returns the retail-user table for the logged-in user. Managers and group admins get the copy
 * stored in their session under "MappedRetailUsers", and every other category gets the list from
 * the shared cache. Failures are logged rather than thrown.
 */
using System;
using System.Data;
using System.Collections.Generic;
using Microsoft.Practices.EnterpriseLibrary.Data;
using System.Data.SqlClient;
using System.Web;
using LORVETRO.Constant;

namespace LORVETRO
{
    public class UserManager
    {
        public UserManager()
        {
        }

        # region Get All Mapped Retail Users
        public static DataTable GetAllMappedRetailUsers()
        {
            DataTable dt_MappedRetailUsers = new DataTable();
            try
            {
                #region New code for User List 
                if (SessionManager.GetLoggedinUser.Category == (int)LoginType.MANAGER || SessionManager.GetLoggedinUser.Category == (int)LoginType.GROUPADMIN)
                {
                    dt_MappedRetailUsers = (DataTable)SessionManager.GetSessionObject("MappedRetailUsers");
                }
                else
                {
                    dt_MappedRetailUsers = CacheManager.GetUserListFromCache();
                }
                #endregion
            }
            catch (Exception ex)
            {
                LogWriter.WriteLog("UserManager.cs", "GetAllMappedRetailUsers", ex.ToString());
            }
            // If an exception fires before either assignment, the empty table created above is
            // returned; a missing session entry yields null instead.
            return dt_MappedRetailUsers;
        }
        # endregion
    }
}
