/*
 * Static helpers that read and write cookies and return the request and response of the current
 * HttpContext, so they work only while a request is being handled.
 */
using System;
using System.Web;

namespace LORVETRO
{
    public static class HttpRequestManager
    {
        public static HttpCookie getCookie(string cookiename)
        {
            return HttpContext.Current.Request.Cookies.Get(cookiename);
        }
        public static void setCookie(string cookieName, string cookieValue, int expiryDays)
        {
            // An existing request cookie is reused and overwritten; otherwise a new one is
            // created.
            HttpCookie cookie = getCookie(cookieName);
            if (cookie == null)
            {
                cookie = new HttpCookie(cookieName);
            }
            cookie.Value = cookieValue;
            // Expiry counts from server local time; a negative expiryDays gives a past date, which
            // makes the browser delete the cookie.
            cookie.Expires = DateTime.Now.AddDays(expiryDays);
            cookie.HttpOnly = true;
            // The cookie is marked Secure only when this request came over HTTPS.
            if ((HttpContext.Current.Request.IsSecureConnection))
            {
                cookie.Secure = true;
            }
            HttpContext.Current.Response.Cookies.Add(cookie);
        }

        public static HttpRequest HttpReqObj()
        {
            return HttpContext.Current.Request;
        }
        public static HttpResponse HttpResponseObj()
        {
            return HttpContext.Current.Response;
        }
    }
}
