/*
 * Show takes a control and a message; its empty body returns at once.
 */
using System.Windows.Forms;

namespace BeldaNix.ExtensionMgr.Utils
{
    internal class MessageBoxAntdUI
    {
        public static void Show(Control control, string msg)
        {
        }

    }
}
