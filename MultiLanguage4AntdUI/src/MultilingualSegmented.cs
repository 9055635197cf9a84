/*
 * Adapts an AntdUI Segmented to IMultiLanguageControl. It translates and exports the text of each
 * item instead of the control's own Text, keyed by the item's position.
 */
using MultiLanguage;
using System.Collections.Generic;

namespace MultiLanguage4AntdUI
{
    class MultilingualSegmented : IMultiLanguageControl
    {
        public void Change(object control, string baseName)
        {
            AntdUI.Segmented myControl = (AntdUI.Segmented)control;

            // A null Items collection is skipped, leaving nothing to translate.
            if (myControl.Items != null)
            {
                foreach (var item in myControl.Items)
                {
                    // Each item's current text is its own lookup key, and any item for which
                    // GetText returns null keeps its text.
                    var text = MultiLanguageManager.GetText(item.Text);
                    if (text != null) item.Text = text;
                }
            }
        }

        public object[] Controls(object control, string baseName)
        {
            AntdUI.Segmented myControl = (AntdUI.Segmented)control;

            object[] ctrls = new object[myControl.Controls.Count];
            for (int i = 0; i < ctrls.Length; i++)
            {
                ctrls[i] = myControl.Controls[i];
            }

            return ctrls;
        }

        public List<LanguageItem> LanguageItems(object control, string baseName)
        {
            AntdUI.Segmented myControl = (AntdUI.Segmented)control;

            List<LanguageItem> items = new List<LanguageItem>();

            // A null Items collection yields an empty list.
            if (myControl.Items != null)
            {
                int index = 0;
                foreach (var item in myControl.Items)
                {
                    // The index follows item order and is added without a dot; for example,
                    // baseName "FormMain", Name "seg1" and two items give "FormMain.seg1.Items0"
                    // and "FormMain.seg1.Items1". Reordering the items shifts which text each key
                    // holds.
                    items.Add(new LanguageItem(string.Format("{0}.{1}.Items{2}", baseName, myControl.Name, index++), item.Text));
                }
            }

            return items;
        }

        public string Name(object control)
        {
            AntdUI.Segmented myControl = (AntdUI.Segmented)control;
            return myControl.Name;
        }

        public bool ExtendBaseName()
        {
            return false;
        }
    }
}
