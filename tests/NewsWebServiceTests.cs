/*
 * Checks GetUserNewsCategories against its exact XML replies. A valid token lists each vendor id
 * with its comma-terminated category ids and response code 000. An unknown user or a wrong token
 * answers 002, and a user not allowed news answers 003.
 */
using NewsService;
using Xunit;

namespace NetNet.Tests
{
    public class NewsWebServiceTests
    {
        public NewsWebServiceTests() { TestSettings.LoadStartupParams(); }

        [Fact]
        public void ValidTokenAnswersTheUsersCategoriesByVendor()
        {
            string strXml = new NewsWebService().GetUserNewsCategories("CLIENT1", "GRP1", "TOKEN-LIVE-1");
            // Each category id is followed by a comma, the last one included.
            Assert.Equal("<NDATA><NDTL VID=\"737\" CATID=\"361,364,\" /><NDTL VID=\"738\" CATID=\"360,\" /><RESPCD>000</RESPCD></NDATA>", strXml);
        }

        [Theory]
        [InlineData("NOSUCHUSER", "GRP1", "TOKEN-LIVE-1", "002")] // invalid user
        [InlineData("CLIENT1", "GRP1", "TOKEN-WRONG", "002")]     // wrong token
        [InlineData("CLIENT2", "GRP2", "TOKEN-OLD-2", "003")]     // news not allowed for the user
        public void RefusalsAnswerTheirCode(string strUserId, string strGroupId, string strToken, string strCode)
        {
            Assert.Equal("<NDATA><RESPCD>" + strCode + "</RESPCD></NDATA>", new NewsWebService().GetUserNewsCategories(strUserId, strGroupId, strToken));
        }
    }
}
