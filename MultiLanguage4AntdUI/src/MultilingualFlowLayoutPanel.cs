/*
 * Adapts the FlowLayoutPanel from AntdUI.In to IMultiLanguageControl. Its Text is listed and
 * replaced like other controls, and Controls returns its children so a panel's contents can be
 * reached.
 */
using AntdUI;
 using MultiLanguage;
using System.Collections.Generic;
using System.Windows.Forms;

namespace MultiLanguage4AntdUI
{
    class MultilingualFlowLayoutPanel : IMultiLanguageControl
    {
        public void Change(object control, string baseName)
        {
            // The full name AntdUI.In.FlowLayoutPanel is needed because that namespace is not
            // imported, while System.Windows.Forms supplies a different FlowLayoutPanel.
            AntdUI.In.FlowLayoutPanel flowPanel = (AntdUI.In.FlowLayoutPanel)control;
            string text = MultiLanguageManager.GetText(flowPanel.Text); if (text != null) flowPanel.Text = text;

        }
        public object[] Controls(object control, string baseName)
        {
            AntdUI.In.FlowLayoutPanel flowPanel = (AntdUI.In.FlowLayoutPanel)control;
            // Children are copied in collection order into an array sized to Controls.Count. An
            // empty panel yields an empty array.
            object[] controls = new object[flowPanel.Controls.Count];
            for (int i = 0; i < controls.Length; i++)
            {
                controls[i] = flowPanel.Controls[i];
            }
            return controls;
        }
        public List<LanguageItem> LanguageItems(object control, string baseName)
        {
            AntdUI.In.FlowLayoutPanel flowPanel = (AntdUI.In.FlowLayoutPanel)control;
            return new List<LanguageItem>
            {
                new LanguageItem(baseName + "." + flowPanel.Name + ".Text", flowPanel.Text)
            };
        }
        public string Name(object control)
        {
            AntdUI.In.FlowLayoutPanel flowPanel = (AntdUI.In.FlowLayoutPanel)control;
            return flowPanel.Name;
        }
        public bool ExtendBaseName() { return false; }
    }
}
