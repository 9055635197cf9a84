/*
 * Adapts an AntdUI PageHeader to IMultiLanguageControl. LanguageItems lists its Text under a key
 * made from baseName and Name, Change swaps the Text for a non-null GetText result, and Controls
 * returns the header's direct children.
 */
using AntdUI;
 using MultiLanguage;
using System.Collections.Generic;
using System.Windows.Forms;

namespace MultiLanguage4AntdUI
{
    class MultilingualPageHeader : IMultiLanguageControl
    {
        public void Change(object control, string baseName)
        {
            PageHeader pageHeader = (PageHeader)control;
            // If no replacement is found, meaning GetText returns null, the header's Text is left
            // unchanged.
            string text = MultiLanguageManager.GetText(pageHeader.Text); if (text != null) pageHeader.Text = text;

        }
        public object[] Controls(object control, string baseName)
        {
            PageHeader pageHeader = (PageHeader)control;
            // The array size comes from Controls.Count, and elements are copied by index, so the
            // result is empty when the header has no children.
            object[] controls = new object[pageHeader.Controls.Count];
            for (int i = 0; i < controls.Length; i++)
            {
                controls[i] = pageHeader.Controls[i];
            }
            return controls;
        }
        public List<LanguageItem> LanguageItems(object control, string baseName)
        {
            PageHeader pageHeader = (PageHeader)control;
            return new List<LanguageItem>
            {
                new LanguageItem(baseName + "." + pageHeader.Name + ".Text", pageHeader.Text)
            };
        }
        public string Name(object control)
        {
            PageHeader pageHeader = (PageHeader)control;
            return pageHeader.Name;
        }
        public bool ExtendBaseName() { return false; }
    }
}
