/*
 * Shows students and their bound card IDs a page at a time, filtered by the class tree, a keyword
 * or a card just read, and binds or unbinds cards. Load builds mTable's columns, and Shown starts
 * the asynchronous tree load and fetches the first page. Tree selection, query, paging and
 * read-card search each set the filter fields and call LoadCardData, which sends them to
 * BindCardPageData and refills mTable. Single bind and unbind edit the selected row in place,
 * while batch binding reloads the page.
 */
using Newtonsoft.Json;
using System;
using System.Data;
using System.Web;
using System.Windows.Forms;
using ICCardMatch.Models;
using Wish.Utility;

namespace ICCardMatch {
    public partial class frmStudentList : Form {
        public frmStudentList() {
            InitializeComponent();
            // Mono lays a ToolStripTextBox out at its TextBox's preferred width, which is 0 there:
            // keep the designed width.
            txtStudentCode.TextBox.MinimumSize = new System.Drawing.Size(140, 0);
            // Built once so Client_OnAsynchHttpResponse can pass it to Invoke, which runs
            // HttpResponseUI on the UI thread.
            mHandler = new AsynchHttpResponseHandler(HttpResponseUI);
        }

        #region 载入
        private AsynchHttpResponseHandler mHandler = null;
        /// <summary>
        /// Holds the current page only; its column names match the grid columns' DataPropertyName
        /// values, and the bind handlers edit its rows directly.
        /// </summary>
        private DataTable mTable = null;

        private void frmStudentList_Load(object sender, EventArgs e) {
            mTable = new DataTable();
            mTable.Columns.Add("StudentID", typeof(long));
            mTable.Columns.Add("StudentCode", typeof(string));
            mTable.Columns.Add("RealName", typeof(string));
            mTable.Columns.Add("Sex", typeof(string));
            mTable.Columns.Add("Academy", typeof(string));
            mTable.Columns.Add("ClassName", typeof(string));
            mTable.Columns.Add("CardID", typeof(string));
            mTable.Columns.Add("BindTime", typeof(string));

            // Only for a HID reader does the form see keys first, letting OnKeyDown swallow the
            // reader's keystrokes outside the keyword box.
            KeyPreview = SysGlobal.gDeviceType == DeviceType.HID;
            string beep = System.Configuration.ConfigurationManager.AppSettings["ReadedBeep"];
            // TryParse leaves false behind when it fails, so a missing or unparsable value is
            // reset to true; "False" turns the beep off.
            if(string.IsNullOrEmpty(beep) || !bool.TryParse(beep, out mReadedBeep)) {
                mReadedBeep = true;
            }
        }

        private void frmStudentList_Shown(object sender, EventArgs e) {
            // LoadTree returns before the tree arrives, while LoadCardData blocks and shows page 1
            // with every filter at its default.
            LoadTree();
            LoadCardData();
        }
        #endregion

        #region 分页显示
        /// <summary>
        /// 当前页码
        /// </summary>
        private int mCurrentPage = 1;

        //年级，默认为0全部
        private byte grade = 0;
        //院系，默认为空
        private string academy = "";
        //班级，默认为空
        private string classcode = "";
        //bindonly=0全部，=1只看绑定的，=2只看未绑定
        private byte bindonly = 0;
        //关键字
        private string key = "";

        /// <summary>
        /// 从服务器取记录并显示
        /// </summary>
        private void LoadCardData() {
            this.Cursor = Cursors.WaitCursor;
            key = txtStudentCode.Text.Trim();

            string cmd = String.Format(
                "BindCardPageData?school={0}&grade={1}&academy={2}&classcode={3}&bindonly={4}&key={5}&cardid={6}&page={7}",
                SysGlobal.gLoginInfo.SchoolCode,
                grade,
                academy,
                classcode,
                bindonly,
                HttpUtility.UrlEncode(key),
                readedCardId,
                mCurrentPage);
            //刷新是否被刷的卡号记录为空
            readedCardId = "";
            // readedCardId was cleared just above, so a card filter affects only this one request;
            // the next page or refresh runs without it.
            cmd = HttpClientUtils.BuildRemoteUrl(cmd, false);
            // The call returns the result directly, so the form waits here under the wait cursor.
            ICCardPageResult result = HttpClientUtils.GetWebMethod<ICCardPageResult>(cmd);
            // Code 0 brings rows and 1 means no match; any other code only shows Msg and leaves
            // the table and pager as they were.
            if(result.Code == 0) //有查询数据
            {
                //以服务器的返回值覆盖现有结果集
                HttpClientUtils.JsonResult2DataTable(result.Rows, mTable);
                // Bound once; later loads refill the same table, which the grid follows.
                if(dgvCard.DataSource == null) {
                    dgvCard.DataSource = mTable;
                }
                wishPagination1.PageCount = result.PageCount;
                wishPagination1.RecordCount = result.RecordCount;
                // PageIndex comes from the server, so the pager shows the page actually returned.
                wishPagination1.PageIndex = result.PageIndex;
            } else if(result.Code == 1) //没有查询数据
              {
                mTable.Clear();
                wishPagination1.PageCount = 0;
                wishPagination1.RecordCount = 0;
                wishPagination1.PageIndex = 0;
            } else {
                MessageBox.Show(this, result.Msg, "错误", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            this.Cursor = Cursors.Default;
        }

        private void wishPagination1_OnPageChange(int pNewPageIndex) {
            // Only the page changes; the tree filters stay and the keyword is read from the box
            // again.
            mCurrentPage = pNewPageIndex;
            LoadCardData();
        }
        #endregion

        #region 加载班级树
        /// <summary>
        /// 对服务器发起异步请求获取班级树
        /// </summary>
        private void LoadTree() {
            string path = string.Format("/static/{0}/{1}.htm", SysGlobal.gLoginInfo.SchoolCode, HttpClientUtils.CustomEncrypt("studentclass"));
            AsynchHttpClient client = new AsynchHttpClient(path);
            client.OnAsynchHttpResponse += Client_OnAsynchHttpResponse;
            client.Execute();
        }

        private void Client_OnAsynchHttpResponse(bool success, string content) {
            //所有与UI界面相关的，都要置入UI线程
            Invoke(mHandler, success, content);
        }
        /// <summary>
        /// On failure content is the error text. On success it is a JSON array whose first element
        /// is the school, and its descendants give the levels AfterSelect uses: 0 school, 1 grade,
        /// 2 academy, 3 class.
        /// </summary>
        private void HttpResponseUI(bool success, string content) {
            if(!success) {
                MessageBox.Show(this, content, "错误", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            ClassNode[] classNodes = JsonConvert.DeserializeObject<ClassNode[]>(content);
            ClassNode school = classNodes[0];
            TreeNode root = tvClass.Nodes.Add(school.text);
            root.Tag = school;
            DisplayTreeNode(school.children, root);
            root.ImageIndex = root.SelectedImageIndex = 0;
            root.Expand();
        }

        /// <summary>
        /// Depth first: each child is added, its subtree filled, then its icon set. Ids starting
        /// with g or a get image 2, and g nodes are expanded; other ids get image 1.
        /// </summary>
        private void DisplayTreeNode(ClassNode[] children, TreeNode parent) {
            foreach(var child in children) {
                TreeNode node = parent.Nodes.Add(child.text);
                node.Tag = child;
                if(child.children != null && child.children.Length > 0) {
                    DisplayTreeNode(child.children, node);
                }

                if(child.id.StartsWith("g") || child.id.StartsWith("a")) //年级，院系
                  {
                    node.ImageIndex = node.SelectedImageIndex = 2;
                    if(child.id.StartsWith("g")) {
                        node.Expand();
                    }
                } else {
                    node.ImageIndex = node.SelectedImageIndex = 1;
                }
            }
        }

        private void tvClass_AfterSelect(object sender, TreeViewEventArgs e) {
            // The keyword is dropped so the new node's query is not narrowed by an earlier search.
            txtStudentCode.Clear();
            // Grade and academy ids carry a one-letter prefix: "g3" gives grade 3 and "a05" gives
            // academy "05", while a class id is used whole. A deeper level matches no case, keeps
            // the old filters and still reloads.
            switch(e.Node.Level) {
                case 0: //学校，查询全部，其他条件为默认值
                    grade = 0;
                    academy = "";
                    classcode = "";
                    break;
                case 1: //年级
                    grade = byte.Parse((e.Node.Tag as ClassNode).id.Substring(1));
                    academy = "";
                    classcode = "";
                    break;
                case 2: //院系
                    grade = byte.Parse((e.Node.Parent.Tag as ClassNode).id.Substring(1));
                    academy = (e.Node.Tag as ClassNode).id.Substring(1);
                    classcode = "";
                    break;
                case 3: //班级
                    grade = byte.Parse((e.Node.Parent.Parent.Tag as ClassNode).id.Substring(1));
                    academy = (e.Node.Parent.Tag as ClassNode).id.Substring(1);
                    classcode = (e.Node.Tag as ClassNode).id;
                    break;
            }
            // Back to page 1, since the old page number may exceed the new result's page count.
            mCurrentPage = 1;
            LoadCardData();
        }
        #endregion

        private void btnQuery_Click(object sender, EventArgs e) {
            // An empty keyword is refused here; tree selection and read-card search are what empty
            // the box.
            if(string.IsNullOrEmpty(txtStudentCode.Text.Trim())) {
                MessageBox.Show(this, "请输入查询学生的学号或姓名(姓名支持模糊)。", "查询", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            } else {
                mCurrentPage = 1;
                LoadCardData();
            }
        }

        private void txtStudentCode_KeyDown(object sender, KeyEventArgs e) {
            if(e.KeyCode == Keys.Enter) {
                btnQuery_Click(btnQuery, null);
            }
        }

        #region 绑定与解除绑定
        private void btnBindCard_Click(object sender, EventArgs e) {
            if(dgvCard.CurrentRow == null) {
                MessageBox.Show(this, "请在表格中选择需要绑定卡号的学生。", "绑定", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
            using(frmBindCard frm = new frmBindCard()) {
                // The grid is bound to mTable, so the bound item is a DataRowView whose Row edits
                // show in the grid.
                DataRow row = (dgvCard.CurrentRow.DataBoundItem as DataRowView).Row;
                frm.mStudentID = long.Parse(row["StudentID"].ToString());
                frm.txtStudentCode.Text = row["StudentCode"].ToString();
                frm.txtRealName.Text = row["RealName"].ToString();
                frm.txtClassName.Text = string.Format("{0}{1}", row["Academy"], row["ClassName"]);
                if(frm.ShowDialog(this) == DialogResult.OK) {
                    // Only an OK result changes the row, locally and without reload; BindTime is
                    // this machine's current time, not a server value.
                    row["CardID"] = frm.ReadedCardID;
                    row["BindTime"] = DateTime.Now.ToString("yyyy-MM-dd HH:mm");
                }
            }
        }

        private void btnUnbind_Click(object sender, EventArgs e) {
            if(dgvCard.CurrentRow == null) {
                MessageBox.Show(this, "请在表格中选择需要解除绑定卡号的学生。", "绑定", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
            DataRow row = (dgvCard.CurrentRow.DataBoundItem as DataRowView).Row;
            object objCardID = row["CardID"];
            if(objCardID == null || objCardID is DBNull || string.IsNullOrEmpty(objCardID.ToString())) {
                MessageBox.Show(this, "所选学生尚未绑定任何卡号。", "绑定", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
            if(MessageBox.Show(this, "是否清除所选学生所绑定的卡号信息？", "解绑", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.No) {
                return;
            }
            string studentid = row["StudentID"].ToString();
            string cmd = HttpClientUtils.BuildRemoteUrl(
                "UnbindCard?school=" + SysGlobal.gLoginInfo.SchoolCode + "&studentid=" + studentid,
                false);
            RemoteResult result = HttpClientUtils.GetWebMethod<RemoteResult>(cmd);
            // The row is cleared locally only after the server reports Code 0; otherwise it keeps
            // its card.
            if(result.Code == 0) {
                row["CardID"] = null;
                row["BindTime"] = null;
            } else {
                MessageBox.Show(this, result.Msg, "错误", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private void btnBindCardByClass_Click(object sender, EventArgs e) {
            if(tvClass.SelectedNode == null || tvClass.SelectedNode.Level != 3) {
                MessageBox.Show(this, "请在左侧树中选中需要批量绑定的班级。", "批量绑定", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
            // Class ids are taken whole, without stripping a prefix, and parsed as a long.
            long classid = long.Parse((tvClass.SelectedNode.Tag as ClassNode).id);
            string title = tvClass.SelectedNode.Text;
            using(var frm = new frmBindCardByClass(title, classid)) {
                if(frm.ShowDialog(this) == DialogResult.OK) {
                    // A whole class may have changed, so the page is fetched again rather than
                    // patched.
                    LoadCardData();
                }
            }
        }
        #endregion

        #region 读卡查找
        private string readedCardId = "";
        public void btnReadCardSearch_Click(object sender, EventArgs e) {
            string cardId = HIDSwingCard.ReadCard(this, mReadedBeep);
            // Null means the read was cancelled or failed with a message already shown, so the
            // filters stay as they were.
            if(cardId == null) {
                return;
            }
            readedCardId = cardId;
            // The keyword is cleared so only the card narrows the search, though grade, academy
            // and class from the tree still apply.
            txtStudentCode.Clear();
            mCurrentPage = 1;
            LoadCardData();
        }
        private bool mReadedBeep = true;
        #endregion

        protected override void OnKeyDown(KeyEventArgs e) {
            if(!txtStudentCode.Focused) {
                e.Handled = true; //将处理程序设置为不继续处理，从而使学生在其他控件上不执行默认的WinForm交互（如扫描码表发的回车就触发了按钮）：编辑框除外
            } else
                base.OnKeyDown(e);
        }
    }
}
