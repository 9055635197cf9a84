/*
 * Downloads a URL to a local file and resumes when the file already exists. Count and FileLength
 * are public fields updated during the copy, so another thread can poll progress; err keeps the
 * last exception text. The method returns true once the whole body is written. On any exception it
 * returns false and deletes the file, so the next call starts from zero instead of resuming.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Net;
using System.Collections.Specialized;
using CommonLib.Files;

namespace BeldaNix.ExtensionMgr.Utils
{
    /// <summary>
    /// 下载文件帮助类
    /// </summary>
    internal class WebDownloadFile
    {
        /// <summary>
        /// 下载文件
        /// </summary>
        /// <param name="strUrl">下载链接</param>
        /// <param name="strSavePath">保存路径</param>
        public bool DownloadFile(string strUrl, string strSavePath, string cookie = "")
        {
            int bufferSize = 0;
            long existFileLength = 0;

            // HttpWebRequest对象
            HttpWebRequest httpRequest;
            // HttpWebResponse对象
            HttpWebResponse httpResponse;

            //保存文件到本地的文件流
            FileStream fs = null;
            //把下载的文件当数据流来读
            Stream stream = null;

            try
            {
                //根据请求创建请求对象
                httpRequest = (HttpWebRequest)WebRequest.Create(strUrl);
                //获得本地文件的大小
                if (File.Exists(strSavePath))
                {
                    // Append positions the stream at the end. With 4000 bytes already saved,
                    // AddRange(4000) asks the server for bytes from offset 4000 onward.
                    fs = new FileStream(strSavePath, FileMode.Append);
                    existFileLength = fs.Length;
                    httpRequest.AddRange(existFileLength);
                }
                else
                {
                    fs = new FileStream(strSavePath, FileMode.Create);
                    existFileLength = 0;
                }

                //为请求添加cookie
                try
                {
                    // The collection gets one Cookie entry only when a cookie is given. Each entry
                    // becomes a request header; an error while adding headers is ignored and the
                    // request goes out without them.
                    NameValueCollection chkcookies = new NameValueCollection();
                    chkcookies.Clear();
                    if (!string.IsNullOrEmpty(cookie))
                    {
                        chkcookies.Add("Cookie", cookie);
                    }
                    int j = chkcookies.Count;
                    string skey, val;
                    for (int i = 0; i < j; ++i)
                    {
                        skey = chkcookies.Keys[i];
                        val = chkcookies[i];
                        httpRequest.Headers.Add(skey, val);
                    }
                }
                catch
                {
                }

                //获取远程文件的响应对象   
                httpResponse = (HttpWebResponse)httpRequest.GetResponse();
                // A server that ignores the range sends the whole file, which then replaces the saved bytes.
                if (existFileLength > 0 && httpResponse.StatusCode != HttpStatusCode.PartialContent)
                {
                    // The append handle is closed before reopening. Create truncates the file, so
                    // the full body is written from offset 0.
                    fs.Close();
                    fs = new FileStream(strSavePath, FileMode.Create);
                    existFileLength = 0;
                }
                //设置下载文件的总大小
                FileLength = httpResponse.ContentLength + fs.Length;
                //计数器复位
                Count = 0;
                //用于获取响应的流
                stream = httpResponse.GetResponseStream();
                //设置缓冲数据的大小为1k
                byte[] by = new byte[1024];
                // Count was just reset, so this always runs and progress starts from the resumed
                // bytes. For example, 4000 saved bytes and a ContentLength of 6000 give a
                // FileLength of 10000 with Count starting at 4000. When the server sends no
                // length, ContentLength is -1, so FileLength is one below the saved size.
                if (Count <= 0)
                {
                    //记录已读的数据
                    Count += existFileLength;
                }
                //从输入流中读数据的大小
                while ((bufferSize = stream.Read(by, 0, 1024)) > 0)
                {
                    // Each 1 KB chunk is written before Count grows, so a polling thread never
                    // sees more counted bytes than were written.
                    fs.Write(by, 0, bufferSize);
                    Count += bufferSize;
                }

                if (!File.Exists(strSavePath))
                {
                    return false;
                }

                return true;
            }
            catch (Exception ex)
            {
                // Records the message and stack trace, closes the file, and deletes the partial
                // file so it is not resumed later.
                err = ex.Message + ex.StackTrace;
                fs?.Close();
                FileHelper.DeleteFile(strSavePath);
            }
            finally
            {
                // Runs on every path, including the returns above, so both the file and the
                // response stream are released.
                if (fs != null)
                {
                    fs.Close();
                }
                //关闭流
                if (stream != null)
                {
                    stream.Close();
                }
            }

            // Reached only through the catch block.
            return false;

        }

        /// <summary>
        /// 已读的字节数
        /// </summary>
        public long Count = 0;

        /// <summary>
        /// 总字节数
        /// </summary>
        public long FileLength = 0;

        /// <summary>
        /// 错误
        /// </summary>
        public string err = "";

    }

}
