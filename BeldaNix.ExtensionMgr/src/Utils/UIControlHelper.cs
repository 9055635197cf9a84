/*
 * Helpers around AntdUI controls: a random pick in a Select, modal dialogs built from
 * Modal.Config, and a full-size panel that runs a spinner.
 */
using AntdUI;
using ControlLibDNB;
using DevComponents.DotNetBar.SuperGrid;
using System;
using System.Linq;
using System.Windows.Forms;

namespace BeldaNix.ExtensionMgr.Utils
{
    public static class UIControlHelper
    {


        /// <summary>
        /// 随机选中值
        /// </summary>
        /// <param name="control"></param>
        public static void SelectRandomSelectedValue(AntdUI.Select control)
        {
            // A null control or an empty list leaves the selection unchanged.
            if (control != null && control.Items.Count > 0)
                control.SelectedIndex = CommonLib.RandomHelper.GetRandomValue(0, control.Items.Count);
        }

        /// <summary>
        /// Returns the result of Modal.open. OnOk returns true, so pressing OK closes the modal.
        /// </summary>
        public static DialogResult ShowDialog(Form form, string title, string content, AntdUI.TType type,
            string cancelText, string okText)
        {
            Modal.Config config = new Modal.Config(form, title, content, type);
            config.CancelText = cancelText;
            config.OkText = okText;
            config.OnOk = c => true;
            return Modal.open(config);
        }

        public static void ShowMessage(this Form form, string title, string content, TType type, string okText)
        {
            // The modal is built and opened inside the delegate handed to RunInvokeMethod on the
            // form.
            form.RunInvokeMethod(() =>
            {
                Modal.Config config = new Modal.Config(form, title, content, type);
                // Unlike ShowDialog, no cancel text is given; only the OK text is set.
                config.CancelText = null;
                config.OkText = okText;
                config.OnOk = c => true;
                Modal.open(config);
            });
        }

        /// <summary>
        /// Uses the translated Tips title and OK text, and Warn when no type is passed.
        /// </summary>
        public static void ShowMessage(Form form, string content, TType type = TType.Warn)
        {
            ShowMessage(form, LanguageHelper.Tips, content, type, LanguageHelper.OK);
        }


        /// <summary>
        /// Adds a panel docked to fill the parent, sends it to the back of the z-order, and runs
        /// the spinner with the work action and the end callback. The optional text is set only
        /// when it is non-empty.
        /// </summary>
        public static void ShowLayer(Control parent, Action<AntdUI.Spin.Config> action, Action end, string text = null)
        {
            AntdUI.Panel panel = new AntdUI.Panel();
            panel.Dock = DockStyle.Fill;
            panel.Radius = 0;
            if (!string.IsNullOrEmpty(text)) panel.Text = text;
            parent.Controls.Add(panel);
            panel.SendToBack();
            panel.Spin(action, end);
        }


    }
}
