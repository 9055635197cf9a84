/*
 * Translates an AntdUI Steps by its Text, lists its child controls, and reports one ".Text" entry
 * keyed by base name and control name.
 */
using AntdUI;
using MultiLanguage;
using System.Collections.Generic;
using System.Windows.Forms;

namespace MultiLanguage4AntdUI
{
    //顺序，步骤条
    /// <summary>
    /// 多语言化Steps(Steps:步骤条)
    /// </summary>
    class MultilingualSteps : IMultiLanguageControl
    {
        /// <summary>
        /// A null result from GetText leaves the Text unchanged. A non-Steps argument fails at the
        /// cast.
        /// </summary>
        public void Change(object control, string baseName)
        {
            var steps = (Steps)control;

            string textTL = MultiLanguageManager.GetText(steps.Text);
            if (textTL != null)
                steps.Text = textTL;
        }

        /// <summary>
        /// The array has one slot per child in Controls order and is empty when there are none.
        /// </summary>
        public object[] Controls(object control, string baseName)
        {
            var steps = (Steps)control;
            object[] controls = new object[steps.Controls.Count];
            for (int i = 0; i < controls.Length; i++)
            {
                controls[i] = steps.Controls[i];
            }
            return controls;
        }

        /// <summary>
        /// For baseName "Form1" and Name "steps1", the key is "Form1.steps1.Text".
        /// </summary>
        public List<LanguageItem> LanguageItems(object control, string baseName)
        {
            var steps = (Steps)control;

            return new List<LanguageItem>()
                {
                    new LanguageItem(baseName + "." + steps.Name + ".Text",steps.Text)
                };
        }

        public string Name(object control)
        {
            var steps = (Steps)control;

            return steps.Name;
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
