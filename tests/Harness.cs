using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using ICCardMatch;
using ICCardMatch.Models;
using Stubs;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ICCardMatch.Tests {
    /// <summary>
    /// Each test gets a fresh stand-in server at the program's ServerUrl, a logged-in user, the USB
    /// reader with no card on it, and closes every form it opened.
    /// </summary>
    public abstract class Harness : IDisposable {
        protected readonly string ReaderFile = Path.GetTempFileName();
        private readonly SchoolServer mServer;

        static Harness() {
            // Under Mono the first HttpUtility call replaces ConfigurationManager's system with
            // System.Web's, which finds no settings in a test AppDomain (it has no entry assembly).
            // The program, started as an exe, keeps its settings. Keep the client system here too.
            FieldInfo field = typeof(ConfigurationManager).GetField("configSystem", BindingFlags.NonPublic | BindingFlags.Static);
            object client = field.GetValue(null);
            System.Web.HttpUtility.ParseQueryString(System.Web.HttpUtility.UrlEncode("?"));
            field.SetValue(null, client);
        }

        protected Harness(bool startServer = true) {
            Environment.SetEnvironmentVariable("MWCARD_READER_FILE", ReaderFile);
            SysGlobal.gDeviceType = DeviceType.Normal;
            SysGlobal.CardIDLength = 8;
            SysGlobal.gLoginInfo = new LoginInfo { SchoolCode = "S001" };
            if(startServer) {
                mServer = new SchoolServer(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "school.json"));
                mServer.Start(ConfigurationManager.AppSettings["ServerUrl"]);
            }
        }

        public void Dispose() {
            foreach(Form form in Application.OpenForms.Cast<Form>().ToList()) {
                form.Dispose();
            }
            if(mServer != null) {
                mServer.Dispose();
            }
            File.Delete(ReaderFile);
        }

        /// <summary>Places a card (8 hex characters) on the reader stand-in; "" lifts it.</summary>
        protected void Place(string uid) {
            File.WriteAllText(ReaderFile, uid);
        }

        protected static T Get<T>(object obj, string field) {
            return (T)obj.GetType().GetField(field, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance).GetValue(obj);
        }

        /// <summary>Processes window messages until done() or 10 seconds; false on timeout.</summary>
        protected static bool Pump(Func<bool> done, int ms = 10000) {
            DateTime end = DateTime.Now.AddMilliseconds(ms);
            while(!done()) {
                if(DateTime.Now > end) {
                    return false;
                }
                Application.DoEvents();
                Thread.Sleep(10);
            }
            return true;
        }

        protected static void Wait(int ms) {
            Pump(() => false, ms);
        }

        /// <summary>
        /// Runs act. Each message box that opens meanwhile is recorded and answered with reply; each
        /// other modal dialog is handed once to onDialog, outside the timer's tick. Returns the
        /// messages; rethrows what onDialog threw.
        /// </summary>
        protected static List<string> Run(Action act, Action<Form> onDialog = null, DialogResult reply = DialogResult.OK) {
            List<string> messages = new List<string>();
            HashSet<Form> seen = new HashSet<Form>();
            Exception failure = null;
            using(System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer { Interval = 50 }) {
                timer.Tick += delegate {
                    foreach(Form form in Application.OpenForms.Cast<Form>().Where(f => f.Modal && f.Visible && seen.Add(f)).ToList()) {
                        if(form.GetType().Name == "MessageBoxForm") {
                            messages.Add(Get<string>(form, "msgbox_text"));
                            form.DialogResult = reply;
                        } else if(onDialog != null) {
                            Form dialog = form;
                            dialog.BeginInvoke((MethodInvoker)delegate {
                                try {
                                    onDialog(dialog);
                                } catch(Exception ex) {
                                    failure = failure ?? ex;
                                    dialog.Close();
                                }
                            });
                        }
                    }
                };
                timer.Start();
                act();
            }
            if(failure != null) {
                throw new Exception("in a dialog", failure);
            }
            return messages;
        }

        /// <summary>Types text and Enter into form, as a HID reader does.</summary>
        protected static void Type(Form form, string text) {
            MethodInfo onKeyPress = typeof(Form).GetMethod("OnKeyPress", BindingFlags.NonPublic | BindingFlags.Instance);
            foreach(char c in text + "\r") {
                onKeyPress.Invoke(form, new object[] { new KeyPressEventArgs(c) });
            }
        }

        protected static void Click(object form, string button) {
            object control = Get<object>(form, button);
            if(control is ToolStripButton) {
                ((ToolStripButton)control).PerformClick();
            } else {
                ((Button)control).PerformClick();
            }
        }
    }
}
