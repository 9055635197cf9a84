/*
 * Adapts an AntdUI Image3D to IMultiLanguageControl. Its Text is exported as one language item,
 * replaced in Change when MultiLanguageManager.GetText returns a value, and its direct children
 * are returned from Controls.
 */
using AntdUI;
 using MultiLanguage;
using System.Collections.Generic;
using System.Windows.Forms;

namespace MultiLanguage4AntdUI
{
    class MultilingualImage3D : IMultiLanguageControl
    {
        public void Change(object control, string baseName)
        {
            Image3D img3D = (Image3D)control;
            // A null result from GetText leaves the Image3D's Text as it was.
            string text = MultiLanguageManager.GetText(img3D.Text); if (text != null) img3D.Text = text;

        }
        public object[] Controls(object control, string baseName)
        {
            Image3D img3D = (Image3D)control;
            object[] controls = new object[img3D.Controls.Count];
            for (int i = 0; i < controls.Length; i++)
            {
                controls[i] = img3D.Controls[i];
            }
            return controls;
        }
        public List<LanguageItem> LanguageItems(object control, string baseName)
        {
            Image3D img3D = (Image3D)control;
            return new List<LanguageItem>
            {
                new LanguageItem(baseName + "." + img3D.Name + ".Text", img3D.Text)
            };
        }
        public string Name(object control)
        {
            Image3D img3D = (Image3D)control;
            return img3D.Name;
        }
        public bool ExtendBaseName() { return false; }
    }
}
