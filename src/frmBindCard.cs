/*
 * Modal dialog that binds one card to one student. Read takes a card number from
 * HIDSwingCard.ReadCard, and Bind sends it with mStudentID (-1 unless set from outside) to the
 * server's BindCard command for the logged-in school. Only a Code 0 answer sets DialogResult OK
 * and closes the dialog. Cancel closes it through CancelButton, and any other answer keeps it open
 * with a message.
 */
using System;
using System.Configuration;
using System.Windows.Forms;
using ICCardMatch.Models;
using Wish.Utility;

namespace ICCardMatch {
    /// <summary>
    /// 为一个学生绑定卡号：读卡后提交服务器，服务器接受后返回 OK，卡号在 ReadedCardID 中
    /// </summary>
    public class frmBindCard : Form {
        public long mStudentID = -1L;
        public TextBox txtStudentCode;
        public TextBox txtRealName;
        public TextBox txtClassName;
        private TextBox txtCardID;
        private Button btnRead;
        private Button btnOK;
        private Button btnCancel;
        private bool mReadedBeep = true;
        private System.ComponentModel.IContainer components = null;

        public frmBindCard() {
            InitializeComponent();
            string beep = ConfigurationManager.AppSettings["ReadedBeep"];
            // A missing or unparsable ReadedBeep setting means beep. TryParse sets mReadedBeep to
            // false when it fails, so it is reset to true here.
            if(string.IsNullOrEmpty(beep) || !bool.TryParse(beep, out mReadedBeep)) {
                mReadedBeep = true;
            }
        }

        /// <summary>
        /// 读到的卡号
        /// </summary>
        public string ReadedCardID { get; private set; }

        private void btnRead_Click(object sender, EventArgs e) {
            string cardId = HIDSwingCard.ReadCard(this, mReadedBeep);
            // A null result leaves the previous card number and ReadedCardID unchanged, so a
            // failed read never clears an earlier one.
            if(cardId != null) {
                ReadedCardID = cardId;
                txtCardID.Text = cardId;
            }
        }

        private void btnOK_Click(object sender, EventArgs e) {
            // ReadedCardID is set only by a successful read, so Bind refuses until a card has been
            // read.
            if(string.IsNullOrEmpty(ReadedCardID)) {
                MessageBox.Show(this, "请先读取需要绑定的IC卡。", "绑定", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
            // SysGlobal.gLoginInfo must already be set by a successful login, or reading
            // SchoolCode throws.
            string cmd = HttpClientUtils.BuildRemoteUrl(
                "BindCard?school=" + SysGlobal.gLoginInfo.SchoolCode + "&studentid=" + mStudentID + "&cardid=" + ReadedCardID,
                false);
            RemoteResult result = HttpClientUtils.GetWebMethod<RemoteResult>(cmd);
            // Code 1 is the server's no-data answer, shown here as a missing student. Code -1 from
            // a failed request, and any other code, shows the server's or the exception's message.
            if(result.Code == 0) {
                DialogResult = DialogResult.OK;
            } else if(result.Code == 1) {
                MessageBox.Show(this, "查询学生信息失败，可能学生信息已被后台删除", "绑定", MessageBoxButtons.OK, MessageBoxIcon.Error);
            } else {
                MessageBox.Show(this, result.Msg, "绑定", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        protected override void Dispose(bool disposing) {
            if(disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void AddLabel(string text, int y) {
            Label label = new Label();
            label.AutoSize = true;
            label.Location = new System.Drawing.Point(25, y + 3);
            label.Text = text;
            this.Controls.Add(label);
        }

        /// <summary>
        /// Every text box is read-only and skipped by Tab, so only the buttons take focus.
        /// </summary>
        private TextBox AddTextBox(string name, int y, int width) {
            TextBox textBox = new TextBox();
            textBox.Location = new System.Drawing.Point(95, y);
            textBox.Name = name;
            textBox.ReadOnly = true;
            textBox.Size = new System.Drawing.Size(width, 25);
            textBox.TabStop = false;
            this.Controls.Add(textBox);
            return textBox;
        }

        private Button AddButton(string name, string text, int x, EventHandler click) {
            Button button = new Button();
            button.Location = new System.Drawing.Point(x, 180);
            button.Name = name;
            button.Size = new System.Drawing.Size(100, 32);
            button.Text = text;
            button.UseVisualStyleBackColor = true;
            if(click != null) {
                button.Click += click;
            }
            this.Controls.Add(button);
            return button;
        }

        private void InitializeComponent() {
            this.SuspendLayout();
            AddLabel("学  号:", 20);
            AddLabel("姓  名:", 55);
            AddLabel("班  级:", 90);
            AddLabel("卡  号:", 125);
            this.txtStudentCode = AddTextBox("txtStudentCode", 20, 300);
            this.txtRealName = AddTextBox("txtRealName", 55, 300);
            this.txtClassName = AddTextBox("txtClassName", 90, 300);
            this.txtCardID = AddTextBox("txtCardID", 125, 300);
            this.btnRead = AddButton("btnRead", "读卡(&R)", 80, new EventHandler(this.btnRead_Click));
            this.btnOK = AddButton("btnOK", "绑定(&B)", 190, new EventHandler(this.btnOK_Click));
            this.btnCancel = AddButton("btnCancel", "取消", 300, null);
            this.btnCancel.DialogResult = DialogResult.Cancel;
            // 
            // frmBindCard
            // 
            this.CancelButton = this.btnCancel;
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 15F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(430, 235);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmBindCard";
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "绑定卡号";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
