/*
 * Runs a download of one URL to a local path and blocks the caller until it ends, optionally
 * showing a progress dialog. StartDownload may start a background thread that shows a modal
 * DownloadFileForm. It then starts one thread that performs the transfer through WebDownloadFile
 * and another that polls progress every 200 ms and pushes it to the dialog. Meanwhile the calling
 * thread waits on the isDownloadEnd flag. The threads share state only through plain fields:
 * isDownloadEnd, cancelOrClosedFlag, downloadform, and the downloader's Count and FileLength. When
 * the wait ends, the helper stops the threads, closes the dialog and deletes the file if the user
 * cancelled. The caller then reads IsDownloadSuccess and DownloadErr.
 */
using BeldaNix.ExtensionMgr.UIBase;
using System;
using System.Threading;
using System.Windows.Forms;
using System.IO;
using CommonLib.Files;
using BeldaNix.ExtensionMgr.Controls;

namespace BeldaNix.ExtensionMgr.Utils
{
    /// <summary>
    /// 文件下载帮助类
    /// </summary>
    internal class DownloadFileHelper
    {
        /// <summary>
        /// Write-only. It must be set before StartDownload; false skips the dialog and its extra
        /// 700 ms startup wait.
        /// </summary>
        public bool ShowDownloadForm { set { showDownloadForm = value; } }

        /// <summary>
        /// 构造
        /// </summary>
        /// <param name="url"></param>
        /// <param name="path"></param>
        public DownloadFileHelper(string url, string path)
        {
            // The constructor only stores the URL and path; nothing starts until StartDownload.
            this.downloadUrl = url;
            this.localSavePath = path;
        }

        /// <summary>
        /// 是否下载成功
        /// </summary>
        public bool IsDownloadSuccess { get { return isDownloadSuccess; } }

        /// <summary>
        /// 下载失败消息
        /// </summary>
        public string DownloadErr { get { return downloadErr; } }

        string downloadUrl = "";
        string localSavePath = "";
        bool showDownloadForm = true; //default is true,  show download form
        bool isDownloadSuccess = false;
        string downloadErr = "";
        /// <summary>
        /// One downloader per helper. The download thread updates its Count and FileLength while
        /// the progress thread reads them.
        /// </summary>
        WebDownloadFile webDownloader = new WebDownloadFile();
        /// <summary>
        /// Assigned on the dialog thread inside OpenDownloadForm. It stays null when the dialog is
        /// off, and the progress and closing steps check for that.
        /// </summary>
        DownloadFileForm downloadform = null;

        /// <summary>
        /// Set either by the download thread when the transfer returns, or by the progress thread
        /// when the user cancels. The loop in StartDownload polls it.
        /// </summary>
        bool isDownloadEnd = false;

        //0-nothing occur, 1- user close the form, or user click the cancel download button, 2-file download OK
        int cancelOrClosedFlag = 0;


        /// <summary>
        /// 开始下载
        /// </summary>
        public void StartDownload(string filename)
        {
            if (showDownloadForm)
            {
                // The file name reaches OpenDownloadForm as an object through the thread's start
                // parameter.
                Thread shwofmthread=new Thread(OpenDownloadForm) { IsBackground = true };
                shwofmthread.Start(filename);
                // Gives the dialog thread time to assign downloadform before the progress thread
                // first reads it. With the dialog on, the transfer starts about 1.2 s after the
                // call; without it, about 0.5 s.
                Thread.Sleep(700);
            }

            //必须给以下两个线程留出启动时间，否则，可能导致执行后续判定语句（如本类2款Download方法中最后的try代码段）时，由于这两个线程可能未启动而出错
            //这个类并非面向通用，是特定应用的，所以加入该等待
            Thread.Sleep(500);
  
            //线程工作也开启
            Thread th_dealWithDownload = new Thread(new ThreadStart(ThreadToDownloadFile)) { IsBackground = true };
            th_dealWithDownload.Start();

            //UI处理之响应开启
            Thread th_dealWithProcess = new Thread(new ThreadStart(ThreadToDealWithProcess)) { IsBackground = true };
            th_dealWithProcess.Start();

            // Polls every 200 ms, so the method returns at most about 200 ms after the end flag is
            // set. The caller is blocked for the whole download.
            while (true)
            {
                Thread.Sleep(200);
                if (isDownloadEnd)
                {
                    try
                    {
                        // The progress thread is stopped first, so it no longer marshals updates
                        // to a dialog that is about to close. Any exception from the abort is
                        // swallowed.
                        th_dealWithProcess.Abort();
                    }
                    catch
                    {
                    }

                    try
                    {
                        // Abort is repeated until the download thread has exited. After a normal
                        // finish that thread is already ending; after a cancel it may still be
                        // reading the response and is interrupted mid-transfer.
                        while (th_dealWithDownload.IsAlive)
                        {
                            try
                            {
                                th_dealWithDownload.Abort();
                            }
                            catch
                            {
                            }
                        }
                    }
                    catch
                    {
                    }
                    

                    if (showDownloadForm && downloadform!=null)
                    {
                        // Up to 50 attempts to close the dialog, through Invoke when it belongs to
                        // another thread. Each failure overwrites downloaderrors.txt in the
                        // startup folder with the message and retries at once; the first success
                        // leaves the loop.
                        int tryCloseFormCount = 50;
                        while (tryCloseFormCount > 0)
                        {
                            tryCloseFormCount--;
                            try
                            {
                                if (downloadform.InvokeRequired)
                                {
                                    downloadform.Invoke(new MethodInvoker(() =>
                                    {
                                        downloadform.Close();
                                    }));
                                }
                                else
                                {
                                    downloadform.Close();
                                }
                            }
                            catch (Exception ex)
                            {
                                try
                                {
                                    File.WriteAllText(Application.StartupPath + "\\downloaderrors.txt", ex.Message);
                                }
                                catch (Exception) { }
                                continue;
                            }
                            break;
                        }
                    }                   

                    // Only a user cancel deletes the file here. A failed transfer has already
                    // deleted it in ThreadToDownloadFile.
                    if (cancelOrClosedFlag == 1)   //user click the cancel button on the download form, or user close the download form
                    {
                        FileHelper.DeleteFile(localSavePath);
                    }

                    return;
                }
            }
        }


        /// <summary>
        /// Forwards to StartDownload unchanged.
        /// </summary>
        public void StartDownloadWithParam(string filename)
        {
            StartDownload(filename);
        }



        /// <summary>
        /// 是否下载完成（是否结束下载文件的线程）
        /// </summary>
        public bool IsDownloadEnd { get { return isDownloadEnd; } }

        /// <summary>
        /// 处理下载文件线程
        /// </summary>
        void ThreadToDownloadFile()
        {
            try
            {
                if (webDownloader == null) webDownloader = new WebDownloadFile();
                // Passes an empty cookie, so no Cookie header is added to the request.
                if (webDownloader.DownloadFile(downloadUrl, localSavePath, ""))
                {
                    isDownloadSuccess = true;
                }
                else
                {
                    // A false result removes whatever was written and stores a translated error
                    // text. An exception goes to the empty catch instead, which leaves the success
                    // flag false and the error text empty.
                    FileHelper.DeleteFile(localSavePath);
                    downloadErr = LanguageHelper.Translate("Download file failed!");
                }
            }
            catch
            {
            }
            // Set after the try/catch, so the end is signalled on success, failure and exception
            // alike; an abort skips it.
            isDownloadEnd = true;

        }


        /// <summary>
        /// 处理下载过程界面显示值的线程
        /// </summary>
        void ThreadToDealWithProcess()
        {
            double precess = 0.00;
            string status = "";
            int processbarvalue = 0;

            // Stops once the end flag is set by either thread. Each pass reads the current
            // counters and, when a dialog exists, updates it on its own thread.
            while (!isDownloadEnd)
            {
                Thread.Sleep(200);
                try
                {
                    GetDownloadStateDetails(ref precess, ref status, ref processbarvalue);
                    if (downloadform != null)
                    {
                        if (downloadform.InvokeRequired)
                        {
                            downloadform.Invoke(new MethodInvoker(()=>
                            {
                                downloadform.UpdateDownloadProcess(precess, status, processbarvalue);
                            }));
                        }
                        else
                        {
                            downloadform.UpdateDownloadProcess(precess, status, processbarvalue);
                        }                        
                    }
                }
                catch
                {
                }


                // A user cancel sets the end flag here. StartDownload then aborts the
                // still-running download thread.
                if (cancelOrClosedFlag == 1)
                {
                    isDownloadEnd = true;
                    return;
                }
            }
        }


        /// <summary>
        /// 打开下载窗口
        /// </summary>
        /// <param name="filename"></param>
        void OpenDownloadForm(object filename)
        {
            // A new dialog is created only if none exists or the previous one was disposed. Its
            // callback records the cancel and a translated message.
            if (downloadform == null || downloadform.IsDisposed)
            {
                downloadform = new DownloadFileForm(filename.ToString(), true);
                downloadform.deSetCancelOrClosedFlag = new  Action(()=>
                {
                    cancelOrClosedFlag = 1;
                    downloadErr = LanguageHelper.Translate("You stopped downloading.");
                });
                // ShowDialog runs a message loop on this background thread until the dialog
                // closes. That makes this thread the dialog's owner, which is why the other
                // threads reach it through Invoke.
                downloadform.ShowDialog();
            }
        }


        /// <summary>
        /// 获取下载详细状态（进度等信息）
        /// </summary>
        /// <param name="process"></param>
        /// <param name="status"></param>
        /// <param name="processBarValue"></param>
        public void GetDownloadStateDetails(ref double process, ref string status, ref int processBarValue)
        {
            try
            {
                double step = 1024.00;

                // Progress bar value in thousandths: 512 of 1024 bytes gives 500. A FileLength of
                // 0 makes the division infinite or NaN, so Convert.ToInt32 throws and the empty
                // catch leaves all three outputs unchanged.
                processBarValue = Convert.ToInt32(((webDownloader.Count * 1000.00) / webDownloader.FileLength));

                // A finished transfer shows the total on both sides. For example, 3145728 bytes
                // divided by 1024 is 3072, which is above 1024; divided by 1024 again it is 3, so
                // the status reads "3.00MB / 3.00MB".
                if (webDownloader.Count >= webDownloader.FileLength)
                {
                    process = 100.00;
                    // Each unit is chosen only when the value is strictly above 1024, so exactly
                    // 1024 bytes shows as "1024.00B".
                    if (webDownloader.FileLength > step)
                    {
                        if (webDownloader.FileLength / step > step)
                        {
                            if (webDownloader.FileLength / step / step > step)
                            {
                                status = string.Format("{0}G / {0}G", (webDownloader.FileLength / step / step / step).ToString("F2"));
                            }
                            else
                            {
                                status = string.Format("{0}MB / {0}MB", (webDownloader.FileLength / step / step).ToString("F2"));
                            }
                        }
                        else
                        {
                            status = string.Format("{0}KB / {0}KB", (webDownloader.FileLength / step).ToString("F2"));
                        }
                    }
                    else
                    {
                        status = string.Format("{0}B / {0}B", webDownloader.FileLength.ToString("F2"));
                    }
                }
                else
                {
                    // Percent rounded to two decimals: 1536 of 4096 bytes gives 37.5.
                    process = Math.Round(Convert.ToDouble((webDownloader.Count * 100.00) / webDownloader.FileLength), 2);
                    // The downloaded amount is formatted first with its own unit, then the total
                    // is appended with the same rule, for example "1.50KB / 4.00KB".
                    if (webDownloader.Count > step)
                    {
                        if (webDownloader.Count / step > step)
                        {
                            if (webDownloader.Count / step / step > step)
                            {
                                status = (webDownloader.Count / step / step / step).ToString("F2") + "G" + " / ";
                            }
                            else
                            {
                                status = (webDownloader.Count / step / step).ToString("F2") + "MB" + " / ";
                            }
                        }
                        else
                        {
                            status = (webDownloader.Count / step).ToString("F2") + "KB" + " / ";
                        }
                    }
                    else
                    {
                        status = webDownloader.Count.ToString("F2") + "B" + " / ";
                    }

                    if (webDownloader.FileLength > step)
                    {
                        if (webDownloader.FileLength / step > step)
                        {
                            if (webDownloader.FileLength / step / step > step)
                            {
                                status = status + ((webDownloader.FileLength / step / step / step).ToString("F2")) + "G";
                            }
                            else
                            {
                                status = status + ((webDownloader.FileLength / step / step).ToString("F2")) + "MB";
                            }
                        }
                        else
                        {
                            status = status + ((webDownloader.FileLength / step).ToString("F2")) + "KB";
                        }
                    }
                    else
                    {
                        status = status + (webDownloader.FileLength.ToString("F2")) + "B";
                    }
                }
            }
            catch { }
        }

        /// <summary>
        /// 获取下载详细状态（进度等信息）
        /// </summary>
        /// <param name="process"></param>
        /// <param name="status"></param>
        public void GetDownloadStateDetails(ref double process, ref string status)
        {
            // Overload for callers that need no bar value; the computed value is discarded.
            int drop = 0;
            GetDownloadStateDetails(ref process, ref status, ref drop);
        }



    }
}
