using System.Data;
using System.Linq;
using LORVETRO.Constant;
using Microsoft.Practices.EnterpriseLibrary.Data;
using WEBBL;
using Xunit;

namespace NetNet.Tests
{
    /// <summary>NetNetWCF's login, password, second-factor and start-up jobs through DataFetcher as it calls them, behind the licence check.</summary>
    public class LoginTests
    {
        private const Constants.RequestProduct SL = Constants.RequestProduct.SingleLevel;

        public LoginTests()
        {
            TestSettings.LoadStartupParams();
            DatabaseFactory.CreateDatabase(GenericMethods.GetSITemplateObject("DEFAULT").OCProfileDBConString, true).ExecuteNonQuery(CommandType.Text,
                "update tbl_UserLogin set nFailedLogins = 0, cLocked = IF(UserId = 'CLIENT6', 'Y', 'N'), sPassword = SHA2(CONCAT(UserId, ':Secret12'), 256) where UserId in ('CLIENT5', 'CLIENT6', 'CLIENT7')");
        }

        private static string Status(NetNetSL.WebGenericResponse oResponse) { return oResponse.ResponseDictionary["70"]; }

        [Fact]
        public void LoginOpensASessionThatLogOffEnds()
        {
            var login = DataFetcher.GetLoginResponse("67=CLIENT5|68=Secret12", true);
            Assert.True(login.ResponseStatus);
            Assert.Equal("GRP1", login.ResponseDictionary["396"]);
            Assert.Equal("CLIENT5", DataFetcher.CheckSession(login.ResponseString, "DEFAULT", false, SL, "T1").ResponseString);

            Assert.True(DataFetcher.GetLogOutResponse("4=" + login.ResponseString, SL, "T1").ResponseStatus);
            Assert.False(DataFetcher.CheckSession(login.ResponseString, "DEFAULT", false, SL, "T1").ResponseStatus);
        }

        [Fact]
        public void WrongPasswordsAreCountedUntilTheUserIsLocked()
        {
            Assert.Equal("10002", Status(DataFetcher.GetLoginResponse("67=CLIENT7|68=wrong", true)));
            Assert.Equal("10002", Status(DataFetcher.GetLoginResponse("67=CLIENT7|68=wrong", false)));
            Assert.Equal("10005", Status(DataFetcher.GetLoginResponse("67=CLIENT7|68=wrong", true)));
            var locked = DataFetcher.GetLoginResponse("67=CLIENT7|68=Secret12", true);
            Assert.False(locked.ResponseStatus);
            Assert.Equal("10003", Status(locked));
            Assert.Equal("10003", Status(DataFetcher.GetLoginResponse("67=CLIENT6|68=Secret12", true)));
            Assert.Equal("10001", Status(DataFetcher.GetLoginResponse("67=NOSUCHUSER|68=Secret12", true)));
            Assert.Equal("10016", Status(DataFetcher.GetLoginResponse("67=CLIENT3|68=Secret12", true)));
        }

        [Fact]
        public void ForgottenPasswordIsSetByTheSecretAnswer()
        {
            Assert.Single(DataFetcher.GetSecretQuestions().ResponseDictList.Where(q => q["nQuestionId"] == "1"));
            Assert.False(DataFetcher.SubmitForgotPwdRequest("67=CLIENT7|506=1|507=delhi|69=Newpass34").ResponseStatus);
            Assert.Equal("10009", Status(DataFetcher.SubmitForgotPwdRequest("67=CLIENT7|506=1|507=Mumbai|69=newpass")));
            Assert.True(DataFetcher.SubmitForgotPwdRequest("67=CLIENT7|506=1|507= Mumbai|69=Newpass34").ResponseStatus);

            Assert.False(DataFetcher.GetLoginResponse("67=CLIENT7|68=Secret12", true).ResponseStatus);
            Assert.True(DataFetcher.GetLoginResponse("67=CLIENT7|68=Newpass34", true).ResponseStatus);
        }

        [Fact]
        public void SecondFactorCipherUnlocksTheAccount()
        {
            const string card = "7341902856ABCDEFGHJK13579";
            var auth = new SecondLevelAuth.Service();
            Assert.Equal("1", auth.Synchronize("CLIENT6", "AT-6", "GRP1", card));
            Assert.Equal("1", auth.AuthenticateWithSSOParams("CLIENT6", "AT-6", "GRP1", true, false, "", ""));
            Assert.StartsWith("-1=", auth.ReGenerateCipher("CLIENT6", "AT-6", auth.GenerateValidCipher("CLIENT6", "AT-6", 3)));

            var wrong = DataFetcher.ValidateCipher("67=CLIENT6|500=AT-6|504=000");
            Assert.False(wrong.ResponseStatus);
            Assert.False(DataFetcher.UnlockAccount("67=CLIENT6|500=AT-6").ResponseStatus);

            string strAnswer = new string(auth.GenerateValidCipher("CLIENT6", "AT-6", 3).Split(',').Select(c => card[(c[0] - 'A') * 5 + c[1] - '1']).ToArray());
            Assert.False(DataFetcher.ValidateCipher("67=CLIENT6|500=OTHER|504=" + strAnswer).ResponseStatus);
            Assert.True(DataFetcher.ValidateCipher("67=CLIENT6|500=AT-6|504=" + strAnswer).ResponseStatus);
            Assert.Equal("2", auth.CheckTokenAndAuthStatus("CLIENT6", "AT-6", 1));

            Assert.True(DataFetcher.UnlockAccount("67=CLIENT6|500=AT-6").ResponseStatus);
            Assert.True(DataFetcher.GetLoginResponse("67=CLIENT6|68=Secret12", true).ResponseStatus);
        }

        [Fact]
        public void MenusAndMessagesLoadForTheUser()
        {
            var menus = DataFetcher.GetSLMenus("CLIENT7", SL, "T1").ResponseDictList.Select(m => m["sMenuName"]).ToList();
            Assert.Equal(new[] { "Market", "Orders", "Group 2 desk", "Market Watch", "Order Book", "Net Position" }, menus);
            Assert.DoesNotContain("Group 2 desk", DataFetcher.GetSLMenus("67=CLIENT5", SL, "T1").ResponseDictList.Select(m => m["sMenuName"]));
            Assert.Equal(2, DataFetcher.GetWinRTMenus().ResponseDictList.Count);
            Assert.Contains(CacheManager.GetMsgMasterForSL(), m => m["sMessage"] == "Invalid user id or password.");
        }
    }
}
