/*
 * Adapts a single TreeNode, translating its text, tooltip and node font under baseName.nodeName
 * keys. Controls returns the node's child nodes, so a tree can be walked node by node with each
 * node's own keys.
 */
using System.Collections.Generic;
using System.Windows.Forms;

namespace Multilingual.SystemControls
{
    public class MultilingualTreeNode : IMultilingualControl
    {

        public void Change(object control, string baseName)
        {
            TreeNode ctrl = (TreeNode)control;
            string text = MultilingualManager.GetText(baseName + "." + ctrl.Name + ".Text");
            if (text != null)
                ctrl.Text = text;

            string toolTipText = MultilingualManager.GetText(baseName + "." + ctrl.Name + ".ToolTipText");
            if (toolTipText != null)
                ctrl.ToolTipText = toolTipText;

            System.Drawing.Font reverse = MultilingualManager.GetFont(baseName + "." + ctrl.Name + ".Font");
            if (reverse != null)
                ctrl.NodeFont = reverse;
        }


        public object[] Controls(object control, string baseName)
        {
            TreeNode ctrl = (TreeNode)control;
            // Only direct children are returned; calling this again on each child returns the
            // deeper levels.
            object[] ctrls = new object[ctrl.Nodes.Count];
            for (int i = 0; i < ctrls.Length; i++)
            {
                ctrls[i] = ctrl.Nodes[i];
            }

            return ctrls;
        }


        public List<LanguageItem> LanguageItems(object control, string baseName)
        {
            TreeNode ctrl = (TreeNode)control;
            return new List<LanguageItem>
            {
                new LanguageItem(baseName + "." + ctrl.Name + ".Text", ctrl.Text),
                new LanguageItem(baseName + "." + ctrl.Name + ".ToolTipText", ctrl.ToolTipText),
                new LanguageItem(baseName + "." + ctrl.Name + ".Font", ctrl.NodeFont),
            };
        }


        public string Name(object control)
        {
            TreeNode ctrl = (TreeNode)control;
            return ctrl.Name;
        }


        public bool ExtendBaseName() { return false; }
    }
}
