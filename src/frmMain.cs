/*
 * MDI main window that opens frmStudentList as a maximized child when it loads.
 */
using System;
using System.Windows.Forms;

namespace ICCardMatch {
    /// <summary>
    /// 主窗口：登录后打开学生绑定管理
    /// </summary>
    public class frmMain : Form {
        private System.ComponentModel.IContainer components = null;

        public frmMain() {
            InitializeComponent();
        }

        private void frmMain_Load(object sender, EventArgs e) {
            frmStudentList frm = new frmStudentList();
            // MdiParent must be set before Show so the list opens inside the main window rather
            // than as a separate top-level form.
            frm.MdiParent = this;
            frm.WindowState = FormWindowState.Maximized;
            frm.Show();
        }

        protected override void Dispose(bool disposing) {
            if(disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent() {
            this.SuspendLayout();
            // 
            // frmMain
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 15F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(1260, 740);
            this.IsMdiContainer = true;
            this.WindowState = FormWindowState.Maximized;
            this.Name = "frmMain";
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "IC卡匹配";
            this.Load += new EventHandler(this.frmMain_Load);
            this.ResumeLayout(false);
        }
    }
}
