/*
 * Checks the login path through Demo.Start: a forced password change at first login, refusal of a
 * cancelled change or a wrong password, and that the last user is remembered for the next start.
 * Answers are queued with Demo.Answer, in the order the message boxes and dialogs appear.
 * Afterwards the tests read SYSTEM_USERS directly to see what was stored.
 */
using System.Windows.Forms;
using Dataset.CommonLib;
using Xunit;

namespace Apollo.Tests
{
    public class LoginTests
    {
        /// <summary>
        /// Builds a dialog answer that types the new password into fPassWord and closes with OK, as
        /// the operator would.
        /// </summary>
        internal static System.Action<Form> NewPassword(string Password)
        {
            return F =>
            {
                Demo.Field<TextBox>(F, "fPassWord").Text = Password;
                F.DialogResult = DialogResult.OK;
            };
        }

        [Fact]
        public void AdministratorChangesThePasswordAtFirstLogin()
        {
            Demo.Reset();
            var Texts = Demo.Answer(Demo.OK, NewPassword("nuova"));
            // Texts[0] is the notice that the password must be changed and Texts[1] is the change
            // dialog answered by NewPassword.
            Assert.True(Demo.Start("administrator", "admin"));
            Assert.Contains("cambiare la password", Texts[0]);
            Assert.StartsWith("Security : Cambio Password", Texts[1]);
            // The new password is stored and MUST_CHANGE_PWD goes from its starting 'S' to 'N'.
            Assert.Equal("nuova N", Demo.Scalar("SELECT PWD || ' ' || MUST_CHANGE_PWD FROM SYSTEM_USERS WHERE USERNAME = 'administrator'"));
            // the next start asks for nothing more
            cl_SecurityUtils.SecurityProvider.Initialize();
            Assert.True(cl_SecurityUtils.SecurityProvider.Login("administrator", "nuova"));
        }

        [Fact]
        public void CancellingThePasswordChangeRefusesTheLogin()
        {
            Demo.Reset();
            Demo.Answer(Demo.OK, Demo.Cancel);
            Assert.False(Demo.Start("administrator", "admin"));
            // A cancelled change keeps MUST_CHANGE_PWD at 'S', so the change is asked again at the
            // next login.
            Assert.Equal("S", Demo.Scalar("SELECT MUST_CHANGE_PWD FROM SYSTEM_USERS WHERE USERNAME = 'administrator'"));
        }

        [Fact]
        public void TheLastUserIsRememberedForTheNextStart()
        {
            Demo.StartDemo();
            cl_SecurityUtils.SecurityProvider.Initialize();
            Assert.Equal("demo", cl_SecurityUtils.SecurityProvider.LastUserName);
        }

        [Fact]
        public void AWrongPasswordIsRefusedAndAskedAgain()
        {
            Demo.Reset();
            var Texts = Demo.Answer(Demo.OK, Demo.Cancel);
            // After the refusal the login dialog opens again; cancelling it makes Start return
            // false.
            Assert.False(Demo.Start("demo", "sbagliata"));
            Assert.Contains("Password non Validi", Texts[0]);
            Assert.StartsWith("Security : Login", Texts[1]);
        }
    }
}
