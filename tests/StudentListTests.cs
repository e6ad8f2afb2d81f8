/*
 * ListHarness opens frmStudentList as the main window does and waits until its class tree and
 * first page are loaded. It gives tests reflection access to the tree, grid and pager, row lookup
 * by student code, and ServerCard, which reads the server's binding list directly to confirm what
 * the form sent. StudentListTests then checks each list job against the test data: tree text,
 * paging, node filters, queries, unbinding and read-card search.
 */
using System;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using ICCardMatch.Models;
using Wish.Utility;
using Xunit;

namespace ICCardMatch.Tests {
    /// <summary>The student list, shown as the main window shows it, with its first page loaded.</summary>
    public abstract class ListHarness : Harness {
        protected frmStudentList List;

        protected ListHarness() {
            List = new frmStudentList();
            List.Show();
            // Waits until the tree has its single root and the grid has rows. If this takes longer
            // than ten seconds, Pump returns false and the constructor fails.
            Assert.True(Pump(() => Tree.Nodes.Count == 1 && Codes().Length > 0));
        }

        protected TreeView Tree {
            get { return Get<TreeView>(List, "tvClass"); }
        }

        protected DataGridView Grid {
            get { return Get<DataGridView>(List, "dgvCard"); }
        }

        protected WishPagination Pager {
            get { return Get<WishPagination>(List, "wishPagination1"); }
        }

        /// <summary>The student codes the grid shows.</summary>
        protected string[] Codes() {
            return Grid.Rows.Cast<DataGridViewRow>().Select(r => (string)r.Cells["colCode"].Value).ToArray();
        }

        protected DataRow Select(string studentCode) {
            DataGridViewRow row = Grid.Rows.Cast<DataGridViewRow>().Single(r => (string)r.Cells["colCode"].Value == studentCode);
            // Setting CurrentCell makes this the row that the form's buttons act on. Single fails
            // unless exactly one shown row has the code.
            Grid.CurrentCell = row.Cells["colCode"];
            return ((DataRowView)row.DataBoundItem).Row;
        }

        protected System.Collections.Generic.List<string> Query(string text) {
            Get<ToolStripTextBox>(List, "txtStudentCode").Text = text;
            return Run(() => Click(List, "btnQuery"));
        }

        /// <summary>The card the server holds for a student of the given class.</summary>
        protected static string ServerCard(long classId, string studentCode) {
            // The query uses school S001, the same code the harness logs in with. The returned
            // CardID is null for an unbound student.
            BindClassResult result = HttpClientUtils.GetWebMethod<BindClassResult>(
                HttpClientUtils.BuildRemoteUrl("ClassBindList?school=S001&classid=" + classId, false));
            return result.Rows.Single(r => r.StudentCode == studentCode).CardID;
        }

    }

    /// <summary>Jobs of the student list: tree, paging, filters, query, unbind, read-card search.</summary>
    public class StudentListTests : ListHarness {
        [Fact]
        public void TreeAndFirstPageLoad() {
            TreeNode school = Tree.Nodes[0];
            Assert.Equal("示例中学", school.Text);
            Assert.Equal(new[] { "2024级", "2025级" }, school.Nodes.Cast<TreeNode>().Select(n => n.Text));
            Assert.Equal(new[] { "计算机学院", "外语学院" }, school.Nodes[0].Nodes.Cast<TreeNode>().Select(n => n.Text));
            Assert.Equal("英语2401班", school.Nodes[0].Nodes[1].Nodes[0].Text);
            Assert.Equal(new[] { "2024010101", "2024010102", "2024010103", "2024010104", "2024010105" }, Codes());
            Assert.Equal("2026-09-01 08:30", Select("2024010102")["BindTime"]);
            // Twelve records shown five to a page give three pages.
            Assert.Equal(3, Pager.PageCount);
            Assert.Equal(12, Pager.RecordCount);
        }

        [Fact]
        public void PagerMovesNextLastPreviousFirst() {
            // expected[0] is the first code of page 1. Each click is checked against the next
            // entry, and Prev from page 3 lands on page 2 again.
            string[] expected = { "2024010201", "2024010106", "2025010101", "2024010106", "2024010101" };
            string[] buttons = { "btnNext", "btnLast", "btnPrev", "btnFirst" };
            for(int i = 0; i < buttons.Length; i++) {
                Click(Pager, buttons[i]);
                Assert.Equal(new[] { 2, 3, 2, 1 }[i], Pager.PageIndex);
                Assert.Equal(expected[i + 1], Codes()[0]);
            }
            Assert.Equal(1, Pager.PageIndex);
        }

        [Fact]
        public void ChoosingANodeFiltersTheList() {
            TreeNode school = Tree.Nodes[0];
            // Starting from the last page shows that a new filter resets paging.
            Click(Pager, "btnLast");
            Tree.SelectedNode = school.Nodes[1];
            Assert.Equal(new[] { "2025010101", "2025010102" }, Codes());
            Tree.SelectedNode = school.Nodes[0].Nodes[0];
            Assert.Equal(7, Pager.RecordCount);
            Assert.Equal(1, Pager.PageIndex); // a new filter starts at its first page
            Tree.SelectedNode = school.Nodes[0].Nodes[1].Nodes[0];
            Assert.Equal(new[] { "2024020101", "2024020102", "2024020103" }, Codes());
            Tree.SelectedNode = school;
            Assert.Equal(12, Pager.RecordCount);
        }

        [Fact]
        public void QueryByCodeOrPartOfANameAndEmptyWarns() {
            Query("2024020102");
            Assert.Equal(new[] { "2024020102" }, Codes());
            // A single character of a name matches partially.
            Query("王");
            Assert.Equal(new[] { "2024010102", "2024010106" }, Codes());
            Query("无此人");
            Assert.Empty(Codes());
            Assert.Equal(0, Pager.RecordCount);
            Assert.Equal(new[] { "请输入查询学生的学号或姓名(姓名支持模糊)。" }, Query("  "));
        }

        [Fact]
        public void UnbindAsksThenClearsTheCardAndAStudentWithoutACardWarns() {
            DataRow row = Select("2024010102");
            // Answering No leaves the card in place.
            Assert.Single(Run(() => Click(List, "btnUnbind"), null, DialogResult.No));
            Assert.Equal("0A1B2C3D", row["CardID"]);
            Assert.Equal(new[] { "是否清除所选学生所绑定的卡号信息？" }, Run(() => Click(List, "btnUnbind"), null, DialogResult.Yes));
            Assert.Equal(DBNull.Value, row["CardID"]);
            Assert.Equal(DBNull.Value, row["BindTime"]);
            Assert.Null(ServerCard(101, "2024010102"));
            // The cleared row now has no card, so a second unbind only warns.
            Assert.Equal(new[] { "所选学生尚未绑定任何卡号。" }, Run(() => Click(List, "btnUnbind")));
        }

        [Fact]
        public void ReadCardSearchWithTheUsbReader() {
            Place("11223344");
            // A card known to the server filters the grid to its holder without any message.
            Assert.Empty(Run(() => Click(List, "btnReadCardSearch")));
            Assert.Equal(new[] { "2024020101" }, Codes());
            Place("");
            Assert.Equal(new[] { "读卡器没有检测到IC卡，请将IC卡放置在读卡器上。" }, Run(() => Click(List, "btnReadCardSearch")));
            System.IO.File.Delete(ReaderFile);
            Assert.Equal(new[] { "IC卡读卡器初始化失败，请确定IC卡读卡器已连接到电脑的USB口上。" }, Run(() => Click(List, "btnReadCardSearch")));
        }

        [Fact]
        public void ReadCardSearchWithTheHidReader() {
            SysGlobal.gDeviceType = DeviceType.HID;
            // The HID search opens a dialog, which receives the typed card.
            Run(() => Click(List, "btnReadCardSearch"), f => Type(f, "0A1B2C3D"));
            Assert.Equal(new[] { "2024010102" }, Codes());
        }
    }
}
