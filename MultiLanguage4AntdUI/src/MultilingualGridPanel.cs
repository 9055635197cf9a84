/*
 * Makes an AntdUI GridPanel's Text translatable and exposes its children. LanguageItems builds one
 * dotted key, Change replaces Text with a non-null GetText result, and Controls copies the child
 * controls out in order.
 */
using AntdUI;
 using MultiLanguage;
using System.Collections.Generic;
using System.Windows.Forms;

namespace MultiLanguage4AntdUI
{
    class MultilingualGridPanel : IMultiLanguageControl
    {
        public void Change(object control, string baseName)
        {
            GridPanel gridPanel = (GridPanel)control;
            // GetText is called with the panel's current Text, and the property is written only
            // when something non-null comes back.
            string text = MultiLanguageManager.GetText(gridPanel.Text); if (text != null) gridPanel.Text = text;

        }
        public object[] Controls(object control, string baseName)
        {
            GridPanel gridPanel = (GridPanel)control;
            // This is filled by index from the Controls collection, so its length equals the child
            // count at the moment of the call.
            object[] controls = new object[gridPanel.Controls.Count];
            for (int i = 0; i < controls.Length; i++)
            {
                controls[i] = gridPanel.Controls[i];
            }
            return controls;
        }
        public List<LanguageItem> LanguageItems(object control, string baseName)
        {
            GridPanel gridPanel = (GridPanel)control;
            return new List<LanguageItem>
            {
                new LanguageItem(baseName + "." + gridPanel.Name + ".Text", gridPanel.Text)
            };
        }
        public string Name(object control)
        {
            GridPanel gridPanel = (GridPanel)control;
            return gridPanel.Name;
        }
        public bool ExtendBaseName() { return false; }
    }
}
