/*
 * Login dialog. OK sends the user and password to the server's Login command. On Code 0 it stores
 * the whole answer in SysGlobal.gLoginInfo, where frmBindCard later reads SchoolCode, and closes
 * with OK. Any other code, including -1 from a failed request, shows the message and keeps the
 * dialog open for another try.
 */
using System;
using System.Web;
using System.Windows.Forms;
using ICCardMatch.Models;
using Wish.Utility;

namespace ICCardMatch {
    /// <summary>
    /// 登录：服务器验证用户后设置 SysGlobal.gLoginInfo 并返回 OK；取消或关闭返回 Cancel
    /// </summary>
    public class frmLogin : Form {
        private Label label1;
        private Label label2;
        private TextBox txtUser;
        private TextBox txtPassword;
        private Button btnOK;
        private Button btnCancel;
        private System.ComponentModel.IContainer components = null;

        public frmLogin() {
            InitializeComponent();
        }

        private void btnOK_Click(object sender, EventArgs e) {
            this.Cursor = Cursors.WaitCursor;
            // Both fields are URL-encoded so characters such as & or + cannot break the query
            // string; only the user name is trimmed.
            string cmd = HttpClientUtils.BuildRemoteUrl(
                "Login?user=" + HttpUtility.UrlEncode(txtUser.Text.Trim()) + "&pwd=" + HttpUtility.UrlEncode(txtPassword.Text),
                false);
            LoginInfo result = HttpClientUtils.GetWebMethod<LoginInfo>(cmd);
            this.Cursor = Cursors.Default;
            if(result.Code == 0) {
                SysGlobal.gLoginInfo = result;
                DialogResult = DialogResult.OK;
            } else {
                MessageBox.Show(this, result.Msg, "登录", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }

        protected override void Dispose(bool disposing) {
            if(disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent() {
            this.label1 = new Label();
            this.label2 = new Label();
            this.txtUser = new TextBox();
            this.txtPassword = new TextBox();
            this.btnOK = new Button();
            this.btnCancel = new Button();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(30, 33);
            this.label1.Name = "label1";
            this.label1.Text = "用户名:";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(30, 73);
            this.label2.Name = "label2";
            this.label2.Text = "密  码:";
            // 
            // txtUser
            // 
            this.txtUser.Location = new System.Drawing.Point(110, 30);
            this.txtUser.Name = "txtUser";
            this.txtUser.Size = new System.Drawing.Size(200, 25);
            this.txtUser.TabIndex = 0;
            // 
            // txtPassword
            // 
            this.txtPassword.Location = new System.Drawing.Point(110, 70);
            this.txtPassword.Name = "txtPassword";
            this.txtPassword.PasswordChar = '*';
            this.txtPassword.Size = new System.Drawing.Size(200, 25);
            this.txtPassword.TabIndex = 1;
            // 
            // btnOK
            // 
            this.btnOK.Location = new System.Drawing.Point(110, 115);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(95, 32);
            this.btnOK.TabIndex = 2;
            this.btnOK.Text = "登录(&L)";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new EventHandler(this.btnOK_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(215, 115);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(95, 32);
            this.btnCancel.TabIndex = 3;
            this.btnCancel.Text = "取消";
            this.btnCancel.UseVisualStyleBackColor = true;
            // 
            // frmLogin
            // 
            this.AcceptButton = this.btnOK;
            this.CancelButton = this.btnCancel;
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 15F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(350, 170);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.txtUser);
            this.Controls.Add(this.txtPassword);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.btnCancel);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmLogin";
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "登录";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
