/*
 * Mirrors a form's layout horizontally. Docking to Left and Right is swapped. Undocked controls
 * get their one-sided anchors swapped and their X position reflected inside the parent, and every
 * nested control is visited recursively. Each swap undoes itself, so running the reversal twice
 * restores the original layout as long as the parent widths are unchanged.
 */
using System.Windows.Forms;

namespace MultiLanguage
{
    internal static class UILayout
    {
        /// <summary>
        /// Starts from the children of the form's direct children. The top-level controls keep
        /// their own Dock, Anchor and Location, and a top-level control without children is skipped
        /// entirely.
        /// </summary>
        internal static void FormReverse(Form form)
        {
            foreach (Control tlpContorl in form.Controls)
            {
                if (tlpContorl.Controls == null || tlpContorl.Controls.Count == 0)
                    continue;
                foreach (Control control in tlpContorl.Controls)
                {
                    ControlReverse(control);
                }
            }
        }

        internal static void ControlReverse(Control control)
        {
            if (control == null)
                return;
            // Fill, Top and Bottom docking leave the control where it is, but its children are
            // still visited below.
            if (control.Dock == DockStyle.Right)
            {
                control.Dock = DockStyle.Left;
            }
            else if (control.Dock == DockStyle.Left)
            {
                control.Dock = DockStyle.Right;
            }
            else if (control.Dock == DockStyle.None)
            {
                // Only undocked controls are moved; docked ones are placed by their parent's
                // layout.
                AnchorReverse(control.Anchor, control);
                LocationReverse(control, control.Parent);
            }
            if (control.Controls != null)
            {
                foreach (Control ctrhis in control.Controls)
                {
                    ControlReverse(ctrhis);
                }
            }
        }

        /// <summary>
        /// Only anchors tied to exactly one of Left or Right are swapped. Combinations holding both
        /// sides, or neither side, are already symmetric and are written back unchanged.
        /// </summary>
        private static void AnchorReverse(AnchorStyles controlAnchor, Control control)
        {
            if (controlAnchor == AnchorStyles.Left)
            {
                controlAnchor = AnchorStyles.Right;
            }
            else if (controlAnchor == AnchorStyles.Right)
            {
                controlAnchor = AnchorStyles.Left;
            }
            else if (controlAnchor == (AnchorStyles.Top | AnchorStyles.Left))
            {
                controlAnchor = (AnchorStyles.Top | AnchorStyles.Right);
            }
            else if (controlAnchor == (AnchorStyles.Bottom | AnchorStyles.Left))
            {
                controlAnchor = (AnchorStyles.Bottom | AnchorStyles.Right);
            }
            else if (controlAnchor == (AnchorStyles.Top | AnchorStyles.Right))
            {
                controlAnchor = (AnchorStyles.Top | AnchorStyles.Left);
            }
            else if (controlAnchor == (AnchorStyles.Bottom | AnchorStyles.Right))
            {
                controlAnchor = (AnchorStyles.Bottom | AnchorStyles.Left);
            }
            else if (controlAnchor == (AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left))
            {
                controlAnchor = (AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Right);
            }
            else if (controlAnchor == (AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Right))
            {
                controlAnchor = (AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left);
            }
            else if (controlAnchor == (AnchorStyles.Bottom | AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right))
            {
                //不变
            }
            else if (controlAnchor == AnchorStyles.Bottom)
            {
                //不变
            }
            else if (controlAnchor == AnchorStyles.Top)
            {
                //不变
            }
            else if (controlAnchor == AnchorStyles.None)
            {
                //控件没有Anchor，不变。
            }
            else
            {
                //不变
                //其他不对称的Anchor方式，保持原样不变。
            }
            control.Anchor = controlAnchor;
        }

        private static void LocationReverse(Control control, Control pControl)
        {
            // Reflects the control inside the parent's full Width. A control 100 wide at X 20 in a
            // parent 400 wide moves to 400 - 20 - 100 = 280, so its 20-pixel gap now sits on the
            // right. Y is unchanged, and a control with no parent is not moved.
            if (pControl != null)
                control.Location = new System.Drawing.Point(pControl.Width - control.Location.X - control.Width, control.Location.Y);
        }
    }
}
