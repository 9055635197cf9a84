/*
 * Adapts a TreeNode: its Text and ToolTipText are translated and exported, and Controls returns
 * its child nodes, so a tree is covered node by node starting from the roots the TreeView adapter
 * returns.
 */
using System.Collections.Generic;
using System.Windows.Forms;

namespace MultiLanguage.SystemControls
{
    class MultilingualTreeNode : IMultiLanguageControl
    {
        public void Change(object control, string baseName)
        {
            TreeNode tv = (TreeNode)control;
            // Each of the two properties is looked up by its current value and kept when GetText
            // returns null.
            string language = MultiLanguageManager.GetText(tv.Text);
            if (language != null)
                tv.Text = language;
            language = MultiLanguageManager.GetText(tv.ToolTipText);
            if (language != null)
                tv.ToolTipText = language;
        }
        /// <summary>
        /// Copies Nodes in order into a new array; a leaf node yields a zero-length array.
        /// </summary>
        public object[] Controls(object control, string baseName)
        {
            TreeNode tv = (TreeNode)control;
            object[] l = new object[tv.Nodes.Count];
            for (int i = 0; i < l.Length; i++)
            {
                l[i] = tv.Nodes[i];
            }
            return l;
        }
        /// <summary>
        /// Keys are built from the node's Name, e.g. Form1.nodeRoot.Text and
        /// Form1.nodeRoot.ToolTipText for baseName Form1 and Name nodeRoot.
        /// </summary>
        public List<LanguageItem> LanguageItems(object control, string baseName)
        {
            TreeNode tv = (TreeNode)control;
            return new List<LanguageItem>()
            {
                new LanguageItem(baseName + "." + tv.Name + ".Text", tv.Text),
                new LanguageItem(baseName + "." + tv.Name + ".ToolTipText", tv.ToolTipText)
            };
        }
        public string Name(object control)
        {
            TreeNode tv = (TreeNode)control;
            return tv.Name;
        }
        public bool ExtendBaseName()
        {
            return false;
        }
    }
}
