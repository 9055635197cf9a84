/*
 * Adapts a TreeView by translating only its font. Node text is handled through the root nodes that
 * Controls returns, not here.
 */
using System.Collections.Generic;
using System.Windows.Forms;

namespace Multilingual.SystemControls
{
    public class MultilingualTreeView : IMultilingualControl
    {

        public void Change(object control, string baseName)
        {
            TreeView ctrl = (TreeView)control;
            // The key follows the same baseName.controlName.Font pattern as the other wrappers, so
            // a missing entry keeps the current font.
            System.Drawing.Font reverse = MultilingualManager.GetFont(baseName + "." + ctrl.Name + ".Font");
            if (reverse != null)
                ctrl.Font = reverse;
        }


        public object[] Controls(object control, string baseName)
        {
            TreeView ctrl = (TreeView)control;
            // Returns just the root nodes; their descendants come from each node's own children.
            object[] ctrls = new object[ctrl.Nodes.Count];
            for (int i = 0; i < ctrls.Length; i++)
            {
                ctrls[i] = ctrl.Nodes[i];
            }

            return ctrls;
        }


        public List<LanguageItem> LanguageItems(object control, string baseName)
        {
            TreeView ctrl = (TreeView)control;
            return new List<LanguageItem>
            {
                new LanguageItem(baseName + "." + ctrl.Name + ".Font", ctrl.Font),
            };
        }


        public string Name(object control)
        {
            TreeView ctrl = (TreeView)control;
            return ctrl.Name;
        }


        public bool ExtendBaseName() { return false; }
    }
}
