/*
 * Translates an AntdUI Progress by its Text, copies its children into an object array, and exposes
 * one ".Text" entry keyed by base name and control name.
 */
using AntdUI;
using MultiLanguage;
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace MultiLanguage4AntdUI
{
    //进度条
    /// <summary>
    /// 多语言化Progress(Progress:进度条)
    /// </summary>
    class MultilingualProgress : IMultiLanguageControl
    {
        /// <summary>
        /// The Text is replaced only when GetText returns non-null. Passing anything other than a
        /// Progress throws at the cast.
        /// </summary>
        public void Change(object control, string baseName)
        {
            var progress = (Progress)control;

            string textTL = MultiLanguageManager.GetText(progress.Text);
            if (textTL != null)
                progress.Text = textTL;
        }

        /// <summary>
        /// The array length equals Controls.Count, so a Progress without children yields an empty
        /// array.
        /// </summary>
        public object[] Controls(object control, string baseName)
        {
            var progress = (Progress)control;
            object[] controls = new object[progress.Controls.Count];
            for (int i = 0; i < controls.Length; i++)
            {
                controls[i] = progress.Controls[i];
            }
            return controls;
        }

        /// <summary>
        /// For baseName "Form1" and Name "progress1", the key is "Form1.progress1.Text", paired
        /// with the current Text.
        /// </summary>
        public List<LanguageItem> LanguageItems(object control, string baseName)
        {
            var progress = (Progress)control;

            return new List<LanguageItem>()
                {
                    new LanguageItem(baseName + "." + progress.Name + ".Text", progress.Text)
                };
        }

        public string Name(object control)
        {
            var progress = (Progress)control;

            return progress.Name;
        }

        /// <summary>
        /// This gives false on every call.
        /// </summary>
        public bool ExtendBaseName()
        {
            return false;
        }
    }
}
