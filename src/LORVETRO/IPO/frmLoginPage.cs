/*
 * Abstract login page base that declares adding and deleting a session by user id, plus a text
 * encrypt-or-decrypt routine, which each concrete login page must implement.
 */
using System.Web;
using System.Web.UI;

namespace LORVETRO.IPO
{
    public abstract class frmLoginPage : System.Web.UI.Page
    {
        public abstract void DeleteSession(string sUserId);
        public abstract string Gfn_EncryptDecrypt(string Ps_PassingText, bool Pb_EncryptDecrypt);
        public abstract void AddSession(string sUserId);
    }
}
