/*
 * Mirrors Windows Forms layouts horizontally. ControlReverse swaps Left and Right docking; for
 * undocked controls it swaps left and right anchors and reflects X within the parent, then
 * recurses into every child. FormReverse starts the walk one level below the form's direct
 * children. Each step is its own inverse, so reversing twice restores the layout if sizes are
 * unchanged.
 */
using System.Windows.Forms;
using System.Drawing;

namespace Multilingual
{
    /// <summary>
    /// Provides methods for UI layout, such as right to left inverting
    /// </summary>
    internal static class UILayout
    {
        /// <summary>
        /// Mirrors the form horizontally
        /// </summary>
        /// <param name="form">Form to be wrapped</param>
        internal static void FormReverse(Form form)
        {
            foreach (Control c in form.Controls)
            {
                // The form's direct children are never moved themselves; only their children are
                // reversed, and a direct child with no children is skipped.
                if (c.Controls == null || c.Controls.Count == 0) continue;

                foreach (Control c2 in c.Controls)
                {
                    ControlReverse(c2);
                }
            }
        }

        /// <summary>
        /// Mirrors the control horizontally
        /// </summary>
        /// <param name="control">Control to be wrapped</param>
        internal static void ControlReverse(Control control)
        {
            if (control == null) return;

            // Top, Bottom and Fill docking are left alone, but the children of such controls are
            // still reversed below.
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
                // Only undocked controls get anchor and position changes, since docked ones are
                // placed by their Dock value.
                AnchorReverse(control.Anchor, control);
                LocationReverse(control, control.Parent);
            }

            // Recursion covers the whole subtree depth first, and each child is reflected within
            // this control, which is its parent.
            if (control.Controls != null)
            {
                foreach (Control c in control.Controls)
                {
                    ControlReverse(c);
                }
            }
        }

        /// <summary>
        /// Reverses the anchor values horizontally
        /// </summary>
        private static void AnchorReverse(AnchorStyles controlAnchor, Control control)
        {
            // Uses exact equality, not flag tests, so only the eight combinations below are
            // swapped; others such as Top alone, Left|Right or None are assigned back unchanged.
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

            // controlAnchor is a local copy of the enum, so nothing reaches the control until this
            // assignment.
            control.Anchor = controlAnchor;
        }

        /// <summary>
        /// Reverses the location value horizontally
        /// </summary>
        private static void LocationReverse(Control control, Control pControl)
        {
            // Reflects X about the parent's width: with parent width 400, X 10 and width 100, the
            // new X is 400 - 10 - 100 = 290. Y stays, and a control with no parent is not moved.
            if (pControl != null) control.Location = new Point(pControl.Width - control.Location.X - control.Width, control.Location.Y);
        }
    }
}
