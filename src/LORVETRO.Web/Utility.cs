using System;
using System.Text.RegularExpressions;
using System.Web;

namespace LORVETRO
{
    /// <summary>
    /// The device the session is used from, as the base pages ask it: read once from the browser's user agent and
    /// kept in the session (IsMobileDevice, IsTabDevice; see SessionManager).
    /// </summary>
    public static class Utility
    {
        private static readonly Regex rxTablet = new Regex("iPad|Tablet|PlayBook|Silk|Android(?!.*Mobile)", RegexOptions.IgnoreCase);
        private static readonly Regex rxMobile = new Regex("Mobile|iPhone|iPod|Android|BlackBerry|Opera Mini|IEMobile|Windows Phone", RegexOptions.IgnoreCase);

        public static bool IsMobileDevice()
        {
            return GetDeviceFlag("IsMobileDevice", strAgent => !rxTablet.IsMatch(strAgent) && rxMobile.IsMatch(strAgent));
        }

        public static bool IsTabletDevice()
        {
            return GetDeviceFlag("IsTabDevice", strAgent => rxTablet.IsMatch(strAgent));
        }

        private static bool GetDeviceFlag(string strSessionName, Func<string, bool> fnDetect)
        {
            HttpContext context = HttpContext.Current;
            if (context.Session != null && context.Session[strSessionName] != null)
            {
                return Convert.ToBoolean(context.Session[strSessionName]);
            }
            bool bFlag = fnDetect(context.Request.UserAgent ?? string.Empty);
            if (context.Session != null)
            {
                context.Session[strSessionName] = bFlag;
            }
            return bFlag;
        }
    }
}
