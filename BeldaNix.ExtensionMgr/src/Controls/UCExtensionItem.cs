/*
 * Renders one extension as a card with icon, name, description, author and an Enable checkbox
 * whose colours flip with its state. Toggling the checkbox first asks for confirmation in
 * CheckedChanging. When enabling an extension whose package file is missing, a local extension is
 * refused, while a non-local one is downloaded on a background thread that the UI thread polls
 * every 500 ms until isDownloadEnd is set. Only if that handler does not cancel does
 * CheckedChanged persist the new state and recolour the card. Local extensions also get a remove
 * button that hands the id to the owner's callback.
 */
using AntdUI;
using System;
using System.Drawing;
using System.Windows.Forms;

using BeldaNix.ExtensionMgr;
using BeldaNix.ExtensionMgr.Utils;

namespace BeldaNix.ExtensionMgr.Controls
{
    public partial class UCExtensionItem : UserControl
    {
        private string extension_id = null;
        private bool is_local_extension = false;
        /// <summary>
        /// Supplied only through the seven-argument constructor; it receives extension_id when
        /// removal is confirmed.
        /// </summary>
        private Action<string> ac_remove_extension = null;

        /// <summary>
        /// Defaults that the constructor overwrites with translated text; labAuthorText keeps a {0}
        /// slot for the author name.
        /// </summary>
        private string labAuthorText = "Author: {0}";
        private string cbEnableText = "Enable";
        private string removeExtensionText = "Are you sure you want to remove this extension?";
        private string enableExtensionText = "Are you sure you want to enable this extension for all browsers?";
        private string disableExtensionText = "Are you sure you want to remove this extension for all browsers?";
        private string cannotFoundExtensionFileText = "Cannot found the extension file ";
        private string downloadFailedText = "Download file failed!";

        /// <summary>
        /// The download fields below are shared between ThreadToDownloadFile on the worker thread
        /// and the polling loop in CbEnable_CheckedChanging on the UI thread.
        /// </summary>
        private WebDownloadFile webDownloader=new WebDownloadFile();
        private string downloadUrl = "";
        private string localSavePath = "";
        private bool isDownloadEnd = false;
        private bool isDownloadSuccess = false;
        private string downloadErr = "";

        public UCExtensionItem()
        {
            InitializeComponent();
            this.Dock = DockStyle.Fill;

            labAuthorText = LanguageHelper.Translate("Author: {0}");
            cbEnableText = LanguageHelper.Translate("Enable");
            removeExtensionText = LanguageHelper.Translate("Are you sure you want to remove this extension?");
            enableExtensionText = LanguageHelper.Translate("Are you sure you want to enable this extension for all browsers?");
            disableExtensionText = LanguageHelper.Translate("Are you sure you want to remove this extension for all browsers?");
            cannotFoundExtensionFileText = LanguageHelper.Translate("Cannot found the extension file");
            downloadFailedText = LanguageHelper.Translate("Download file failed!");
            this.Load += (s, e) =>
            {
                LanguageHelper.ChangeFont(this);
            };
        }
        public UCExtensionItem(string eid, bool isLocalExtension, string name, string description, string iconUrl, string author)
            : this()
        {
            extension_id = eid;
            is_local_extension = isLocalExtension;

            this.labName.Text = name;
            this.labDescription.Text = description;
            this.picIcon.Image = ExtensionHelper.GetExtensionIcon(eid, iconUrl);
            this.labAuthor.Text = string.Format(labAuthorText, author);

            // Local extensions hide the author line and expose the remove button; others keep the
            // designer state, where the remove button is hidden and disabled.
            if (isLocalExtension)
            {
                this.labAuthor.Visible = this.labAuthor.Enabled = false;
                this.panelBtnRemove.Visible = this.panelBtnRemove.Enabled = true;
            }

            this.cbEnable.Text = cbEnableText;
            // Loaded before the handlers below are attached, so setting the initial state neither
            // prompts the user nor writes the status back.
            this.cbEnable.Checked = ExtensionHelper.GetExtensionEnableStatus(eid, isLocalExtension);

            EnableChanged();

            this.cbEnable.CheckedChanging += CbEnable_CheckedChanging;
            this.cbEnable.CheckedChanged += CbEnable_CheckedChanged;
        }

        /// <summary>
        /// The chained constructor finishes first, so the callback is stored after the card is
        /// fully built.
        /// </summary>
        public UCExtensionItem(string eid, bool isLocalExtension, string name, string description, string iconUrl, string author, Action<string> acRemoveExtension)
            : this(eid, isLocalExtension, name, description, iconUrl, author)
        {
            ac_remove_extension = acRemoveExtension;
        }

        /// <summary>
        /// Runs only for changes that CheckedChanging let through; it writes the new state and then
        /// recolours the card.
        /// </summary>
        private void CbEnable_CheckedChanged(object sender, EventArgs e)
        {
            ExtensionHelper.SetExtensionEnableStatus(this.extension_id, this.is_local_extension, this.cbEnable.Checked);
            EnableChanged();
        }
        /// <summary>
        /// Checked cards get a light green background with dark text; unchecked ones get a dark
        /// background with white text.
        /// </summary>
        private void EnableChanged()
        {
            if (cbEnable.Checked)
            {
                panelEx2.Back = Color.FromArgb(235, 255, 235);
                labName.ForeColor = labDescription.ForeColor = labAuthor.ForeColor = cbEnable.ForeColor = Color.FromArgb(45, 45, 45);
                cbEnable.TextColor = Color.FromArgb(45, 45, 45);
            }
            else
            {
                panelEx2.Back = Color.FromArgb(45, 45, 45);
                labName.ForeColor = labDescription.ForeColor = labAuthor.ForeColor = cbEnable.ForeColor = Color.FromArgb(255, 255, 255);
                cbEnable.TextColor = Color.FromArgb(255, 255, 255);
            }
        }

        /// <summary>
        /// Setting e.Cancel keeps the checkbox at its old value. The prompt is chosen from the
        /// current value: unchecked means the user is about to enable.
        /// </summary>
        private void CbEnable_CheckedChanging(object sender, DevComponents.DotNetBar.Controls.CheckBoxXChangeEventArgs e)
        {
            if (UIControlHelper.ShowDialog(this.FindForm(), LanguageHelper.Tips,
                (!this.cbEnable.Checked ? enableExtensionText : disableExtensionText),
                AntdUI.TType.Warn, LanguageHelper.No, LanguageHelper.Yes) 
                == DialogResult.No)
            {
                e.Cancel = true;
                return;
            }

            string crxPath;
            // The file check applies only when enabling; crxPath receives the expected package
            // path, which is used in the error message or as the download target.
            if (!this.cbEnable.Checked && !ExtensionHelper.CheckExtensionExist(this.extension_id, this.is_local_extension, out crxPath))
            {
                if (is_local_extension)
                {
                    // A space separates the message from the path, since the key passed to
                    // Translate has no trailing space.
                    string msg = cannotFoundExtensionFileText+ " " + crxPath;
                    UIControlHelper.ShowMessage(this.FindForm(), LanguageHelper.Error, msg, AntdUI.TType.Error, LanguageHelper.OK);
                    e.Cancel = true;
                }
                else
                {
                    // The URL template from ExtensionDeleteHelper receives the extension id in its
                    // {0} slot.
                    downloadUrl = string.Format(ExtensionDeleteHelper.GetExtensionURL(), extension_id);
                    localSavePath = crxPath;
                    // Reset so the loop below waits for this download rather than ending on a
                    // previous run's flag.
                    isDownloadEnd = false;
                    this.processBarStatus.Visible = true;

                    new System.Threading.Thread(new System.Threading.ThreadStart(ThreadToDownloadFile)) { IsBackground = true }.Start();
                    // Blocks this handler until the worker finishes, since e.Cancel must be
                    // decided before returning. Application.DoEvents keeps the window repainting
                    // while the bar is refreshed every half second.
                    while (true)
                    {
                        try
                        {
                            UpdateDownloadProcess();
                        }
                        catch { }
                        System.Threading.Thread.Sleep(500);
                        Application.DoEvents();
                        if (isDownloadEnd) { break; }
                    }

                    processBarStatus.Visible = false;

                    // A failed download shows downloadErr and cancels the check change, leaving
                    // the extension disabled.
                    if (!isDownloadSuccess)
                    {
                        MessageBox.Show(this, downloadErr);
                        e.Cancel = true;
                    }
                }
            }
        }
        #region download
        /// <summary>
        /// Runs on the background thread. If the download fails, any partial file at localSavePath
        /// is deleted. The outer catch swallows every exception, so isDownloadEnd is still set and
        /// the UI loop always ends; the 500 ms pause delays that flag by about one polling
        /// interval.
        /// </summary>
        private void ThreadToDownloadFile()
        {
            try {
                if(webDownloader==null) webDownloader=new WebDownloadFile();
                if (webDownloader.DownloadFile(downloadUrl, localSavePath, ""))
                {
                    isDownloadSuccess = true;
                    downloadErr = "";
                }
                else
                {
                    if (System.IO.File.Exists(localSavePath))
                    {
                        try {
                            System.IO.File.Delete(localSavePath);
                        }
                        catch { }
                    }
                    downloadErr = downloadFailedText;
                    isDownloadSuccess = false; 
                }
            }
            catch { }
            System.Threading.Thread.Sleep(500);
            isDownloadEnd = true;
        }
        private void UpdateDownloadProcess()
        {
            try
            {
                // Converts bytes received to per mille to match the bar's Maximum of 1000: 300 of
                // 1200 bytes gives 250. A FileLength of zero yields an infinite or NaN quotient
                // that Convert.ToInt32 rejects, and the catch leaves the bar unchanged. The
                // polling loop calls this on the UI thread and takes the direct branch.
                int processBarValue = Convert.ToInt32(webDownloader.Count * 1000d / webDownloader.FileLength);
                if (this.InvokeRequired)
                {
                    this.Invoke((MethodInvoker)(() => 
                    {
                        this.processBarStatus.Value = processBarValue;
                    }));
                }
                else
                {
                    this.processBarStatus.Value = processBarValue;
                }
            }
            catch { }
        }
        #endregion

        /// <summary>
        /// The owner's callback runs only when the confirmation returns DialogResult.OK, and it is
        /// skipped if no callback was supplied.
        /// </summary>
        private void panelBtnRemove_Click(object sender, EventArgs e)
        {
            if (UIControlHelper.ShowDialog(this.FindForm(), LanguageHelper.Tips,removeExtensionText,
                AntdUI.TType.Warn, LanguageHelper.No, LanguageHelper.Yes) 
                == DialogResult.OK)
            {
                ac_remove_extension?.Invoke(this.extension_id);
            }
        }
    }
}
