/*
 * Binds IC card numbers to the students of one class, one student after another. On Shown the
 * class list is fetched from the remote service into the list view and, for the normal device
 * type, the reader is opened. Start runs a worker thread that polls the reader and passes each new
 * card number through Invoke to ReadCallback on the UI thread, which posts the binding and selects
 * the next student. Typed characters are also buffered and sent to ReadCallback on Enter. Stop and
 * closing set a shared flag and wait for the thread before the reader is released.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Text;
using System.Threading;
using System.Configuration;
using System.Windows.Forms;
using ICCardMatch.Models;
using Wish.Card;
using Wish.Utility;

namespace ICCardMatch
{
	public class frmBindCardByClass : Form
	{
		private delegate void ReadStatusHandle(string status);

		/// <summary>
		/// The returned bool tells the read thread whether to keep reading; false ends its loop.
		/// </summary>
		private delegate bool ReadedCardIdHandle(string readedCardId);

		private ImageList imageList1;

		private Panel panel1;

		private Button btnStop;

		private Button btnStart;

		private Label labTip;

		private Label labCardID;

		private GroupBox gbClass;

		private ListView lvStudent;

		private ColumnHeader colStudenCode;

		private ColumnHeader colRealName;

		private ColumnHeader colCardID;

		private long mClassID = -1L;

		/// <summary>
		/// Stays -1 until rf_init succeeds; a value of zero or less means no reader is open, and
		/// FormClosed releases it only when it is positive.
		/// </summary>
		private int mDeviceHandle = -1;

		/// <summary>
		/// Last card number the thread accepted, so a card left lying on the reader is bound only
		/// once; a failed poll clears it.
		/// </summary>
		private string mCardID = "";

		private bool mReadedBeep = true;

		private ReadedCardIdHandle CallbackHandle = null;

		private ReadStatusHandle StatusHandle = null;

		private EventHandler ThreadFinishHandle = null;

		/// <summary>
		/// Characters typed since the last Enter.
		/// </summary>
		private StringBuilder mCache = new StringBuilder();

		/// <summary>
		/// Row that currently shows the arrow state image, so the arrow can be removed when another
		/// row is selected.
		/// </summary>
		private int mSelectedIndex = -1;

		/// <summary>
		/// Written by the UI thread and read by the worker at each loop pass and after each
		/// callback.
		/// </summary>
		private bool mTerminated = false;

		private Thread mThread = null;

		private IContainer components = null;

		public frmBindCardByClass(string className, long classId)
		{
			this.InitializeComponent();
			this.gbClass.Text = className;
			this.mClassID = classId;
			this.CallbackHandle = new ReadedCardIdHandle(this.ReadCallback);
			this.StatusHandle = new ReadStatusHandle(this.StatusCallback);
			this.ThreadFinishHandle = new EventHandler(this.OnThreadFinish);
		}

		/// <summary>
		/// KeyPreview is on, so the form sees every key first. Typing A8451572 and then Enter sends
		/// "A8451572" to ReadCallback and empties the buffer. Pressing Enter alone sends an empty
		/// string. The return value is ignored here.
		/// </summary>
		protected override void OnKeyPress(KeyPressEventArgs e)
		{
			if (e.KeyChar == '\r')
			{
				e.Handled = true;
				this.ReadCallback(this.mCache.ToString());
				this.mCache.Remove(0, this.mCache.Length);
			}
			else
			{
				this.mCache.Append(e.KeyChar);
			}
		}

		private void StatusCallback(string status)
		{
			try
			{
				this.labTip.Text = status;
				this.labTip.Refresh();
			}
			catch
			{
			}
		}

		private void frmBindCardByClass_Shown(object sender, EventArgs e)
		{
			string beep = ConfigurationManager.AppSettings["ReadedBeep"];
			// If the setting is missing, empty or not a bool (for example "yes"), the beep is
			// turned on. TryParse writes false when it fails, so the flag has to be set again
			// afterwards.
			if (string.IsNullOrEmpty(beep) || !bool.TryParse(beep, out this.mReadedBeep))
			{
				this.mReadedBeep = true;
			}
			string requestUri = HttpClientUtils.BuildRemoteUrl("ClassBindList?school=" + SysGlobal.gLoginInfo.SchoolCode + "&classid=" + this.mClassID, false);
			BindClassResult result = HttpClientUtils.GetWebMethod<BindClassResult>(requestUri);
			// On a non-zero code the list is emptied, so the designer sample row (no StudentID in its
			// Tag) is never bound.
			if (result.Code == 0)
			{
				this.lvStudent.BeginUpdate();
				try
				{
					this.lvStudent.Items.Clear();
					foreach (BindClassItem student in result.Rows)
					{
						ListViewItem listViewItem = this.lvStudent.Items.Add(student.StudentCode);
						listViewItem.Tag = student.StudentID;
						listViewItem.SubItems.Add(student.RealName);
						listViewItem.SubItems.Add(student.CardID);
						listViewItem.ImageIndex = 0;
					}
				}
				finally
				{
					this.lvStudent.EndUpdate();
				}
			}
			else
			{
				this.lvStudent.Items.Clear();
				MessageBox.Show(this, result.Msg, "错误", MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
			// Only the normal device type opens the reader here. On failure Start is disabled and
			// the handler returns before any row is selected.
			if (SysGlobal.gDeviceType == DeviceType.Normal)
			{
				this.mDeviceHandle = MWCard.rf_init(0, 9600);
				if (this.mDeviceHandle <= 0)
				{
					this.btnStart.Enabled = false;
					MessageBox.Show(this, "IC卡读卡器初始化失败，请确定IC卡读卡器已连接到电脑的USB口上。", "错误", MessageBoxButtons.OK, MessageBoxIcon.Error);
					this.labTip.Text = "IC卡读卡器初始化失败，请确定IC卡读卡器已连接到电脑的USB口上。";
					return;
				}
			}
			this.lvStudent.Focus();
			if (this.lvStudent.Items.Count > 0)
			{
				this.lvStudent.Items[0].Selected = true;
				this.lvStudent.Items[0].EnsureVisible();
			}
		}

		private void lvStudent_SelectedIndexChanged(object sender, EventArgs e)
		{
			// Moving the selection first fires once with nothing selected. That call is ignored,
			// so the arrow stays on the old row until the new one is chosen.
			if (this.lvStudent.SelectedIndices.Count == 0)
			{
				return;
			}
			if (this.mSelectedIndex > -1)
			{
				this.lvStudent.Items[this.mSelectedIndex].StateImageIndex = -1;
			}
			this.mSelectedIndex = this.lvStudent.SelectedIndices[0];
			this.lvStudent.Items[this.mSelectedIndex].StateImageIndex = 1;
		}

		/// <summary>
		/// With no row selected, the number is only shown and true is returned, so reading goes on.
		/// The Tag holds the StudentID from the loaded list.
		/// </summary>
		private bool ReadCallback(string readedCardId)
		{
			this.labCardID.Text = string.Format("卡号:{0}", readedCardId);
			if (this.lvStudent.SelectedIndices.Count == 0)
			{
				return true;
			}
			long studentID = (long)this.lvStudent.Items[this.lvStudent.SelectedIndices[0]].Tag;
			Debug.WriteLine("正在将匹配数据提交到网络");
			this.StatusCallback("正在将匹配数据提交到网络...");
			string requestUri = HttpClientUtils.BuildRemoteUrl("BindCard?school=" + SysGlobal.gLoginInfo.SchoolCode + "&studentid=" + studentID + "&cardid=" + readedCardId, false);
			RemoteResult result = HttpClientUtils.GetWebMethod<RemoteResult>(requestUri);
			// On success the card fills the third column and the next row is selected. With 30
			// rows, success at index 29 gives 29+1 == 30, so the completion message is shown and
			// false stops the thread. On any other code the selection stays, so the same student
			// can be tried again.
			if (result.Code == 0)
			{
				int index = this.lvStudent.SelectedIndices[0];
				this.lvStudent.Items[index].SubItems[2].Text = readedCardId;
				if (index + 1 == this.lvStudent.Items.Count)
				{
					MessageBox.Show(this, "已经完成本班最后一个同学的匹配工作。", "匹配", MessageBoxButtons.OK, MessageBoxIcon.Information);
					return false;
				}
				this.lvStudent.Items[index].Selected = false;
				this.lvStudent.Items[index + 1].Selected = true;
				this.lvStudent.Items[index + 1].EnsureVisible();
			}
			else if (result.Code != 1)
			{
				MessageBox.Show(this, result.Msg, "匹配", MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
			else
			{
				MessageBox.Show(this, "查询学生信息失败，可能学生信息已被后台删除", "匹配", MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
			return true;
		}

		/// <summary>
		/// Run on the UI thread by the worker when its loop ends.
		/// </summary>
		private void OnThreadFinish(object sender, EventArgs args)
		{
			this.btnStart.Enabled = true;
			this.btnStop.Enabled = false;
			this.StatusCallback("准备就绪");
		}

		private void btnStart_Click(object sender, EventArgs e)
		{
			// The flag is cleared first, so an earlier Stop does not end the new thread at once.
			this.mTerminated = false;
			this.mThread = new Thread(new ThreadStart(this.ReadThreadProc));
			this.mThread.Start();
			this.btnStart.Enabled = false;
			this.btnStop.Enabled = true;
		}

		private void ReadThreadProc()
		{
			byte[] snr = new byte[5];
			byte[] bcSnr = new byte[8];
			this.Invoke(this.StatusHandle, new object[]
			{
				"正在等待用户放置IC卡..."
			});
			while (!this.mTerminated)
			{
				// A non-zero result means no card was read. Clearing mCardID lets the same card
				// count as new when it is placed again.
				short result = MWCard.rf_card(this.mDeviceHandle, 1, snr);
				if (result != 0)
				{
					this.mCardID = "";
					Thread.Sleep(200);
				}
				else
				{
					string cardId;
					if (SysGlobal.CardIDLength == 8)
					{
						// With 8-character IDs, the 4 serial bytes are converted into 8 ASCII
						// characters in bcSnr.
						MWCard.hex_a(snr, bcSnr, 4);
						cardId = Encoding.ASCII.GetString(bcSnr);
					}
					else
					{
						cardId = SysGlobal.ToCard10(snr);
					}
					MWCard.rf_halt(this.mDeviceHandle);
					if (cardId == this.mCardID)
					{
						Thread.Sleep(200);
					}
					else
					{
						if (this.mReadedBeep)
						{
							MWCard.rf_beep(this.mDeviceHandle, 20);
						}
						this.mCardID = cardId;
						// Invoke blocks until ReadCallback returns, including its message boxes,
						// so polling pauses while the user answers.
						bool moreStudents = (bool)this.Invoke(this.CallbackHandle, new object[]
						{
							cardId
						});
						if (!moreStudents)
						{
							Debug.WriteLine("用户处理返回没有更多用户需要读卡");
							break;
						}
						// Checked again because Stop may have been pressed while the callback was
						// running.
						if (this.mTerminated)
						{
							Debug.WriteLine("终止变量已标记，退出线程");
							break;
						}
						this.Invoke(this.StatusHandle, new object[]
						{
							"正在等待用户放置IC卡..."
						});
						Thread.Sleep(200);
					}
				}
			}
			// The two-element array passes a null sender and null args.
			this.Invoke(this.ThreadFinishHandle, new object[2]);
			Debug.WriteLine("线程循环已退出");
		}

		private void frmBindCardByClass_FormClosed(object sender, FormClosedEventArgs e)
		{
			// After release the handle is set to 0, so the reader is not released twice.
			if (this.mDeviceHandle > 0)
			{
				MWCard.rf_exit(this.mDeviceHandle);
				this.mDeviceHandle = 0;
			}
		}

		/// <summary>
		/// This is only reachable while btnStop is enabled, which happens only after btnStart has
		/// created mThread. The button reset repeats what OnThreadFinish does.
		/// </summary>
		private void btnStop_Click(object sender, EventArgs e)
		{
			this.Cursor = Cursors.WaitCursor;
			try
			{
				// Stop sets the flag and waits for the thread to leave its loop; messages are pumped
				// meanwhile, as the thread's Invoke calls run on this thread. Closing stops it here
				// too, so the reader is not released nor the form disposed under the thread.
				this.mTerminated = true;
				while (!this.mThread.Join(20))
				{
					Application.DoEvents();
				}
				this.btnStart.Enabled = true;
				this.btnStop.Enabled = false;
				this.StatusCallback("准备就绪");
			}
			finally
			{
				this.Cursor = Cursors.Default;
			}
		}

		private void frmBindCardByClass_FormClosing(object sender, FormClosingEventArgs e)
		{
			// The student list reloads its grid on OK, so closing reports OK.
			this.DialogResult = DialogResult.OK;
			// Stop runs only while a read thread is active.
			if (this.btnStop.Enabled)
			{
				this.btnStop_Click(this.btnStop, null);
			}
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && this.components != null)
			{
				this.components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Image 0 is each row's icon, and image 1 is the arrow state image on the selected row.
		/// The designer row has no Tag and is replaced when the list loads. KeyPreview turns on the
		/// OnKeyPress path.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new Container();
			ComponentResourceManager resources = new ComponentResourceManager(typeof(frmBindCardByClass));
			ListViewItem listViewItem1 = new ListViewItem(new string[]
			{
				"B20141502014",
				"张三丰",
				"A8451572"
			}, 0);
			this.imageList1 = new ImageList(this.components);
			this.panel1 = new Panel();
			this.labCardID = new Label();
			this.labTip = new Label();
			this.btnStop = new Button();
			this.btnStart = new Button();
			this.gbClass = new GroupBox();
			this.lvStudent = new ListView();
			this.colStudenCode = new ColumnHeader();
			this.colRealName = new ColumnHeader();
			this.colCardID = new ColumnHeader();
			this.panel1.SuspendLayout();
			this.gbClass.SuspendLayout();
			this.SuspendLayout();
			this.imageList1.ImageStream = (ImageListStreamer)resources.GetObject("imageList1.ImageStream");
			this.imageList1.TransparentColor = Color.Transparent;
			this.imageList1.Images.SetKeyName(0, "person.ico");
			this.imageList1.Images.SetKeyName(1, "arrow.net.ico");
			this.panel1.Controls.Add(this.labCardID);
			this.panel1.Controls.Add(this.labTip);
			this.panel1.Controls.Add(this.btnStop);
			this.panel1.Controls.Add(this.btnStart);
			this.panel1.Dock = DockStyle.Bottom;
			this.panel1.Location = new Point(0, 423);
			this.panel1.Name = "panel1";
			this.panel1.Size = new Size(896, 126);
			this.panel1.TabIndex = 1;
			this.labCardID.AutoSize = true;
			this.labCardID.Font = new Font("微软雅黑", 16.2f, FontStyle.Bold);
			this.labCardID.ForeColor = SystemColors.ControlText;
			this.labCardID.Location = new Point(17, 20);
			this.labCardID.Name = "labCardID";
			this.labCardID.Size = new Size(93, 37);
			this.labCardID.TabIndex = 2;
			this.labCardID.Text = "卡号:-";
			this.labTip.AutoSize = true;
			this.labTip.ForeColor = Color.Red;
			this.labTip.Location = new Point(21, 80);
			this.labTip.Name = "labTip";
			this.labTip.Size = new Size(67, 15);
			this.labTip.TabIndex = 2;
			this.labTip.Text = "准备就绪";
			this.btnStop.Enabled = false;
			this.btnStop.Location = new Point(734, 70);
			this.btnStop.Name = "btnStop";
			this.btnStop.Size = new Size(134, 35);
			this.btnStop.TabIndex = 1;
			this.btnStop.Text = "停止匹配(&S)";
			this.btnStop.UseVisualStyleBackColor = true;
			this.btnStop.Click += new EventHandler(this.btnStop_Click);
			this.btnStart.Location = new Point(577, 70);
			this.btnStart.Name = "btnStart";
			this.btnStart.Size = new Size(134, 35);
			this.btnStart.TabIndex = 0;
			this.btnStart.Text = "开始匹配(&M)";
			this.btnStart.UseVisualStyleBackColor = true;
			this.btnStart.Click += new EventHandler(this.btnStart_Click);
			this.gbClass.Controls.Add(this.lvStudent);
			this.gbClass.Dock = DockStyle.Fill;
			this.gbClass.Location = new Point(0, 12);
			this.gbClass.Name = "gbClass";
			this.gbClass.Size = new Size(896, 411);
			this.gbClass.TabIndex = 2;
			this.gbClass.TabStop = false;
			this.gbClass.Text = "groupBox1";
			this.lvStudent.Columns.AddRange(new ColumnHeader[]
			{
				this.colStudenCode,
				this.colRealName,
				this.colCardID
			});
			this.lvStudent.Dock = DockStyle.Fill;
			this.lvStudent.Font = new Font("微软雅黑", 16.2f, FontStyle.Bold, GraphicsUnit.Point, 134);
			this.lvStudent.FullRowSelect = true;
			this.lvStudent.Items.AddRange(new ListViewItem[]
			{
				listViewItem1
			});
			this.lvStudent.Location = new Point(3, 21);
			this.lvStudent.Name = "lvStudent";
			this.lvStudent.Size = new Size(890, 387);
			this.lvStudent.SmallImageList = this.imageList1;
			this.lvStudent.StateImageList = this.imageList1;
			this.lvStudent.TabIndex = 0;
			this.lvStudent.UseCompatibleStateImageBehavior = false;
			this.lvStudent.View = View.Details;
			this.lvStudent.SelectedIndexChanged += new EventHandler(this.lvStudent_SelectedIndexChanged);
			this.colStudenCode.Text = "学号";
			this.colStudenCode.Width = 240;
			this.colRealName.Text = "姓名";
			this.colRealName.Width = 140;
			this.colCardID.Text = "卡号";
			this.colCardID.Width = 240;
			this.AutoScaleDimensions = new SizeF(8f, 15f);
			this.AutoScaleMode = AutoScaleMode.Font;
			this.ClientSize = new Size(896, 549);
			this.Controls.Add(this.gbClass);
			this.Controls.Add(this.panel1);
			this.FormBorderStyle = FormBorderStyle.FixedDialog;
			this.KeyPreview = true;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "frmBindCardByClass";
			this.Padding = new Padding(0, 12, 0, 0);
			this.ShowInTaskbar = false;
			this.StartPosition = FormStartPosition.CenterParent;
			this.Text = "批量绑定卡号";
			this.FormClosing += new FormClosingEventHandler(this.frmBindCardByClass_FormClosing);
			this.FormClosed += new FormClosedEventHandler(this.frmBindCardByClass_FormClosed);
			this.Shown += new EventHandler(this.frmBindCardByClass_Shown);
			this.panel1.ResumeLayout(false);
			this.panel1.PerformLayout();
			this.gbClass.ResumeLayout(false);
			this.ResumeLayout(false);
		}
	}
}
