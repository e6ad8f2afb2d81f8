/*
 * Shapes of the school server's JSON answers. Each result type here derives from RemoteResult, so
 * HttpClientUtils.GetWebMethod can return any of them with only Code and Msg filled when a request
 * fails.
 */
using System.Collections.Generic;

namespace ICCardMatch.Models {
    /// <summary>
    /// 服务器返回结果：Code 0 成功，1 无数据，其他为错误，Msg 为说明
    /// </summary>
    public class RemoteResult {
        public int Code { get; set; }
        public string Msg { get; set; }
    }

    /// <summary>
    /// 登录结果与登录用户信息
    /// </summary>
    public class LoginInfo : RemoteResult {
        public string SchoolCode { get; set; }
    }

    /// <summary>
    /// 分页查询学生绑卡信息的结果
    /// </summary>
    public class ICCardPageResult : RemoteResult {
        /// <summary>
        /// Rows stay dictionaries keyed by column name so JsonResult2DataTable can copy them into
        /// any DataTable whose column names match.
        /// </summary>
        public List<Dictionary<string, object>> Rows { get; set; }
        public int PageCount { get; set; }
        public int RecordCount { get; set; }
        public int PageIndex { get; set; }
    }

    /// <summary>
    /// 班级学生名单
    /// </summary>
    public class BindClassResult : RemoteResult {
        public List<BindClassItem> Rows { get; set; }
    }

    public class BindClassItem {
        public long StudentID { get; set; }
        public string StudentCode { get; set; }
        public string RealName { get; set; }
        public string CardID { get; set; }
    }
}
