/*
 * Translates an AntdUI Tag by its Text, lists its child controls, and reports one entry keyed on
 * base name and control name.
 */
using AntdUI;
using MultiLanguage;
using System.Collections.Generic;
using System.Windows.Forms;

namespace MultiLanguage4AntdUI
{
    //Tag，标签
    /// <summary>
    /// 多语言化Tag(Tag:标签)
    /// </summary>
    class MultilingualTag : IMultiLanguageControl
    {
        /// <summary>
        /// The current Text serves as the lookup key, and null keeps it. A non-Tag argument throws
        /// at the cast.
        /// </summary>
        public void Change(object control, string baseName)
        {
            var tag = (Tag)control;

            string textTL = MultiLanguageManager.GetText(tag.Text);
            if (textTL != null)
                tag.Text = textTL;
        }

        /// <summary>
        /// The array has length Controls.Count, in collection order, and is zero-length for no
        /// children.
        /// </summary>
        public object[] Controls(object control, string baseName)
        {
            var tag = (Tag)control;
            object[] controls = new object[tag.Controls.Count];
            for (int i = 0; i < controls.Length; i++)
            {
                controls[i] = tag.Controls[i];
            }
            return controls;
        }

        /// <summary>
        /// For baseName "Form1" and Name "tag1", the key is "Form1.tag1.Text".
        /// </summary>
        public List<LanguageItem> LanguageItems(object control, string baseName)
        {
            var tag = (Tag)control;

            return new List<LanguageItem>()
                {
                    new LanguageItem(baseName + "." + tag.Name + ".Text",                    tag.Text)
                };
        }

        public string Name(object control)
        {
            var tag = (Tag)control;

            return tag.Name;
        }

        /// <summary>
        /// This returns the constant false.
        /// </summary>
        public bool ExtendBaseName()
        {
            return false;
        }
    }
}
