/*
 * Builds User objects from the configured data and checks what they load, and how
 * NetNetSession.ValidateSession answers for live, timed-out, foreign and unknown users.
 */
using LORVETRO.TradingBL;
using Xunit;

namespace NetNet.Tests
{
    public class UserTests
    {
        public UserTests() { TestSettings.LoadStartupParams(); }

        [Fact]
        public void UserLoadsItsManagerAndLiveOCSession()
        {
            User objUser = new User("CLIENT1", "GRP1");
            Assert.Equal("C001", objUser.UserCode);
            Assert.Equal("10.0.0.2", objUser.ManagerVersion);
            Assert.Contains("netnet_odin", objUser.UserInfo.OMConString);
            Assert.Equal(@".\private$\pgdeposit", objUser.UserInfo.PGMsmqpath);
            Assert.False(objUser.IsInactiveUser());
            // A live session validates as (true, 0).
            Assert.Equal(System.Tuple.Create(true, 0), NetNetSession.ValidateSession(objUser, true));
        }

        [Fact]
        public void TimedOutForeignAndUnknownUsersAreRefused()
        {
            Assert.Equal(System.Tuple.Create(false, 1), NetNetSession.ValidateSession(new User("CLIENT2", "GRP2"), true));
            // CLIENT3 carrying CLIENT1's token TOKEN-LIVE-1 is refused with code 2, while CLIENT2
            // above gets code 1.
            Assert.Equal(System.Tuple.Create(false, 2), NetNetSession.ValidateSession(new User("CLIENT3", "GRP1", false, true, "", "TOKEN-LIVE-1"), true));
            User objUnknown = new User("NOSUCHUSER", "GRP1");
            // An unknown user is reported as inactive.
            Assert.True(objUnknown.IsInactiveUser());
            Assert.True(new User("CLIENT3", "GRP1").IsInactiveUser());
        }
    }
}
