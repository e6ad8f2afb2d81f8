/*
 * A pager that only displays state and asks for page changes. The owner sets PageCount, PageIndex
 * and RecordCount, and each setter refreshes the label and buttons. A click raises OnPageChange
 * with the wanted page but does not move PageIndex; it changes only when the owner sets it.
 */
using System;
using System.Windows.Forms;

namespace ICCardMatch {
    /// <summary>
    /// 翻页事件，参数为用户要转到的页码
    /// </summary>
    public delegate void PageChangeHandler(int pNewPageIndex);

    /// <summary>
    /// 分页控件：显示页码和记录数，提供首页、上一页、下一页、末页
    /// </summary>
    public class WishPagination : UserControl {
        private Label labInfo;
        private Button btnFirst;
        private Button btnPrev;
        private Button btnNext;
        private Button btnLast;
        /// <summary>
        /// Starts at page 1 of 1 with no records, so the constructor's RefreshState shows 1/1 and
        /// disables every button.
        /// </summary>
        private int mPageCount = 1;
        private int mPageIndex = 1;
        private int mRecordCount = 0;

        public event PageChangeHandler OnPageChange;

        public WishPagination() {
            InitializeComponent();
            RefreshState();
        }

        public int PageCount {
            get { return mPageCount; }
            set { mPageCount = value; RefreshState(); }
        }

        public int PageIndex {
            get { return mPageIndex; }
            set { mPageIndex = value; RefreshState(); }
        }

        public int RecordCount {
            get { return mRecordCount; }
            set { mRecordCount = value; RefreshState(); }
        }

        private void RefreshState() {
            labInfo.Text = string.Format("第 {0}/{1} 页，共 {2} 条记录", mPageIndex, mPageCount, mRecordCount);
            // First and previous need a page before this one; next and last need one after. With
            // PageCount 0 and PageIndex 1, all four buttons are disabled.
            btnFirst.Enabled = btnPrev.Enabled = mPageIndex > 1;
            btnNext.Enabled = btnLast.Enabled = mPageIndex < mPageCount;
        }

        private void btnPage_Click(object sender, EventArgs e) {
            // The default is the last page, so btnLast, the only other sender, asks for
            // mPageCount. Previous and next are not clamped here and rely on RefreshState having
            // disabled them at the ends.
            int page = mPageCount;
            if(sender == btnFirst) {
                page = 1;
            } else if(sender == btnPrev) {
                page = mPageIndex - 1;
            } else if(sender == btnNext) {
                page = mPageIndex + 1;
            }
            if(OnPageChange != null) {
                OnPageChange(page);
            }
        }

        private Button AddButton(string text, int x) {
            Button button = new Button();
            button.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            button.Location = new System.Drawing.Point(x, 6);
            button.Size = new System.Drawing.Size(80, 30);
            button.Text = text;
            button.UseVisualStyleBackColor = true;
            button.Click += new EventHandler(this.btnPage_Click);
            this.Controls.Add(button);
            return button;
        }

        private void InitializeComponent() {
            this.SuspendLayout();
            this.Size = new System.Drawing.Size(868, 42);
            this.labInfo = new Label();
            this.labInfo.AutoSize = true;
            this.labInfo.Location = new System.Drawing.Point(8, 13);
            this.labInfo.Name = "labInfo";
            this.Controls.Add(this.labInfo);
            this.btnFirst = AddButton("首页", 520);
            this.btnPrev = AddButton("上一页", 606);
            this.btnNext = AddButton("下一页", 692);
            this.btnLast = AddButton("末页", 778);
            this.Name = "WishPagination";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
