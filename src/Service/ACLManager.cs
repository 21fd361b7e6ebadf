/*
 * Static access-list helpers that, as written, grant nothing: both strings come back empty,
 * IsACLAllowed returns false for every id, and GetPlazaModeACL returns a new empty list.
 */
using System.Collections.Generic;
using System.Web;

namespace LORVETRO
{
    public class ACLManager
    {
        public ACLManager()
        {

        }

        public static string GetAllowedACLString()
        {
            string sAllowed = string.Empty;
            return sAllowed;
        }

        public static string GetACLFilterString()
        {
            string sFilter = string.Empty;
            return sFilter;
        }

        /// <summary>
        /// Any caller that gates on this result is denied, whatever id it passes.
        /// </summary>
        public static bool IsACLAllowed(int iACLId)
        {
            bool isFound = false;
            return isFound;
        }

        public static List<int> GetPlazaModeACL()
        {
            List<int> aclList = new List<int>();
            return aclList;
        }
    }
}
