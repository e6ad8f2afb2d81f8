/*
 * Runs a GET against the server on a thread-pool thread and reports through OnAsynchHttpResponse:
 * the body text on success, or a failure message built from any exception.
 */
using System;
using System.Threading;

namespace Wish.Utility {
    /// <summary>
    /// 异步请求的结果：success 为 false 时 content 为失败原因
    /// </summary>
    public delegate void AsynchHttpResponseHandler(bool success, string content);

    /// <summary>
    /// 在后台线程对服务器发起 GET 请求，不阻塞界面线程
    /// </summary>
    public class AsynchHttpClient {
        private readonly string mUrl;

        public event AsynchHttpResponseHandler OnAsynchHttpResponse;

        /// <param name="path">服务器地址之后的路径</param>
        public AsynchHttpClient(string path) {
            mUrl = HttpClientUtils.BuildRemoteUrl(path, false);
        }

        public void Execute() {
            ThreadPool.QueueUserWorkItem(delegate {
                bool success = false;
                string content;
                try {
                    content = HttpClientUtils.DownloadString(mUrl);
                    success = true;
                } catch(Exception ex) {
                    content = "访问服务器失败：" + ex.Message;
                }
                // The handler runs on the pool thread, so form code must marshal back to the UI
                // thread; the local copy keeps a detach between the check and the call from
                // causing a null call.
                AsynchHttpResponseHandler handler = OnAsynchHttpResponse;
                if(handler != null) {
                    handler(success, content);
                }
            });
        }
    }
}
