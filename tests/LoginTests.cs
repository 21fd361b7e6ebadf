/*
 * Calls NetNetWCF operations directly with request strings of pipe-separated tag=value pairs.
 * Start-up parameters are loaded and three test users are reset in the constructor. Every test
 * gets a new instance, so the reset runs before each: failed-login counts go to zero, CLIENT6
 * alone is locked, and all three passwords become the SHA-256 hash of user id, colon and Secret12.
 * Status reads the code held under key 70 of a response.
 */
using System.Data;
using System.Linq;
using Microsoft.Practices.EnterpriseLibrary.Data;
using NetNetSL.Web;
using WEBBL;
using Xunit;

namespace NetNet.Tests
{
    /// <summary>NetNetWCF's login, password, second-factor and start-up jobs through its operations, behind the licence check.</summary>
    public class LoginTests
    {
        private readonly NetNetWCF wcf = new NetNetWCF();

        public LoginTests()
        {
            TestSettings.LoadStartupParams();
            // The reset runs against the profile database of the DEFAULT template, so each test
            // starts from the same lock and password state whatever an earlier test changed.
            DatabaseFactory.CreateDatabase(GenericMethods.GetSITemplateObject("DEFAULT").OCProfileDBConString, true).ExecuteNonQuery(CommandType.Text,
                "update tbl_UserLogin set nFailedLogins = 0, cLocked = IF(UserId = 'CLIENT6', 'Y', 'N'), sPassword = SHA2(CONCAT(UserId, ':Secret12'), 256) where UserId in ('CLIENT5', 'CLIENT6', 'CLIENT7')");
        }

        private static string Status(NetNetSL.WebGenericResponse oResponse) { return oResponse.ResponseDictionary["70"]; }

        [Fact]
        public void LoginOpensASessionThatLogOffEnds()
        {
            // In requests, tag 67 carries the user id and 68 the password. The response carries
            // the group under 396 and the session key as ResponseString.
            var login = wcf.Login("67=CLIENT5|68=Secret12");
            Assert.True(login.ResponseStatus);
            Assert.Equal("GRP1", login.ResponseDictionary["396"]);
            Assert.Equal("CLIENT5", wcf.CheckSession(login.ResponseString, "T1", "DEFAULT").ResponseString);

            // LogOff takes the session key under tag 4; afterwards CheckSession must refuse that
            // same key.
            Assert.True(wcf.LogOff("4=" + login.ResponseString, "T1").ResponseStatus);
            Assert.False(wcf.CheckSession(login.ResponseString, "T1", "DEFAULT").ResponseStatus);
        }

        [Fact]
        public void WrongPasswordsAreCountedUntilTheUserIsLocked()
        {
            // Three wrong passwords, one of them through LoginWinRT, share one failure count: the
            // first two give 10002 and the third 10005. After that even the right password gives
            // 10003, the same code as the pre-locked CLIENT6.
            Assert.Equal("10002", Status(wcf.Login("67=CLIENT7|68=wrong")));
            Assert.Equal("10002", Status(wcf.LoginWinRT("67=CLIENT7|68=wrong")));
            Assert.Equal("10005", Status(wcf.Login("67=CLIENT7|68=wrong")));
            var locked = wcf.Login("67=CLIENT7|68=Secret12");
            Assert.False(locked.ResponseStatus);
            Assert.Equal("10003", Status(locked));
            Assert.Equal("10003", Status(wcf.Login("67=CLIENT6|68=Secret12")));
            Assert.Equal("10001", Status(wcf.Login("67=NOSUCHUSER|68=Secret12")));
            Assert.Equal("10016", Status(wcf.Login("67=CLIENT3|68=Secret12")));
        }

        [Fact]
        public void ForgottenPasswordIsSetByTheSecretAnswer()
        {
            Assert.Single(wcf.GetSecretQuestions().ResponseDictList.Where(q => q["nQuestionId"] == "1"));
            // Tags 506, 507 and 69 carry the question id, the answer and the new password. A wrong
            // answer fails, newpass gives 10009, and the right answer passes even with a leading
            // space.
            Assert.False(wcf.SendForgotpwdRequest("67=CLIENT7|506=1|507=delhi|69=Newpass34").ResponseStatus);
            Assert.Equal("10009", Status(wcf.SendForgotpwdRequest("67=CLIENT7|506=1|507=Mumbai|69=newpass")));
            Assert.True(wcf.SendForgotpwdRequest("67=CLIENT7|506=1|507= Mumbai|69=Newpass34").ResponseStatus);

            Assert.False(wcf.Login("67=CLIENT7|68=Secret12").ResponseStatus);
            Assert.True(wcf.Login("67=CLIENT7|68=Newpass34").ResponseStatus);
        }

        [Fact]
        public void SecondFactorCipherUnlocksTheAccount()
        {
            const string card = "7341902856ABCDEFGHJK13579";
            const string user = "67=CLIENT6|500=AT-6";
            // The card goes in under tag 504 and the flags under 502 and 503, and both calls
            // answer 1. 500 carries the token id used in every later call.
            Assert.Equal("1", wcf.SynchronizeToken(user + "|396=GRP1|504=" + card).ResponseString);
            Assert.Equal("1", wcf.AuthenticateUser(user + "|396=GRP1|502=true|503=false").ResponseString);
            Assert.StartsWith("-1=", wcf.GenerateNewCipher(user + "|505=" + wcf.GenerateCipher(user + "|504=3").ResponseString).ResponseString);

            // A wrong cipher answer fails, and the account is still not unlocked.
            Assert.False(wcf.ValidateCipherForUser(user + "|504=000").ResponseStatus);
            Assert.False(wcf.UnlockAccount(user).ResponseStatus);

            // GenerateCipher with 504=3 is expected to give three comma-separated cells. Each cell
            // maps to card[(letter − 'A') * 5 + digit − '1'], so B3 gives index 7, the character
            // 8.
            string strAnswer = new string(wcf.GenerateCipher(user + "|504=3").ResponseString.Split(',').Select(c => card[(c[0] - 'A') * 5 + c[1] - '1']).ToArray());
            // The correct answer sent under another 500 value fails, so the check ties the cipher
            // to the token id it was issued under.
            Assert.False(wcf.ValidateCipherForUser("67=CLIENT6|500=OTHER|504=" + strAnswer).ResponseStatus);
            Assert.True(wcf.ValidateCipherForUser(user + "|504=" + strAnswer).ResponseStatus);
            Assert.Equal("2", wcf.GetAuthenticationStatus(user).ResponseString);

            Assert.True(wcf.UnlockAccount(user).ResponseStatus);
            Assert.True(wcf.Login("67=CLIENT6|68=Secret12").ResponseStatus);
        }

        [Fact]
        public void MenusAndMessagesLoadForTheUser()
        {
            // LoadSLMenus is called once with a plain user id and once with the tagged 67= form;
            // CLIENT7's list must match in exact order.
            var menus = wcf.LoadSLMenus("CLIENT7", "T1").ResponseDictList.Select(m => m["sMenuName"]).ToList();
            Assert.Equal(new[] { "Market", "Orders", "Group 2 desk", "Market Watch", "Order Book", "Net Position" }, menus);
            Assert.DoesNotContain("Group 2 desk", wcf.LoadSLMenus("67=CLIENT5", "T1").ResponseDictList.Select(m => m["sMenuName"]));
            Assert.Equal(2, wcf.LoadWinRTMenus().ResponseDictList.Count);
            Assert.Contains(wcf.LoadMessageMaster().ResponseDictList, m => m["sMessage"] == "Invalid user id or password.");
        }
    }
}
