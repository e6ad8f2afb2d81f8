/*
 * Helpers for the school server: build a command URL from the ServerUrl setting, fetch it as UTF-8
 * text, and turn the JSON into result objects or DataTable rows. Also holds the MD5 name encoding
 * for static files. GetWebMethod folds request and parse failures into a Code -1 result, so
 * callers only branch on Code.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using Newtonsoft.Json;
using ICCardMatch.Models;

namespace Wish.Utility {
    /// <summary>
    /// 访问学校服务器
    /// </summary>
    public static class HttpClientUtils {
        /// <summary>
        /// 服务器命令的地址：设置 ServerUrl 加上命令
        /// </summary>
        /// <param name="cmd">命令及其参数</param>
        /// <param name="encrypt">所有调用处都为 false，本程序不使用</param>
        public static string BuildRemoteUrl(string cmd, bool encrypt) {
            return ConfigurationManager.AppSettings["ServerUrl"].TrimEnd('/') + "/" + cmd.TrimStart('/');
        }

        /// <summary>
        /// GET 请求，将返回的 JSON 转为 T；请求失败时返回 Code 为 -1、Msg 为原因的 T
        /// </summary>
        public static T GetWebMethod<T>(string url) where T : RemoteResult, new() {
            try {
                // JSON errors are caught by the same handler, so a malformed body also comes back
                // as Code -1.
                return JsonConvert.DeserializeObject<T>(DownloadString(url));
            } catch(Exception ex) {
                return new T { Code = -1, Msg = "访问服务器失败：" + ex.Message };
            }
        }

        internal static string DownloadString(string url) {
            using(WebClient client = new WebClient()) {
                client.Encoding = Encoding.UTF8;
                return client.DownloadString(url);
            }
        }

        /// <summary>
        /// 以服务器返回的记录替换表中的记录，按列名取值
        /// </summary>
        public static void JsonResult2DataTable(List<Dictionary<string, object>> rows, DataTable table) {
            table.Clear();
            foreach(Dictionary<string, object> item in rows) {
                DataRow row = table.NewRow();
                foreach(DataColumn col in table.Columns) {
                    object value;
                    // A key missing from the row, or a null value, leaves the column at DBNull.
                    // Convert.ChangeType turns JSON numbers, which Json.NET parses as long or
                    // double, into the column type and throws if it cannot.
                    if(item.TryGetValue(col.ColumnName, out value) && value != null) {
                        row[col] = Convert.ChangeType(value, col.DataType);
                    }
                }
                table.Rows.Add(row);
            }
        }

        /// <summary>
        /// 服务器静态文件的文件名编码：UTF-8 字节的 MD5，小写 16 进制
        /// </summary>
        public static string CustomEncrypt(string value) {
            using(MD5 md5 = MD5.Create()) {
                StringBuilder sb = new StringBuilder();
                foreach(byte b in md5.ComputeHash(Encoding.UTF8.GetBytes(value))) {
                    sb.Append(b.ToString("x2"));
                }
                return sb.ToString();
            }
        }
    }
}
