/*
 * A dialog that registers an extension from one of three sources: a local folder, a local crx/zip
 * file, or a Chrome extension URL. The radio buttons choose which source row is shown. Each
 * source's Browse or Identify handler reads the name, description and icon through ExtensionHelper
 * and fills the shared name, description and icon fields. Icon data travels in picIcon.Tag and the
 * per-source id in the Tag of the matching radio. btnAdd_Click reads both to build an
 * ExtensionEntity through the factory for the checked source, saves it with AddLocalExtension,
 * then reports 1 through AcAddExtensionResult and closes.
 */
using AntdUI;
using CommonLib;
using BeldaNix.ExtensionMgr.Models;
using BeldaNix.ExtensionMgr.UIBase;
using BeldaNix.ExtensionMgr.Utils;
using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Keys = System.Windows.Forms.Keys;
using Panel = AntdUI.Panel;

namespace BeldaNix.ExtensionMgr.Controls
{
    /// <summary>
    /// Derives from FormBase, which supplies the myWindowBar title strip and the FormTitle property
    /// used below.
    /// </summary>
    public class AddExtension : FormBase
    {
        /// <summary>
        /// Called with 1 after a successful add, just before the dialog closes. It is not called on
        /// cancel or on a failed save, and the null-conditional call means nobody has to subscribe.
        /// </summary>
        public Action<int> AcAddExtensionResult;

        /// <summary>
        /// Validation messages, one per required field, shown by btnAdd_Click. The constructor sets
        /// them to translated text before the dialog can be used.
        /// </summary>
        string nameCannotEmptyText;
        string urlCannotEmptyText;
        string filePathEmptyText;
        string folderPathEmptyText;

        /// <summary>
        /// Dispose releases this container only when it is non-null. InitializeComponent never
        /// assigns it, so it keeps its null initial value.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        private AntdUI.Panel panelEx1;
        private AntdUI.Panel panelEx2;
        private AntdUI.Panel panelEx5;
        /// <summary>
        /// The Tag of rbFolder, rbCrxFile and rbUrl holds the id for that source. rbFolder is the
        /// one checked when the form is built.
        /// </summary>
        private AntdUI.Radio rbFolder;
        private AntdUI.Label labelX1;
        private AntdUI.Radio rbUrl;
        private AntdUI.Radio rbCrxFile;
        private AntdUI.Panel panelExFolder;
        private AntdUI.Label labelX3;
        private AntdUI.Panel panelExUrl;
        private AntdUI.Input txtUrl;
        private AntdUI.Label labelX8;
        private AntdUI.Panel panelExFile;
        private AntdUI.Button btnSelectFile;
        private AntdUI.Input txtFilePath;
        private AntdUI.Label labelX6;
        private AntdUI.Button btnSelectFolder;
        private AntdUI.Input txtFolderPath;
        private AntdUI.Panel panelEx3;
        private AntdUI.Input txtName;
        private AntdUI.Label labelX2;
        private AntdUI.Button btnAdd;
        private AntdUI.Button btnCancel;
        private AntdUI.Panel panelEx4;
        private AntdUI.Input txtDescription;
        private AntdUI.Label labelX4;
        private AntdUI.Button btnCheck;
        private AntdUI.Panel panelEx6;
        private AntdUI.Label labelX5;
        /// <summary>
        /// Image shows the current icon. Tag holds the string btnAdd_Click passes to the
        /// ExtensionEntity factory as the icon.
        /// </summary>
        private System.Windows.Forms.PictureBox picIcon;
        private System.Windows.Forms.LinkLabel labSelectPic1;

        public AddExtension()
        {
            nameCannotEmptyText = "The name of extension is empty!";
            urlCannotEmptyText = "The url of chrome extension is empty!";
            filePathEmptyText = "The crx/zip path of chrome extension is empty!";
            folderPathEmptyText = "The folder path of local extension is empty!";

            // InitializeComponent creates every control, and each later line of the constructor
            // uses them, so it must run first.
            InitializeComponent();

            // InitializeComponent checks rbFolder, so only the folder panel is left visible to
            // match the selected radio.
            this.panelExFile.Visible = false;
            this.panelExUrl.Visible = false;

            // Two of the three source panels start hidden, so the form shrinks by 76 pixels, the
            // height of two 38-pixel source rows (2 x 38 = 76), and the dialog fits the one
            // visible row.
            this.Height -= 76;
            // Sets both the window bar and the form caption to the translated title, replacing the
            // English text set by InitializeComponent.
            this.myWindowBar.Text = this.Text = LanguageHelper.Translate("Add Local Extension");

            this.labelX1.Text = LanguageHelper.Translate("Source:");
            // The folder and file rows share the same translated "Path:" caption.
            this.labelX3.Text = this.labelX6.Text = LanguageHelper.Translate("Path:");
            this.labelX8.Text = LanguageHelper.Translate("URL:");
            this.labelX2.Text = LanguageHelper.Translate("Name:");
            this.labelX5.Text = LanguageHelper.Translate("Icon:");
            this.labelX4.Text = LanguageHelper.Translate("Description:");

            this.rbFolder.Text = LanguageHelper.Translate("Local folder");
            this.rbCrxFile.Text = LanguageHelper.Translate("Local crx/zip file");
            this.rbUrl.Text = LanguageHelper.Translate("Chrome extension URL");
            this.btnSelectFile.Text = LanguageHelper.Translate("Browse");
            this.btnSelectFolder.Text = LanguageHelper.Translate("Browse");
            this.btnCheck.Text = LanguageHelper.Translate("Identify");
            this.btnAdd.Text = LanguageHelper.Translate("Add");
            this.btnCancel.Text = LanguageHelper.Translate("Cancel");

            this.labSelectPic1.Text = LanguageHelper.Translate("Click to select icon (Suggested size is 128x128)");

            // The constructor first sets the English messages, then replaces them with translated
            // text here. Validation in btnAdd_Click shows these fields, so they must be set before
            // the dialog is used.
            this.nameCannotEmptyText = LanguageHelper.Translate("The name of extension is empty!");
            this.urlCannotEmptyText = LanguageHelper.Translate("The url of chrome extension is empty!");
            this.filePathEmptyText = LanguageHelper.Translate("The crx/zip path of chrome extension is empty!");
            this.folderPathEmptyText = LanguageHelper.Translate("The folder path of local extension is empty!");

            // Fonts are changed on Load rather than in the constructor, so the change covers every
            // control that exists once the form is shown.
            this.Load += (s, e) =>
            {
                LanguageHelper.ChangeFont(this);
            };
        }

        /// <summary>
        /// This handler is wired to both rbUrl and rbCrxFile, so it reads the checked state of all
        /// radios rather than the sender. Exactly one source panel is visible after any change, and
        /// when neither URL nor file is checked, the folder panel is the fallback.
        /// </summary>
        private void rbUrl_CheckedChanged(object sender, AntdUI.BoolEventArgs e)
        {
            if (this.rbUrl.Checked)
            {
                this.panelExFolder.Visible = false;
                this.panelExFile.Visible = false;
                this.panelExUrl.Visible = true;
            }
            else if (this.rbCrxFile.Checked)
            {
                this.panelExFolder.Visible = false;
                this.panelExUrl.Visible = false;
                this.panelExFile.Visible = true;
            }
            else
            {
                this.panelExFile.Visible = false;
                this.panelExUrl.Visible = false;
                this.panelExFolder.Visible = true;
            }
        }

        private void btnSelectFolder_Click(object sender, EventArgs e)
        {
            // If the dialog is cancelled nothing changes. On OK the path is written before the
            // check, so it stays in the box even when the check fails.
            var folderBrowserDialog1 = new FolderBrowserDialog();
            if (folderBrowserDialog1.ShowDialog() == DialogResult.OK)
            {
                this.txtFolderPath.Text = folderBrowserDialog1.SelectedPath;
                // 判断文件夹路径是否有效
                if (!ExtensionHelper.CheckFolderExtension(this.txtFolderPath.Text.Trim(),
                    out string name, out string desc, out string iconBase64, out string errMsg))
                {
                    // The helper's errMsg is shown as given. Returning here leaves the name,
                    // description, icon and rbFolder.Tag as they were before this pick.
                    this.ShowMessage(LanguageHelper.Error, errMsg, TType.Error,
                        LanguageHelper.OK);
                    return;
                }
                // These overwrite anything the user typed. The user can still edit them before
                // pressing Add, and btnAdd_Click reads the edited text.
                this.txtName.Text = name;
                this.txtDescription.Text = desc;
                // An empty first argument means the icon comes only from the base64 data read from
                // the folder.
                this.picIcon.Image = ExtensionHelper.GetExtensionIcon("", iconBase64);
                // picIcon.Tag is what btnAdd_Click saves as the icon, so it must be set together
                // with the image.
                this.picIcon.Tag = iconBase64;
                // The Tag of each radio holds the id handed to the ExtensionEntity factory for
                // that source. A new id is made each time a folder is read successfully, and
                // picking a folder again replaces it.
                this.rbFolder.Tag = ExtensionEntity.NewID();
            }
        }

        private void btnSelectFile_Click(object sender, EventArgs e)
        {
            // The filter limits the picker to .zip and .crx files. The check below then reads the
            // chosen archive through CheckCrxExtension.
            var openFileDialog1 = new OpenFileDialog() { Filter = "File|*.zip;*.crx" };
            if (openFileDialog1.ShowDialog() == DialogResult.OK)
            {
                this.txtFilePath.Text = openFileDialog1.FileName;
                // 判断文件小气+crx/zip
                if (!ExtensionHelper.CheckCrxExtension(this.txtFilePath.Text.Trim(),
                    out string name, out string desc, out string iconBase64, out string errMsg))
                {
                    // As with the folder source, a failed check keeps the new path in the box but
                    // leaves the earlier name, description, icon and id unchanged.
                    this.ShowMessage(LanguageHelper.Error, errMsg, TType.Error,
                        LanguageHelper.OK);
                    return;
                }
                this.txtName.Text = name;
                this.txtDescription.Text = desc;
                this.picIcon.Image = ExtensionHelper.GetExtensionIcon("", iconBase64);
                this.picIcon.Tag = iconBase64;
                // This is the same id rule as the folder source, kept separately on rbCrxFile so
                // each source keeps its own id.
                this.rbCrxFile.Tag = ExtensionEntity.NewID();
            }
        }

        private void btnCheck_Click(object sender, EventArgs e)
        {
            // The URL is trimmed before the check, so leading or trailing spaces do not affect how
            // it is resolved.
            if (!ExtensionHelper.CheckChromeExtension(this.txtUrl.Text.Trim(), out string name,
                out string desc, out string iconBase64, out string chromeId, out string errMsg))
            {
                this.ShowMessage(LanguageHelper.Error, errMsg, TType.Error,
                    LanguageHelper.OK);
                return;
            }
            // A successful check can still return no id. It is rejected here because the id is
            // stored on rbUrl.Tag and also used to look up the icon.
            if (string.IsNullOrEmpty(chromeId))
            {
                errMsg = LanguageHelper.Translate("Chrome extension id resolution failed!");
                this.ShowMessage(LanguageHelper.Error, errMsg, TType.Error,
                    LanguageHelper.OK);
                return;
            }
            this.txtName.Text = name;
            this.txtDescription.Text = desc;
            // Unlike the local sources, the resolved chromeId is passed to GetExtensionIcon
            // together with the base64 data.
            this.picIcon.Image = ExtensionHelper.GetExtensionIcon(chromeId, iconBase64);
            this.picIcon.Tag = iconBase64;
            // For a URL source, the radio Tag carries the resolved extension id rather than a
            // generated id.
            this.rbUrl.Tag = chromeId;
        }

        /// <summary>
        /// Validation runs on every text change, so the whole trimmed text must pass
        /// CheckChromeExtensionUrlVaild at each edit, or the box is cleared.
        /// </summary>
        private void txtUrl_TextChanged(object sender, EventArgs e)
        {
            // Identify is enabled by the raw length, while validation below uses the trimmed text.
            // Input made only of spaces therefore enables the button but skips validation.
            this.btnCheck.Enabled = (this.txtUrl.Text.Length > 0);
            if (!string.IsNullOrEmpty(this.txtUrl.Text.Trim()))
            {
                if (!ExtensionHelper.CheckChromeExtensionUrlVaild(this.txtUrl.Text.Trim(), out string errMsg))
                {
                    this.ShowMessage(LanguageHelper.Error, errMsg, TType.Error,
                        LanguageHelper.OK);
                    // Clearing the text raises TextChanged again. The cleared text is empty, so
                    // validation does not run a second time and Identify is disabled.
                    this.txtUrl.Text = "";
                }
            }
        }

        /// <summary>
        /// A chosen image replaces the icon only if it converts to base64. On success, Tag holds
        /// the file path, the same kind of value as the path or URL set by the Identify and Browse
        /// paths, which GetExtensionIcon reads.
        /// </summary>
        private void labSelectPic1_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // The picker opens in an Images folder under the application's startup path and offers
            // jpg, jpeg and png files.
            var openFileDialog1 = new OpenFileDialog()
            {
                InitialDirectory = Application.StartupPath + "\\Images",
                Filter = "ImageFile|*.jpg; *.jpeg; *.png"
            };
            if (openFileDialog1.ShowDialog() == DialogResult.OK)
            {
                // Image.FromFile keeps the file open for as long as the image lives.
                Image imgSelected = Image.FromFile(openFileDialog1.FileName);
                // The base64 result only serves as a success test here. The string is not stored;
                // Tag gets the file path instead.
                string imgBase64 = null;
                string errMsg = null;
                if (ImageHelper.ImageToBase64(imgSelected, ref imgBase64, ref errMsg))
                {
                    // The previous image is disposed before it is replaced. The null-conditional
                    // covers the case where no icon has been set yet.
                    this.picIcon.Image?.Dispose();
                    this.picIcon.Image = imgSelected;
                    this.picIcon.Tag = openFileDialog1.FileName;
                }
                else
                {
                    // On failure the new image is disposed, which releases the file that
                    // Image.FromFile kept open, and the previous icon stays in place.
                    imgSelected.Dispose();
                    this.ShowMessage(LanguageHelper.Error, errMsg, TType.Error,
                        LanguageHelper.OK);
                }
            }
        }

        /// <summary>
        /// Checks run in this order: name, then the path or URL of the selected source. The first
        /// empty field shows its message, takes focus and stops the add. The description and icon
        /// may be empty, and a null Tag is passed as a null icon.
        /// </summary>
        private void btnAdd_Click(object sender, EventArgs e)
        {
            // The trimmed name is both what is checked and what is saved. For example, "  My Ext "
            // is saved as "My Ext", and all spaces counts as empty.
            string name = this.txtName.Text.Trim();
            if (string.IsNullOrEmpty(name))
            {
                this.ShowMessage(LanguageHelper.Error, nameCannotEmptyText, TType.Error,
                    LanguageHelper.OK);
                this.txtName.Focus();
                return;
            }
            ExtensionEntity entity = null;
            if (this.rbUrl.Checked)
            {
                // A URL of only spaces trims to empty and shows urlCannotEmptyText, even though
                // the Identify button was enabled for it.
                string url = this.txtUrl.Text.Trim();
                if (string.IsNullOrEmpty(url))
                {
                    this.ShowMessage(LanguageHelper.Error, urlCannotEmptyText, TType.Error,
                        LanguageHelper.OK);
                    this.txtUrl.Focus();
                    return;
                }
                // The id passed in comes from the radio Tag. It is null if Identify or Browse
                // never succeeded, for example when a URL was typed but not identified.
                entity = ExtensionEntity.FromUrl(url, name, this.txtDescription.Text.Trim(),
                    this.picIcon.Tag == null ? null : this.picIcon.Tag.ToString(), this.rbUrl.Tag);
            }
            else if (this.rbCrxFile.Checked)
            {
                // txtFilePath is disabled in InitializeComponent, so its text can only come from
                // the Browse dialog, not from typing.
                string filePath = this.txtFilePath.Text.Trim();
                if (string.IsNullOrEmpty(filePath))
                {
                    this.ShowMessage(LanguageHelper.Error, filePathEmptyText, TType.Error,
                        LanguageHelper.OK);
                    this.txtFilePath.Focus();
                    return;
                }
                entity = ExtensionEntity.FromFile(filePath, name, this.txtDescription.Text.Trim(),
                    this.picIcon.Tag == null ? null : this.picIcon.Tag.ToString(), this.rbCrxFile.Tag);
            }
            else if (this.rbFolder.Checked)
            {
                // txtFolderPath is also disabled, so the folder path is always one chosen in the
                // FolderBrowserDialog.
                string folderPath = this.txtFolderPath.Text.Trim();
                if (string.IsNullOrEmpty(folderPath))
                {
                    this.ShowMessage(LanguageHelper.Error, folderPathEmptyText, TType.Error,
                        LanguageHelper.OK);
                    this.txtFolderPath.Focus();
                    return;
                }
                // The factory gets rbFolder.Tag, which is the id made by the last successful
                // folder read, or null if there was none.
                entity = ExtensionEntity.FromFolder(folderPath, name, this.txtDescription.Text.Trim(),
                    this.picIcon.Tag == null ? null : this.picIcon.Tag.ToString(), this.rbFolder.Tag);
            }
            // The dialog closes and reports 1 only after the entry has been saved. On failure it
            // stays open with all input kept so the user can retry.
            if (!ExtensionHelper.AddLocalExtension(entity, out string errMsg))
            {
                this.ShowMessage(LanguageHelper.Error, errMsg, TType.Error,
                    LanguageHelper.OK);
                return;
            }
            // The callback runs before Close, so the caller is notified while the form still
            // exists.
            this.AcAddExtensionResult?.Invoke(1);
            this.Close();
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            // Closing here skips AcAddExtensionResult, so the caller gets no result for a cancel.
            this.Close();
        }

        /// <summary>
        /// Releases the components container when disposing, then lets FormBase release the rest.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the layout. panelEx1 fills the form and stacks top-docked rows: source radios at
        /// y 0, folder at 42, file at 80, URL at 118, name at 156, icon at 194 and description at
        /// 240. panelEx5 is docked to the bottom and holds Add and Cancel. rbUrl and rbCrxFile
        /// share one CheckedChanged handler, while rbFolder has none. Identify starts disabled
        /// until txtUrl has text.
        /// </summary>
        private void InitializeComponent()
        {
            this.panelEx1 = new AntdUI.Panel();
            this.panelEx4 = new AntdUI.Panel();
            this.txtDescription = new AntdUI.Input();
            this.labelX4 = new AntdUI.Label();
            this.panelEx6 = new AntdUI.Panel();
            this.labSelectPic1 = new System.Windows.Forms.LinkLabel();
            this.picIcon = new System.Windows.Forms.PictureBox();
            this.labelX5 = new AntdUI.Label();
            this.panelEx3 = new AntdUI.Panel();
            this.txtName = new AntdUI.Input();
            this.labelX2 = new AntdUI.Label();
            this.panelExUrl = new AntdUI.Panel();
            this.btnCheck = new AntdUI.Button();
            this.txtUrl = new AntdUI.Input();
            this.labelX8 = new AntdUI.Label();
            this.panelExFile = new AntdUI.Panel();
            this.btnSelectFile = new AntdUI.Button();
            this.txtFilePath = new AntdUI.Input();
            this.labelX6 = new AntdUI.Label();
            this.panelExFolder = new AntdUI.Panel();
            this.btnSelectFolder = new AntdUI.Button();
            this.txtFolderPath = new AntdUI.Input();
            this.labelX3 = new AntdUI.Label();
            this.panelEx2 = new AntdUI.Panel();
            this.labelX1 = new AntdUI.Label();
            this.rbUrl = new AntdUI.Radio();
            this.rbCrxFile = new AntdUI.Radio();
            this.rbFolder = new AntdUI.Radio();
            this.panelEx5 = new AntdUI.Panel();
            this.btnCancel = new AntdUI.Button();
            this.btnAdd = new AntdUI.Button();
            this.panelEx1.SuspendLayout();
            this.panelEx4.SuspendLayout();
            this.panelEx6.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.picIcon)).BeginInit();
            this.panelEx3.SuspendLayout();
            this.panelExUrl.SuspendLayout();
            this.panelExFile.SuspendLayout();
            this.panelExFolder.SuspendLayout();
            this.panelEx2.SuspendLayout();
            this.panelEx5.SuspendLayout();
            this.SuspendLayout();
            // 
            // myWindowBar
            // 
            this.myWindowBar.BackColor = System.Drawing.Color.FromArgb(239, 239, 242);
            this.myWindowBar.Size = new System.Drawing.Size(555, 36);
            this.myWindowBar.Text = "Add Local Extension";
            // 
            // panelEx1
            // 
            this.panelEx1.Controls.Add(this.panelEx4);
            this.panelEx1.Controls.Add(this.panelEx6);
            this.panelEx1.Controls.Add(this.panelEx3);
            this.panelEx1.Controls.Add(this.panelExUrl);
            this.panelEx1.Controls.Add(this.panelExFile);
            this.panelEx1.Controls.Add(this.panelExFolder);
            this.panelEx1.Controls.Add(this.panelEx2);
            this.panelEx1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelEx1.Location = new System.Drawing.Point(3, 39);
            this.panelEx1.Name = "panelEx1";
            this.panelEx1.Radius = 0;
            this.panelEx1.Size = new System.Drawing.Size(555, 326);
            this.panelEx1.TabIndex = 0;
            // 
            // panelEx4
            // 
            this.panelEx4.Controls.Add(this.txtDescription);
            this.panelEx4.Controls.Add(this.labelX4);
            this.panelEx4.Dock = System.Windows.Forms.DockStyle.Top;
            this.panelEx4.Location = new System.Drawing.Point(0, 240);
            this.panelEx4.Name = "panelEx4";
            this.panelEx4.Radius = 0;
            this.panelEx4.Size = new System.Drawing.Size(555, 93);
            this.panelEx4.TabIndex = 45;
            // 
            // txtDescription
            // 
            this.txtDescription.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txtDescription.Location = new System.Drawing.Point(91, 6);
            this.txtDescription.Multiline = true;
            this.txtDescription.Name = "txtDescription";
            this.txtDescription.Radius = 3;
            this.txtDescription.Size = new System.Drawing.Size(441, 84);
            this.txtDescription.TabIndex = 2;
            // 
            // labelX4
            // 
            this.labelX4.AutoSizeMode = AntdUI.TAutoSize.Auto;
            this.labelX4.BackColor = System.Drawing.Color.Transparent;
            this.labelX4.Location = new System.Drawing.Point(14, 8);
            this.labelX4.Name = "labelX4";
            this.labelX4.Size = new System.Drawing.Size(63, 16);
            this.labelX4.TabIndex = 1;
            this.labelX4.Text = "Description:";
            // 
            // panelEx6
            // 
            this.panelEx6.Controls.Add(this.labSelectPic1);
            this.panelEx6.Controls.Add(this.picIcon);
            this.panelEx6.Controls.Add(this.labelX5);
            this.panelEx6.Dock = System.Windows.Forms.DockStyle.Top;
            this.panelEx6.Location = new System.Drawing.Point(0, 194);
            this.panelEx6.Name = "panelEx6";
            this.panelEx6.Radius = 0;
            this.panelEx6.Size = new System.Drawing.Size(555, 46);
            this.panelEx6.TabIndex = 49;
            // 
            // labSelectPic1
            // 
            this.labSelectPic1.AutoSize = true;
            this.labSelectPic1.BackColor = System.Drawing.Color.Transparent;
            this.labSelectPic1.LinkColor = System.Drawing.SystemColors.HotTrack;
            this.labSelectPic1.Location = new System.Drawing.Point(137, 10);
            this.labSelectPic1.Name = "labSelectPic1";
            this.labSelectPic1.Size = new System.Drawing.Size(250, 15);
            this.labSelectPic1.TabIndex = 10;
            this.labSelectPic1.TabStop = true;
            this.labSelectPic1.Text = "Click to select icon (Suggested size is 128x128)";
            this.labSelectPic1.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.labSelectPic1_LinkClicked);
            // 
            // picIcon
            // 
            this.picIcon.BackColor = System.Drawing.Color.Transparent;
            this.picIcon.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.picIcon.Location = new System.Drawing.Point(97, 8);
            this.picIcon.Name = "picIcon";
            this.picIcon.Size = new System.Drawing.Size(32, 32);
            this.picIcon.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.picIcon.TabIndex = 3;
            this.picIcon.TabStop = false;
            // 
            // labelX5
            // 
            this.labelX5.AutoSizeMode = AntdUI.TAutoSize.Auto;
            this.labelX5.BackColor = System.Drawing.Color.Transparent;
            this.labelX5.Location = new System.Drawing.Point(14, 8);
            this.labelX5.Name = "labelX5";
            this.labelX5.Size = new System.Drawing.Size(26, 16);
            this.labelX5.TabIndex = 1;
            this.labelX5.Text = "Icon:";
            // 
            // panelEx3
            // 
            this.panelEx3.Controls.Add(this.txtName);
            this.panelEx3.Controls.Add(this.labelX2);
            this.panelEx3.Dock = System.Windows.Forms.DockStyle.Top;
            this.panelEx3.Location = new System.Drawing.Point(0, 156);
            this.panelEx3.Name = "panelEx3";
            this.panelEx3.Radius = 0;
            this.panelEx3.Size = new System.Drawing.Size(555, 38);
            this.panelEx3.TabIndex = 41;
            // 
            // txtName
            // 
            this.txtName.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txtName.Location = new System.Drawing.Point(91, 0);
            this.txtName.Name = "txtName";
            this.txtName.Radius = 3;
            this.txtName.Size = new System.Drawing.Size(441, 32);
            this.txtName.TabIndex = 2;
            // 
            // labelX2
            // 
            this.labelX2.AutoSizeMode = AntdUI.TAutoSize.Auto;
            this.labelX2.BackColor = System.Drawing.Color.Transparent;
            this.labelX2.Location = new System.Drawing.Point(14, 8);
            this.labelX2.Name = "labelX2";
            this.labelX2.Size = new System.Drawing.Size(35, 16);
            this.labelX2.TabIndex = 1;
            this.labelX2.Text = "Name:";
            // 
            // panelExUrl
            // 
            this.panelExUrl.Controls.Add(this.btnCheck);
            this.panelExUrl.Controls.Add(this.txtUrl);
            this.panelExUrl.Controls.Add(this.labelX8);
            this.panelExUrl.Dock = System.Windows.Forms.DockStyle.Top;
            this.panelExUrl.Location = new System.Drawing.Point(0, 118);
            this.panelExUrl.Name = "panelExUrl";
            this.panelExUrl.Radius = 0;
            this.panelExUrl.Size = new System.Drawing.Size(555, 38);
            this.panelExUrl.TabIndex = 37;
            // 
            // btnCheck
            // 
            this.btnCheck.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.btnCheck.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnCheck.BorderWidth = 1F;
            this.btnCheck.Enabled = false;
            this.btnCheck.Ghost = true;
            this.btnCheck.Location = new System.Drawing.Point(457, 0);
            this.btnCheck.Name = "btnCheck";
            this.btnCheck.Radius = 3;
            this.btnCheck.Size = new System.Drawing.Size(75, 32);
            this.btnCheck.TabIndex = 3;
            this.btnCheck.Text = "Identify";
            this.btnCheck.Click += new System.EventHandler(this.btnCheck_Click);
            // 
            // txtUrl
            // 
            this.txtUrl.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txtUrl.Location = new System.Drawing.Point(91, 0);
            this.txtUrl.Name = "txtUrl";
            this.txtUrl.Radius = 3;
            this.txtUrl.Size = new System.Drawing.Size(360, 32);
            this.txtUrl.TabIndex = 2;
            this.txtUrl.TextChanged += new System.EventHandler(this.txtUrl_TextChanged);
            // 
            // labelX8
            // 
            this.labelX8.AutoSizeMode = AntdUI.TAutoSize.Auto;
            this.labelX8.BackColor = System.Drawing.Color.Transparent;
            this.labelX8.Location = new System.Drawing.Point(14, 8);
            this.labelX8.Name = "labelX8";
            this.labelX8.Size = new System.Drawing.Size(24, 16);
            this.labelX8.TabIndex = 1;
            this.labelX8.Text = "URL:";
            // 
            // panelExFile
            // 
            this.panelExFile.Controls.Add(this.btnSelectFile);
            this.panelExFile.Controls.Add(this.txtFilePath);
            this.panelExFile.Controls.Add(this.labelX6);
            this.panelExFile.Dock = System.Windows.Forms.DockStyle.Top;
            this.panelExFile.Location = new System.Drawing.Point(0, 80);
            this.panelExFile.Name = "panelExFile";
            this.panelExFile.Radius = 0;
            this.panelExFile.Size = new System.Drawing.Size(555, 38);
            this.panelExFile.TabIndex = 33;
            // 
            // btnSelectFile
            // 
            this.btnSelectFile.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.btnSelectFile.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnSelectFile.BorderWidth = 1F;
            this.btnSelectFile.Ghost = true;
            this.btnSelectFile.Location = new System.Drawing.Point(457, 0);
            this.btnSelectFile.Name = "btnSelectFile";
            this.btnSelectFile.Radius = 3;
            this.btnSelectFile.Size = new System.Drawing.Size(75, 32);
            this.btnSelectFile.TabIndex = 3;
            this.btnSelectFile.Text = "Browse";
            this.btnSelectFile.Click += new System.EventHandler(this.btnSelectFile_Click);
            // 
            // txtFilePath
            // 
            this.txtFilePath.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txtFilePath.Enabled = false;
            this.txtFilePath.Location = new System.Drawing.Point(91, 0);
            this.txtFilePath.Name = "txtFilePath";
            this.txtFilePath.Radius = 3;
            this.txtFilePath.Size = new System.Drawing.Size(360, 32);
            this.txtFilePath.TabIndex = 2;
            // 
            // labelX6
            // 
            this.labelX6.AutoSizeMode = AntdUI.TAutoSize.Auto;
            this.labelX6.BackColor = System.Drawing.Color.Transparent;
            this.labelX6.Location = new System.Drawing.Point(14, 8);
            this.labelX6.Name = "labelX6";
            this.labelX6.Size = new System.Drawing.Size(27, 16);
            this.labelX6.TabIndex = 1;
            this.labelX6.Text = "Path:";
            // 
            // panelExFolder
            // 
            this.panelExFolder.Controls.Add(this.btnSelectFolder);
            this.panelExFolder.Controls.Add(this.txtFolderPath);
            this.panelExFolder.Controls.Add(this.labelX3);
            this.panelExFolder.Dock = System.Windows.Forms.DockStyle.Top;
            this.panelExFolder.Location = new System.Drawing.Point(0, 42);
            this.panelExFolder.Name = "panelExFolder";
            this.panelExFolder.Radius = 0;
            this.panelExFolder.Size = new System.Drawing.Size(555, 38);
            this.panelExFolder.TabIndex = 29;
            // 
            // btnSelectFolder
            // 
            this.btnSelectFolder.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.btnSelectFolder.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnSelectFolder.BorderWidth = 1F;
            this.btnSelectFolder.Ghost = true;
            this.btnSelectFolder.Location = new System.Drawing.Point(457, 0);
            this.btnSelectFolder.Name = "btnSelectFolder";
            this.btnSelectFolder.Radius = 3;
            this.btnSelectFolder.Size = new System.Drawing.Size(75, 32);
            this.btnSelectFolder.TabIndex = 3;
            this.btnSelectFolder.Text = "Browse";
            this.btnSelectFolder.Click += new System.EventHandler(this.btnSelectFolder_Click);
            // 
            // txtFolderPath
            // 
            this.txtFolderPath.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txtFolderPath.Enabled = false;
            this.txtFolderPath.Location = new System.Drawing.Point(91, 0);
            this.txtFolderPath.Name = "txtFolderPath";
            this.txtFolderPath.Radius = 3;
            this.txtFolderPath.Size = new System.Drawing.Size(360, 32);
            this.txtFolderPath.TabIndex = 2;
            // 
            // labelX3
            // 
            this.labelX3.AutoSizeMode = AntdUI.TAutoSize.Auto;
            this.labelX3.BackColor = System.Drawing.Color.Transparent;
            this.labelX3.Location = new System.Drawing.Point(14, 8);
            this.labelX3.Name = "labelX3";
            this.labelX3.Size = new System.Drawing.Size(27, 16);
            this.labelX3.TabIndex = 1;
            this.labelX3.Text = "Path:";
            // 
            // panelEx2
            // 
            this.panelEx2.Controls.Add(this.labelX1);
            this.panelEx2.Controls.Add(this.rbUrl);
            this.panelEx2.Controls.Add(this.rbCrxFile);
            this.panelEx2.Controls.Add(this.rbFolder);
            this.panelEx2.Dock = System.Windows.Forms.DockStyle.Top;
            this.panelEx2.Location = new System.Drawing.Point(0, 0);
            this.panelEx2.Name = "panelEx2";
            this.panelEx2.Radius = 0;
            this.panelEx2.Size = new System.Drawing.Size(555, 42);
            this.panelEx2.TabIndex = 4;
            // 
            // labelX1
            // 
            this.labelX1.AutoSizeMode = AntdUI.TAutoSize.Auto;
            this.labelX1.BackColor = System.Drawing.Color.Transparent;
            this.labelX1.Location = new System.Drawing.Point(14, 16);
            this.labelX1.Name = "labelX1";
            this.labelX1.Size = new System.Drawing.Size(39, 16);
            this.labelX1.TabIndex = 1;
            this.labelX1.Text = "Source:";
            // 
            // rbUrl
            // 
            this.rbUrl.AutoSizeMode = AntdUI.TAutoSize.Width;
            this.rbUrl.BackColor = System.Drawing.Color.Transparent;
            this.rbUrl.Location = new System.Drawing.Point(312, 8);
            this.rbUrl.Name = "rbUrl";
            this.rbUrl.Size = new System.Drawing.Size(157, 32);
            this.rbUrl.TabIndex = 0;
            this.rbUrl.Text = "Chrome extension URL";
            this.rbUrl.CheckedChanged += new AntdUI.BoolEventHandler(this.rbUrl_CheckedChanged);
            // 
            // rbCrxFile
            // 
            this.rbCrxFile.AutoSizeMode = AntdUI.TAutoSize.Width;
            this.rbCrxFile.BackColor = System.Drawing.Color.Transparent;
            this.rbCrxFile.Location = new System.Drawing.Point(190, 8);
            this.rbCrxFile.Name = "rbCrxFile";
            this.rbCrxFile.Size = new System.Drawing.Size(121, 32);
            this.rbCrxFile.TabIndex = 0;
            this.rbCrxFile.Text = "Local crx/zip file";
            this.rbCrxFile.CheckedChanged += new AntdUI.BoolEventHandler(this.rbUrl_CheckedChanged);
            // 
            // rbFolder
            // 
            this.rbFolder.AutoSizeMode = AntdUI.TAutoSize.Width;
            this.rbFolder.BackColor = System.Drawing.Color.Transparent;
            this.rbFolder.Checked = true;
            this.rbFolder.Location = new System.Drawing.Point(92, 8);
            this.rbFolder.Name = "rbFolder";
            this.rbFolder.Size = new System.Drawing.Size(98, 32);
            this.rbFolder.TabIndex = 0;
            this.rbFolder.Text = "Local folder";
            // 
            // panelEx5
            // 
            this.panelEx5.Controls.Add(this.btnCancel);
            this.panelEx5.Controls.Add(this.btnAdd);
            this.panelEx5.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panelEx5.Location = new System.Drawing.Point(3, 365);
            this.panelEx5.Name = "panelEx5";
            this.panelEx5.Radius = 0;
            this.panelEx5.Size = new System.Drawing.Size(555, 49);
            this.panelEx5.TabIndex = 8;
            // 
            // btnCancel
            // 
            this.btnCancel.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.btnCancel.BorderWidth = 1F;
            this.btnCancel.Ghost = true;
            this.btnCancel.Location = new System.Drawing.Point(193, 10);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Radius = 3;
            this.btnCancel.Size = new System.Drawing.Size(95, 36);
            this.btnCancel.TabIndex = 3;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // btnAdd
            // 
            this.btnAdd.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.btnAdd.BorderWidth = 1F;
            this.btnAdd.Ghost = true;
            this.btnAdd.Location = new System.Drawing.Point(91, 10);
            this.btnAdd.Name = "btnAdd";
            this.btnAdd.Radius = 3;
            this.btnAdd.Size = new System.Drawing.Size(95, 36);
            this.btnAdd.TabIndex = 3;
            this.btnAdd.Text = "Add";
            this.btnAdd.Click += new System.EventHandler(this.btnAdd_Click);
            // 
            // AddExtension
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(561, 417);
            this.Controls.Add(this.panelEx1);
            this.Controls.Add(this.panelEx5);
            this.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.FormTitle = "Add Local Extension";
            this.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "AddExtension";
            this.Text = "Add Local Extension";
            this.Controls.SetChildIndex(this.myWindowBar, 0);
            this.Controls.SetChildIndex(this.panelEx5, 0);
            this.Controls.SetChildIndex(this.panelEx1, 0);
            this.panelEx1.ResumeLayout(false);
            this.panelEx4.ResumeLayout(false);
            this.panelEx4.PerformLayout();
            this.panelEx6.ResumeLayout(false);
            this.panelEx6.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.picIcon)).EndInit();
            this.panelEx3.ResumeLayout(false);
            this.panelEx3.PerformLayout();
            this.panelExUrl.ResumeLayout(false);
            this.panelExUrl.PerformLayout();
            this.panelExFile.ResumeLayout(false);
            this.panelExFile.PerformLayout();
            this.panelExFolder.ResumeLayout(false);
            this.panelExFolder.PerformLayout();
            this.panelEx2.ResumeLayout(false);
            this.panelEx2.PerformLayout();
            this.panelEx5.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
