/*
 * Translates an AntdUI Tree by its Text, copies out its child controls, and reports one ".Text"
 * entry keyed by base name and control name.
 */
using AntdUI;
using MultiLanguage;
using System.Collections.Generic;
using System.Windows.Forms;

namespace MultiLanguage4AntdUI
{
    //Tree，树形控件
    class MultilingualTree : IMultiLanguageControl
    {
        /// <summary>
        /// The current Text is the lookup key, and a null translation keeps it. A non-Tree argument
        /// throws at the cast.
        /// </summary>
        public void Change(object control, string baseName)
        {
            var tree = (Tree)control;

            string textTL = MultiLanguageManager.GetText(tree.Text);
            if (textTL != null)
                tree.Text = textTL;
        }

        /// <summary>
        /// The array has one slot per entry in Controls, in order, and is empty when there are
        /// none.
        /// </summary>
        public object[] Controls(object control, string baseName)
        {
            var tree = (Tree)control;
            object[] controls = new object[tree.Controls.Count];
            for (int i = 0; i < controls.Length; i++)
            {
                controls[i] = tree.Controls[i];
            }
            return controls;
        }

        /// <summary>
        /// For baseName "Form1" and Name "tree1", the single key is "Form1.tree1.Text".
        /// </summary>
        public List<LanguageItem> LanguageItems(object control, string baseName)
        {
            var tree = (Tree)control;
            return new List<LanguageItem>()
                {
                    new LanguageItem(baseName + "." + tree.Name + ".Text",tree.Text)
                };
        }

        public string Name(object control)
        {
            var tree = (Tree)control;

            return tree.Name;
        }

        /// <summary>
        /// This returns false for every Tree.
        /// </summary>
        public bool ExtendBaseName()
        {
            return false;
        }
    }
}
