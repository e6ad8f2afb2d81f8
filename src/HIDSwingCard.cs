using System.Web;
using System.Windows.Forms;
using Wish.Card;
using Wish.Utility;

namespace ICCardMatch {
    public class HIDSwingCard : Form {
        private Label label1;
        private string mCache = "";
        private System.ComponentModel.IContainer components = null;

        public HIDSwingCard() {
            InitializeComponent();
        }

        public string InputString {
            get {
                return mCache;
            }
        }

        /// <summary>
        /// Card readers in HID mode type the card number as keystrokes ending with Enter.
        /// Characters are collected until '\r', and setting DialogResult then closes the dialog.
        /// </summary>
        protected override void OnKeyPress(KeyPressEventArgs e) {
            base.OnKeyPress(e);
            if((e.KeyChar == '\r')) {
                DialogResult = DialogResult.OK;
            } else {
                // Nothing clears the buffer, so every keystroke before Enter becomes part of the
                // returned ID.
                mCache += e.KeyChar.ToString();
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
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Font = new System.Drawing.Font("微软雅黑", 10.8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 134);
            this.label1.Location = new System.Drawing.Point(12, 29);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(179, 25);
            this.label1.TabIndex = 0;
            this.label1.Text = "请在刷卡器上刷卡...";
            // 
            // HIDSwingCard
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 15F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(366, 90);
            this.Controls.Add(this.label1);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.KeyPreview = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "HIDSwingCard";
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "刷卡";
            this.TopMost = true;
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
