/*
 * Covers login with good and bad credentials, the main window opening the student list as its only
 * MDI child, and the ten-digit card number format. ServerDownTests passes false to the harness so
 * that no server is started, and login must then report the failure.
 */
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace ICCardMatch.Tests {
    public class StartTests : Harness {
        /// <summary>
        /// Runs the OK click inside Run so that any message box is recorded, and returns the form
        /// so its DialogResult can be checked.
        /// </summary>
        private static frmLogin LogIn(string user, string pwd, out System.Collections.Generic.List<string> messages) {
            frmLogin login = new frmLogin();
            login.Show();
            Get<TextBox>(login, "txtUser").Text = user;
            Get<TextBox>(login, "txtPassword").Text = pwd;
            messages = Run(() => Click(login, "btnOK"));
            return login;
        }

        [Fact]
        public void GoodUserLogsInAndTheMainWindowShowsTheStudentList() {
            // Clearing the login first shows that the login itself sets the school code.
            SysGlobal.gLoginInfo = null;
            System.Collections.Generic.List<string> messages;
            frmLogin login = LogIn("admin", "123456", out messages);
            Assert.Equal(DialogResult.OK, login.DialogResult);
            Assert.Equal("S001", SysGlobal.gLoginInfo.SchoolCode);

            frmMain main = new frmMain();
            main.Show();
            Assert.IsType<frmStudentList>(main.MdiChildren.Single());
            Assert.True(Pump(() => Get<TreeView>(main.MdiChildren[0], "tvClass").Nodes.Count == 1));
        }

        [Fact]
        public void WrongPasswordShowsTheServersMessageAndCancelEnds() {
            System.Collections.Generic.List<string> messages;
            frmLogin login = LogIn("admin", "bad", out messages);
            Assert.Equal(new[] { "用户名或密码错误。" }, messages);
            // DialogResult None means the login form stays open after the error.
            Assert.Equal(DialogResult.None, login.DialogResult);
            Click(login, "btnCancel");
            Assert.Equal(DialogResult.Cancel, login.DialogResult);
        }

        [Fact]
        public void CardIdOf10DigitsIsTheUidZeroPadded() {
            // The asserts require the first four bytes read as one big-endian number and
            // zero-padded to ten digits. For example, 0,0,1,2 gives 0x102 = 258, which becomes
            // "0000000258".
            Assert.Equal("2823099762", SysGlobal.ToCard10(new byte[] { 0xA8, 0x45, 0x15, 0x72, 0 }));
            Assert.Equal("0000000258", SysGlobal.ToCard10(new byte[] { 0, 0, 1, 2, 0 }));
        }
    }

    public class ServerDownTests : Harness {
        public ServerDownTests() : base(false) {
        }

        [Fact]
        public void LoginWithTheServerDownShowsAMessage() {
            frmLogin login = new frmLogin();
            login.Show();
            string message = Run(() => Click(login, "btnOK")).Single();
            Assert.StartsWith("访问服务器失败", message);
            Assert.Equal(DialogResult.None, login.DialogResult);
        }
    }
}
