/*
 * Brings an AntdUI FlowPanel into the multilingual contract. LanguageItems reports its Text,
 * Change overwrites Text whenever MultiLanguageManager.GetText returns a value, and Controls
 * returns the panel's direct children.
 */
using AntdUI;
 using MultiLanguage;
using System.Collections.Generic;
using System.Windows.Forms;

namespace MultiLanguage4AntdUI
{
    class MultilingualFlowPanel : IMultiLanguageControl
    {
        public void Change(object control, string baseName)
        {
            FlowPanel flowPanel = (FlowPanel)control;
            // A null lookup result is ignored, so the panel keeps its Text.
            string text = MultiLanguageManager.GetText(flowPanel.Text); if (text != null) flowPanel.Text = text;

        }
        public object[] Controls(object control, string baseName)
        {
            FlowPanel flowPanel = (FlowPanel)control;
            // This covers only the direct children. Anything nested deeper comes from whatever
            // handles each returned child.
            object[] controls = new object[flowPanel.Controls.Count];
            for (int i = 0; i < controls.Length; i++)
            {
                controls[i] = flowPanel.Controls[i];
            }
            return controls;
        }
        public List<LanguageItem> LanguageItems(object control, string baseName)
        {
            FlowPanel flowPanel = (FlowPanel)control;
            return new List<LanguageItem>
            {
                new LanguageItem(baseName + "." + flowPanel.Name + ".Text", flowPanel.Text)
            };
        }
        public string Name(object control)
        {
            FlowPanel flowPanel = (FlowPanel)control;
            return flowPanel.Name;
        }
        public bool ExtendBaseName() { return false; }
    }
}
