// Small working replacement of the school's server, which cannot be had here. It answers the
// commands that ICCardMatch sends (Login, the static class tree, BindCardPageData, ClassBindList,
// BindCard, UnbindCard), computing each answer from the data file school.json and from the changes
// made while it runs, which it keeps in memory. It listens at the program's ServerUrl setting.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Web;
using Newtonsoft.Json;

namespace Stubs {
    public class SchoolClass {
        public long ID;
        public byte Grade;
        public string Academy;
        public string Name;
    }

    public class Student {
        public long StudentID;
        public string StudentCode;
        public string RealName;
        public string Sex;
        public long ClassID;
        public string CardID;
        public string BindTime;
    }

    public class SchoolData {
        public string SchoolCode;
        public string SchoolName;
        public Dictionary<string, string> Users;
        public Dictionary<byte, string> Grades;
        public Dictionary<string, string> Academies;
        public List<SchoolClass> Classes;
        public List<Student> Students;
    }

    public class SchoolServer : IDisposable {
        private const int PageSize = 5;
        private readonly SchoolData mData;
        private readonly HttpListener mListener = new HttpListener();
        private string mBasePath;

        public SchoolServer(string dataFile) {
            mData = JsonConvert.DeserializeObject<SchoolData>(File.ReadAllText(dataFile));
        }

        /// <summary>Listens at prefix (such as http://localhost:8090/) on a background thread.</summary>
        public void Start(string prefix) {
            mBasePath = new Uri(prefix).AbsolutePath;
            mListener.Prefixes.Add(prefix);
            mListener.Start();
            Thread thread = new Thread(Serve);
            thread.IsBackground = true;
            thread.Start();
        }

        public void Dispose() {
            mListener.Close();
        }

        // One request at a time, so the data needs no lock.
        private void Serve() {
            while(true) {
                HttpListenerContext context;
                try {
                    context = mListener.GetContext();
                } catch(Exception) {
                    return;
                }
                object answer;
                try {
                    Uri url = context.Request.Url;
                    answer = Answer(url.AbsolutePath.Substring(mBasePath.Length), HttpUtility.ParseQueryString(url.Query, Encoding.UTF8));
                } catch(Exception ex) {
                    answer = Result(3, ex.Message);
                }
                if(answer == null) {
                    context.Response.StatusCode = 404;
                    answer = Result(404, "Not Found");
                }
                byte[] body = Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(answer));
                context.Response.ContentType = "application/json; charset=utf-8";
                context.Response.ContentLength64 = body.Length;
                context.Response.OutputStream.Write(body, 0, body.Length);
                context.Response.Close();
            }
        }

        private static object Result(int code, string msg) {
            return new { Code = code, Msg = msg };
        }

        /// <summary>The answer to one command, or null for an unknown path.</summary>
        private object Answer(string cmd, NameValueCollection q) {
            if(cmd.StartsWith("static/")) {
                return cmd == "static/" + mData.SchoolCode + "/" + Md5Hex("studentclass") + ".htm" ? ClassTree() : null;
            }
            if(cmd == "Login") {
                string pwd;
                if(q["user"] == null || !mData.Users.TryGetValue(q["user"], out pwd) || pwd != q["pwd"]) {
                    return Result(1, "用户名或密码错误。");
                }
                return new { Code = 0, Msg = "", SchoolCode = mData.SchoolCode };
            }
            if(q["school"] != mData.SchoolCode) {
                return Result(2, "学校代码无效：" + q["school"]);
            }
            switch(cmd) {
                case "BindCardPageData":
                    return PageData(q);
                case "ClassBindList":
                    long classId = long.Parse(q["classid"]);
                    if(!mData.Classes.Any(c => c.ID == classId)) {
                        return Result(2, "班级不存在：" + classId);
                    }
                    return new {
                        Code = 0,
                        Msg = "",
                        Rows = mData.Students.Where(s => s.ClassID == classId).OrderBy(s => s.StudentCode)
                            .Select(s => new { s.StudentID, s.StudentCode, s.RealName, s.CardID })
                    };
                case "BindCard": {
                        Student student = FindStudent(q);
                        string cardId = q["cardid"];
                        if(student == null) {
                            return Result(1, "学生不存在。");
                        }
                        Student owner = mData.Students.FirstOrDefault(s => s.CardID == cardId && s != student);
                        if(owner != null) {
                            return Result(2, string.Format("卡号 {0} 已绑定给学生 {1}（{2}）。", cardId, owner.RealName, owner.StudentCode));
                        }
                        student.CardID = cardId;
                        student.BindTime = DateTime.Now.ToString("yyyy-MM-dd HH:mm");
                        return new { Code = 0, Msg = "", student.BindTime };
                    }
                case "UnbindCard": {
                        Student student = FindStudent(q);
                        if(student == null) {
                            return Result(1, "学生不存在。");
                        }
                        student.CardID = null;
                        student.BindTime = null;
                        return Result(0, "");
                    }
            }
            return null;
        }

        private Student FindStudent(NameValueCollection q) {
            long studentId = long.Parse(q["studentid"]);
            return mData.Students.FirstOrDefault(s => s.StudentID == studentId);
        }

        private SchoolClass ClassOf(Student student) {
            return mData.Classes.First(c => c.ID == student.ClassID);
        }

        private object PageData(NameValueCollection q) {
            IEnumerable<Student> rows = mData.Students;
            string cardId = q["cardid"];
            if(!string.IsNullOrEmpty(cardId)) {
                // A card alone finds the student bound to it, whatever the other filters say.
                rows = rows.Where(s => s.CardID == cardId);
            } else {
                byte grade = byte.Parse(q["grade"] ?? "0");
                string academy = q["academy"] ?? "";
                string classCode = q["classcode"] ?? "";
                int bindOnly = int.Parse(q["bindonly"] ?? "0");
                string key = q["key"] ?? "";
                rows = rows.Where(s => {
                    SchoolClass c = ClassOf(s);
                    return (grade == 0 || c.Grade == grade)
                        && (academy == "" || c.Academy == academy)
                        && (classCode == "" || c.ID.ToString() == classCode)
                        && (bindOnly == 0 || (bindOnly == 1) == (s.CardID != null))
                        && (key == "" || s.StudentCode == key || s.RealName.Contains(key));
                });
            }
            List<Student> list = rows.OrderBy(s => s.StudentCode).ToList();
            if(list.Count == 0) {
                return Result(1, "没有符合条件的学生。");
            }
            int pageCount = (list.Count + PageSize - 1) / PageSize;
            int page = Math.Max(1, Math.Min(pageCount, int.Parse(q["page"] ?? "1")));
            return new {
                Code = 0,
                Msg = "",
                Rows = list.Skip((page - 1) * PageSize).Take(PageSize).Select(s => {
                    SchoolClass c = ClassOf(s);
                    return new {
                        s.StudentID,
                        s.StudentCode,
                        s.RealName,
                        s.Sex,
                        Academy = mData.Academies[c.Academy],
                        ClassName = c.Name,
                        s.CardID,
                        s.BindTime
                    };
                }),
                PageCount = pageCount,
                RecordCount = list.Count,
                PageIndex = page
            };
        }

        // The tree: school, its grades, each grade's academies, each academy's classes of that grade.
        private object ClassTree() {
            return new[] {
                new {
                    id = mData.SchoolCode,
                    text = mData.SchoolName,
                    children = mData.Grades.Select(g => new {
                        id = "g" + g.Key,
                        text = g.Value,
                        children = mData.Academies.Where(a => mData.Classes.Any(c => c.Grade == g.Key && c.Academy == a.Key)).Select(a => new {
                            id = "a" + a.Key,
                            text = a.Value,
                            children = mData.Classes.Where(c => c.Grade == g.Key && c.Academy == a.Key)
                                .Select(c => new { id = c.ID.ToString(), text = c.Name, children = new object[0] })
                        })
                    })
                }
            };
        }

        // The file name of the static class tree: the same encoding as the program's CustomEncrypt.
        private static string Md5Hex(string value) {
            using(MD5 md5 = MD5.Create()) {
                return string.Concat(md5.ComputeHash(Encoding.UTF8.GetBytes(value)).Select(b => b.ToString("x2")));
            }
        }

        public static void Main(string[] args) {
            string dataFile = args.Length > 0 ? args[0] : Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "school.json");
            string prefix = ConfigurationManager.AppSettings["ServerUrl"];
            new SchoolServer(dataFile).Start(prefix);
            Console.WriteLine("School server stand-in listening at " + prefix);
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
