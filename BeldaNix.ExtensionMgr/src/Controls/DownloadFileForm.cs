/*
 * Shows a small always-on-top progress window for one file download, with a translated title, a
 * progress bar, a text line giving percent and sizes, and an optional Cancel button. Callers
 * report progress through one of three UpdateDownloadProcess overloads and may retitle the window.
 * Each update marshals onto the UI thread with Invoke, so these methods can be called from a
 * worker thread. Cancel runs the caller-supplied deSetCancelOrClosedFlag callback before closing
 * the window, which is how a caller learns the download should stop.
 */
using BeldaNix.ExtensionMgr.Utils;
using System;
using System.Windows.Forms;

namespace BeldaNix.ExtensionMgr.Controls
{
    public partial class DownloadFileForm : BeldaNix.ExtensionMgr.UIBase.FormBase
    {
        /// <summary>
        /// Set by the owner and invoked from the Cancel click before the form closes; when it is
        /// null the call is simply skipped.
        /// </summary>
        public Action deSetCancelOrClosedFlag;

        /// <summary>
        /// filename only feeds the translated title; with canCancel false the Cancel button is both
        /// hidden and disabled, so the window cannot be dismissed through it.
        /// </summary>
        public DownloadFileForm(string filename,bool canCancel=true)
        {
            InitializeComponent();
            this.TopMost = true;
            string title = string.Format(LanguageHelper.Translate("Downloading {0} ..."), filename);
            string strBtnCancelText = LanguageHelper.Translate("Cancel");
            string sProgressText= LanguageHelper.Translate("Progress: ");
            this.Text = this.myWindowBar.Text = title;
            btnCancel.Text = strBtnCancelText;
            label1.Text = sProgressText;
            if(!canCancel) 
            {
                this.btnCancel.Visible = false;
                this.btnCancel.Enabled = false;
            }

            // Fonts are swapped on Load, after InitializeComponent has created all the child
            // controls.
            this.Load += (s, e) =>
            {
                LanguageHelper.ChangeFont(this);
            };
        }
  
        private void btnCancel_Click(object sender, EventArgs e)
        {
            deSetCancelOrClosedFlag?.Invoke();
            this.Close(); 
        }
        /// <summary>
        /// Scales progress to an integer per mille: 512 of 2048 bytes gives 512 * 1000 / 2048 =
        /// 250. The label is refreshed only when that value exceeds the bar's current value,
        /// showing KB with two decimals, e.g. "25.00% (0.50KB / 2.00KB)". The bar itself is set on
        /// every call.
        /// </summary>
        public void UpdateDownloadProcess(int aCurSelfProgress, int aMaxSelfProgress)
        {
            int processBarValue = aCurSelfProgress * 1000 / aMaxSelfProgress;
            try
            {
                if (processBarValue > progressBarDownloader.Value)
                {
                    float rate = aCurSelfProgress * 100F / aMaxSelfProgress;
                    // Invoke runs the delegate synchronously on the UI thread, so the calling
                    // worker waits until the label is updated.
                    this.labelXCompleteSize.Invoke((MethodInvoker)(() =>
                    {
                        this.labelXCompleteSize.Text = string.Format("{2}% ({0}KB / {1}KB)", (aCurSelfProgress / 1024F).ToString("0.00"), (aMaxSelfProgress / 1024F).ToString("0.00"), rate.ToString("0.00"));
                    }));
                }

                progressBarDownloader.Invoke((MethodInvoker)(() =>
                {
                    this.progressBarDownloader.Value = processBarValue;
                }));
            }
            catch { }
        }
        /// <summary>
        /// Same as the int overload but accepts sizes beyond the int range; the per-mille result is
        /// narrowed with Convert.ToInt32, which throws on overflow rather than wrapping.
        /// </summary>
        public void UpdateDownloadProcess(long aCurSelfProgress, long aMaxSelfProgress)
        {
            int processBarValue = Convert.ToInt32(aCurSelfProgress * 1000 / aMaxSelfProgress);
            try
            {
                if (processBarValue > progressBarDownloader.Value)
                {
                    float rate = aCurSelfProgress * 100F / aMaxSelfProgress;
                    this.labelXCompleteSize.Invoke((MethodInvoker)(() =>
                    {
                        this.labelXCompleteSize.Text = string.Format("{2}% ({0}KB / {1}KB)", (aCurSelfProgress / 1024F).ToString("0.00"), (aMaxSelfProgress / 1024F).ToString("0.00"), rate.ToString("0.00"));
                    }));
                }

                progressBarDownloader.Invoke((MethodInvoker)(() =>
                {
                    this.progressBarDownloader.Value = processBarValue;
                }));
            }
            catch { }
        }
        /// <summary>
        /// process is a percentage and is divided by 100 because the bar takes a fraction, so 42.5
        /// becomes 0.425. The status text replaces the size display only when it is non-empty;
        /// otherwise the previous label stays.
        /// </summary>
        public void UpdateDownloadProcess(double process, string status,int processBarValue)
        {
            try
            {
           
                progressBarDownloader.Invoke((MethodInvoker)(() =>
                {
                    this.progressBarDownloader.Value = (float)(process/100);
                }));
                if(!string.IsNullOrEmpty(status)) 
                {
                    this.labelXCompleteSize.Invoke((MethodInvoker)(() =>
                    {
                        this.labelXCompleteSize.Text = string.Format("{0}% ({1})", process, status);
                    }));
                }
            }
            catch { }
        }
        /// <summary>
        /// Changes only the form caption, not the window bar text set in the constructor. Null or
        /// empty titles are ignored, and any failure of the cross-thread call is swallowed.
        /// </summary>
        public void UpdateDownloadTitle(string title)
        {
            if(!string.IsNullOrEmpty(title)) 
            {
                try
                {
                    this.Invoke((MethodInvoker)(() =>
                    {
                        this.Text = title;
                    }));
                }
                catch { }
            }
        }
    }
}
