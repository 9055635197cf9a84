/*
 * Hosts a single UcExtensions view that fills the whole form; the view is created and then
 * initialized when the form loads rather than in the constructor.
 */
namespace BeldaNix.ExtensionMgr.Controls
{
    using System;
    using System.Windows.Forms;


    using Newtonsoft.Json.Linq;

    using BeldaNix.ExtensionMgr;
    using BeldaNix.ExtensionMgr.Utils;

    public partial class FormExtensionMgr : Form
    {
        private UcExtensions ucExtensions;
        public FormExtensionMgr()
        {
            InitializeComponent();
            this.Load += FormExtensionMgr_Load;
        }

        /// <summary>
        /// LoadUC must run first, because InitUC calls Init on the instance that LoadUC creates and
        /// adds.
        /// </summary>
        private void FormExtensionMgr_Load(object sender, EventArgs e)
        {
            LoadUC();
            InitUC();
        }

        private void LoadUC()
        {
            ucExtensions = new UcExtensions();
            ucExtensions.Dock = DockStyle.Fill;

            this.Controls.Add(ucExtensions);
        }
        private void InitUC()
        {
            ucExtensions.Init();
        }
    }
}
