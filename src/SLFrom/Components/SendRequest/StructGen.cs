/*
 * Provides two string lookups for bank responses: the text between a named XML start tag and end
 * tag, found by plain substring search, and a value taken from a name/value collection by key.
 */
using System;
using System.Collections.Specialized;
using System.Web;
using System.Data.SqlClient;
using GenericDBManipulation;

namespace LORVETRO.PG.SendRequest
{
    public class StructGen
    {
        public StructGen()
        {
        }
        
        public string GetAtrribute(string strpXMLString, string strpNodeString)
        {
            ////////////////////////Parse the xml Response from the Bank//////////////
            int iStartNodeIndx;
            int iEndNodeIndx;
            int iStartNodeLength;
            string strStartNode = strpNodeString;
            string strEndNode = strpNodeString;

            // The tag can be given as "amount" or "<amount>"; both yield the start tag "<amount>"
            // and the end tag "</amount>".
            if (!strStartNode.StartsWith("<"))
                strStartNode = "<" + strStartNode;
            if (!strStartNode.EndsWith(">"))
                strStartNode = strStartNode + ">";

            if (!strEndNode.StartsWith("</"))
                strEndNode = "</" + strEndNode.TrimStart('<');
            if (!strEndNode.EndsWith(">"))
                strEndNode = strEndNode + ">";

            iStartNodeIndx = strpXMLString.IndexOf(strStartNode);
            iStartNodeLength = iStartNodeIndx + strStartNode.Length;
            iEndNodeIndx = strpXMLString.IndexOf(strEndNode);

            // Returns the text between the first start tag and the first end tag. A tag written
            // with attributes does not match, and a missing end tag makes the length negative, so
            // Substring throws.
            return strpXMLString.Substring(iStartNodeLength, iEndNodeIndx - iStartNodeLength);
        }

        public string GetValue(NameValueCollection pcolQueryString, string strpName)
        {
            return pcolQueryString[strpName];
        }
    }
}
