/*
 * Reads one card ID through one of two paths chosen by SysGlobal.gDeviceType. For a HID reader it
 * shows this form modally: OnKeyPress collects the reader's keystrokes in mCache until a carriage
 * return sets DialogResult to OK, and ReadCard then returns InputString. Otherwise it opens the
 * reader through MWCard, reads the serial, formats it by SysGlobal.CardIDLength and closes the
 * reader. Any failure is reported to the user and yields null.
 */
using System.Text;
using System.Web;
using System.Windows.Forms;
using Wish.Card;
using Wish.Utility;

namespace ICCardMatch {
    public class HIDSwingCard : Form {
        private Label label1;
        /// <summary>
        /// Starts empty because ReadCard creates a new form for each read.
        /// </summary>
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
        /// 读一张卡，读卡查找与绑定卡号共用：HID 读卡器在刷卡窗口中输入卡号，USB 读卡器通过 MWCard 读一次。
        /// 读卡器或卡不可用时已提示用户，返回 null。
        /// </summary>
        public static string ReadCard(IWin32Window owner, bool readedBeep) {
            string readedCardId;
            if(SysGlobal.gDeviceType == DeviceType.HID) {
                using(HIDSwingCard frm = new HIDSwingCard()) {
                    // Any result other than OK, such as closing the window, returns null without a
                    // card ID.
                    if(frm.ShowDialog(owner) == DialogResult.OK) {
                        readedCardId = frm.InputString;
                    } else
                        return null;
                }
            } else {
                //读卡准备
                int icdev = MWCard.rf_init(0, 9600);
                // A handle of zero or below counts as failure.
                if(icdev <= 0) {
                    MessageBox.Show(owner, "IC卡读卡器初始化失败，请确定IC卡读卡器已连接到电脑的USB口上。", "错误", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return null;
                }
                byte[] snr = new byte[5];
                byte[] bcSnr = new byte[8];
                short result = MWCard.rf_card(icdev, 1, snr); //失败
                if(result != 0) {
                    MWCard.rf_exit(icdev);
                    MessageBox.Show(owner, "读卡器没有检测到IC卡，请将IC卡放置在读卡器上。", "读卡", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return null;
                }
                //获取卡号成功
                if(SysGlobal.CardIDLength == 8) //原始id转换
                {
                    // hex_a is given 4 as the count and the 8-byte buffer; those 8 bytes, read as
                    // ASCII, become the ID.
                    MWCard.hex_a(snr, bcSnr, 4);
                    readedCardId = Encoding.ASCII.GetString(bcSnr);
                } else //补0转换
                  {
                    readedCardId = SysGlobal.ToCard10(snr);
                }
                MWCard.rf_halt(icdev);
                if(readedBeep) {
                    MWCard.rf_beep(icdev, 20);
                }
                MWCard.rf_exit(icdev);
            }
            return readedCardId;
        }

        protected override void OnKeyPress(KeyPressEventArgs e) {
            base.OnKeyPress(e);
            // Every character except a carriage return is appended as typed.
            if(e.KeyChar == '\r') {
                DialogResult = DialogResult.OK;
            } else {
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
