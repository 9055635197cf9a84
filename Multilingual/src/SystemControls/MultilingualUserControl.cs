/*
 * Translates a UserControl's Text and Font and mirrors its layout when the language is
 * right-to-left. Change applies text and font under baseName.<name>, then mirrors or unmirrors the
 * control once per direction change, tracking mirrored controls in a weak table. Controls passes
 * on the child controls. This handler alone among these returns true from ExtendBaseName.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Windows.Forms;

namespace Multilingual.SystemControls
{
    public class MultilingualUserControl : IMultilingualControl
    {
        // The user controls mirrored for the current right-to-left language.
        static readonly ConditionalWeakTable<UserControl, object> mirrored = new ConditionalWeakTable<UserControl, object>();

        #region IMultilingualControl Members

        public void Change(object control, string baseName)
        {
            UserControl uc = (UserControl)control;

            string t = MultilingualManager.GetText(baseName + "." + uc.Name + ".Text");
            if (t != null)
                uc.Text = t;

            System.Drawing.Font f = MultilingualManager.GetFont(baseName + "." + uc.Name + ".Font");
            if (f != null)
                uc.Font = f;

            // Mirroring runs once for a right-to-left language, and is undone for a left-to-right one.
            if (MultilingualManager.RightToLeft && !mirrored.TryGetValue(uc, out _))
            {
                // The table check guards against mirroring twice, because ControlReverse flips
                // dock, anchor and position and a second call would undo the first.
                uc.RightToLeft = RightToLeft.Yes;
                // Mirrors uc itself relative to its parent and then every descendant.
                UILayout.ControlReverse(uc);
                // Recorded only after mirroring. The weak table does not keep the control alive.
                mirrored.Add(uc, null);
            }
            else if (!MultilingualManager.RightToLeft && mirrored.Remove(uc))
            {
                // Remove returns true only for a control that was mirrored, so this undo runs once
                // per mirroring.
                uc.RightToLeft = RightToLeft.Inherit;
                // A second reverse restores the layout when sizes are unchanged: with parent width
                // 400, X 10 and width 100, the first pass gives X 290 and the second gives 10
                // again.
                UILayout.ControlReverse(uc);
            }
        }

        public object[] Controls(object control, string baseName)
        {
            UserControl uc = (UserControl)control;

            object[] c = new object[uc.Controls.Count];

            for (int i = 0; i < c.Length; i++)
            {
                c[i] = uc.Controls[i];
            }

            return c;
        }

        public List<LanguageItem> LanguageItems(object control, string baseName)
        {
            UserControl uc = (UserControl)control;
            return new List<LanguageItem>() { new LanguageItem(baseName + "." + uc.Name + ".Text", uc.Text), new LanguageItem(baseName + "." + uc.Name + ".Font", uc.Font) };
        }

        public string Name(object control)
        {
            UserControl uc = (UserControl)control;
            return uc.Name;
        }

        public bool ExtendBaseName()
        {
            return true;
        }

        #endregion
    }
}
