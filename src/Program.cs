/*
 * Shows the login dialog modally first; on Cancel the process ends there, otherwise frmMain runs
 * as the application's main form.
 */
using System;
using System.Windows.Forms;

namespace ICCardMatch {
    static class Program {
        [STAThread]
        static void Main() {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            using(frmLogin login = new frmLogin()) {
                if(login.ShowDialog() == DialogResult.Cancel) {
                    Application.Exit();
                    return;
                }
            }
            Application.Run(new frmMain());
        }
    }
}
