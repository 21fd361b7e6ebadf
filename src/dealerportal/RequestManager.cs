/*
 * Gathers the current request's parameters into one collection: the query string plus the form
 * when a query string exists, the form alone otherwise, and null when both are empty.
 */
using System.Web;
using System.Collections.Specialized;

namespace LORVETRO
{
    public static class RequestManager
    {
        public static NameValueCollection GetNameValueCollection()
        {
            NameValueCollection nvcCollection = null;

            HttpRequest request = HttpContext.Current.Request;

            if (request.QueryString.Count > 0)
            {
                nvcCollection = new NameValueCollection(request.QueryString);
                // A key present in both gets both values, which the indexer returns comma-joined.
                nvcCollection.Add(request.Form);
            }
            else if (request.Form.Count > 0) //default POST
            {
                nvcCollection = request.Form;
            }

            return nvcCollection;
        }
    }
}
