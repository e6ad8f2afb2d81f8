/*
 * Drives the student list's two binding dialogs through its buttons: btnBindCard opens a
 * one-student dialog and btnBindCardByClass opens a class-wide one. SysGlobal.gDeviceType, set
 * before the click, chooses the reader: USB cards arrive through Place, HID cards as keystrokes
 * through Type. Run answers message boxes and passes each other modal dialog to a callback. Tests
 * then check the collected messages, the grid row or Cards(), and what ServerCard reads back from
 * the server.
 */
using System;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace ICCardMatch.Tests {
    /// <summary>Binding one card (frmBindCard) and a whole class (frmBindCardByClass).</summary>
    public class BindingTests : ListHarness {
        /// <summary>
        /// Callback for the single-student dialog. Under HID the dialog is HIDSwingCard and takes
        /// the card as typed keys plus Enter. Otherwise it is frmBindCard: its name box must
        /// already show the selected student, then Read fetches the placed card and OK binds it.
        /// </summary>
        private static void ReadAndBind(Form form) {
            if(form is HIDSwingCard) {
                Type(form, "B1B2B3B4");
            } else {
                Assert.Equal("张伟", ((frmBindCard)form).txtRealName.Text);
                Click(form, "btnRead");
                Click(form, "btnOK");
            }
        }

        [Fact]
        public void BindOneCardWithTheUsbReader() {
            // Select makes this the grid's current row, which the bind button acts on, and returns
            // its DataRow so the form's writes are visible here.
            DataRow row = Select("2024010101");
            Place("A8451572");
            Assert.Empty(Run(() => Click(List, "btnBindCard"), ReadAndBind));
            Assert.Equal("A8451572", row["CardID"]);
            // Only the date prefix is compared, since BindTime also holds a time.
            Assert.StartsWith(DateTime.Now.ToString("yyyy-MM-dd"), (string)row["BindTime"]);
            // The server files this student under class 101, and the card must be stored there as
            // well as in the grid.
            Assert.Equal("A8451572", ServerCard(101, "2024010101"));
        }

        [Fact]
        public void BindOneCardWithTheHidReader() {
            SysGlobal.gDeviceType = DeviceType.HID;
            DataRow row = Select("2024010101");
            Assert.Empty(Run(() => Click(List, "btnBindCard"), ReadAndBind));
            Assert.Equal("B1B2B3B4", row["CardID"]);
            Assert.Equal("B1B2B3B4", ServerCard(101, "2024010101"));
        }

        [Fact]
        public void BindOneWarnsWithoutACardOrAStudentAndKeepsACardOfAnother() {
            DataRow row = Select("2024010101");
            Place("11223344");
            // The first message comes from OK pressed before any read. The second comes from
            // reading a card another student already holds, after which Cancel closes the dialog.
            Assert.Equal(new[] { "请先读取需要绑定的IC卡。", "卡号 11223344 已绑定给学生 黄强（2024020101）。" },
                Run(() => Click(List, "btnBindCard"), f => {
                    Click(f, "btnOK");
                    Click(f, "btnRead");
                    Click(f, "btnOK");
                    Click(f, "btnCancel");
                }));
            Assert.Equal(DBNull.Value, row["CardID"]);
            Assert.Null(ServerCard(101, "2024010101"));
            // A query that matches nobody empties the grid, so there is no row to bind.
            Query("无此人");
            Assert.Equal(new[] { "请在表格中选择需要绑定卡号的学生。" }, Run(() => Click(List, "btnBindCard")));
        }

        private string[] Cards() {
            // The cast with as yields null for an empty card cell, matching the nulls in the
            // expected arrays.
            return Grid.Rows.Cast<DataGridViewRow>().Select(r => r.Cells["colCardID"].Value as string).ToArray();
        }

        [Fact]
        public void BatchWithTheUsbReaderBindsCardAfterCardAndTheGridReloads() {
            // Selects a class of three students; the first already holds a card, which the batch
            // replaces.
            Tree.SelectedNode = Tree.Nodes[0].Nodes[0].Nodes[1].Nodes[0];
            Assert.Equal(new[] { "11223344", null, null }, Cards());
            Assert.Equal(new[] { "已经完成本班最后一个同学的匹配工作。" }, Run(() => Click(List, "btnBindCardByClass"), f => {
                ListView students = Get<ListView>(f, "lvStudent");
                // Index of the single selected roster entry, or -1. The dialog moves this
                // selection forward after each bind.
                Func<int> selected = () => students.SelectedIndices.Count == 1 ? students.SelectedIndices[0] : -1;
                Click(f, "btnStart");
                Place("C0000001");
                Assert.True(Pump(() => selected() == 1));
                Wait(600); // the card left on the reader is not bound again
                Click(f, "btnStop");
                // While stopped, lifting the card and placing a new one must bind nothing, so the
                // selection stays on entry 1.
                Place("");
                Wait(300);
                Place("C0000002");
                Wait(600);
                Assert.Equal(1, selected());
                // Restarting reads C0000002, which is still on the reader.
                Click(f, "btnStart");
                Assert.True(Pump(() => selected() == 2));
                Place("");
                Wait(300);
                Place("C0000003");
                // After the last student the dialog reports completion and enables Start again.
                Assert.True(Pump(() => Get<Button>(f, "btnStart").Enabled));
                Assert.Equal("C0000003", students.Items[2].SubItems[2].Text);
                Click(f, "btnStart");
                System.Threading.Thread reading = Get<System.Threading.Thread>(f, "mThread");
                f.Close();
                Assert.False(reading.IsAlive); // closing while reading waits for the thread
            }));
            // After the dialog closes, the grid shows all three new cards.
            Assert.Equal(new[] { "C0000001", "C0000002", "C0000003" }, Cards());
        }

        [Fact]
        public void BatchWithTheHidReaderBindsTypedCards() {
            SysGlobal.gDeviceType = DeviceType.HID;
            Tree.SelectedNode = Tree.Nodes[0].Nodes[1].Nodes[0].Nodes[0];
            Assert.Equal(new[] { "已经完成本班最后一个同学的匹配工作。" }, Run(() => Click(List, "btnBindCardByClass"), f => {
                Type(f, "D0000001");
                Type(f, "D0000002");
                f.Close();
            }));
            Assert.Equal(new[] { "D0000001", "D0000002" }, Cards());
        }

        [Fact]
        public void BatchWarnsWithoutAClassAReaderOrARoster() {
            Assert.Equal(new[] { "请在左侧树中选中需要批量绑定的班级。" }, Run(() => Click(List, "btnBindCardByClass")));
            Tree.SelectedNode = Tree.Nodes[0].Nodes[1].Nodes[0].Nodes[0];
            System.IO.File.Delete(ReaderFile);
            bool startEnabled = true;
            // With the reader file gone, the dialog still opens but leaves Start disabled.
            Assert.Equal(new[] { "IC卡读卡器初始化失败，请确定IC卡读卡器已连接到电脑的USB口上。" }, Run(() => Click(List, "btnBindCardByClass"), f => {
                startEnabled = Get<Button>(f, "btnStart").Enabled;
                f.Close();
            }));
            Assert.False(startEnabled);
            SysGlobal.gDeviceType = DeviceType.HID;
            // Built directly with a class id the server lacks, because no tree node leads to one.
            frmBindCardByClass unknownClass = new frmBindCardByClass("?", 999);
            bool shown = false;
            unknownClass.Shown += delegate { shown = true; };
            Assert.Equal(new[] { "班级不存在：999" }, Run(() => { unknownClass.Show(List); Pump(() => shown); }));
            Type(unknownClass, "E0000001"); // the roster failed: no student is selected, nothing is bound
        }
    }
}
