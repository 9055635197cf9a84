/*
 * Helpers for DotNetBar controls: a random selection in a ComboBoxEx, and a batch action over the
 * checked rows of a SuperGrid.
 */
using ControlLibDNB;
using DevComponents.DotNetBar.Controls;
using DevComponents.DotNetBar.SuperGrid;
using BeldaNix.ExtensionMgr.Properties;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace BeldaNix.ExtensionMgr.Utils
{
    internal class UIHelper
    {

        /// <summary>
        /// 随机选中值
        /// </summary>
        /// <param name="control"></param>
        public static void ComboboxExRandomSelectedItem(ComboBoxEx cbb)
        {
            // A null combo box or an empty item list leaves the selection unchanged.
            if (cbb != null && cbb.Items.Count > 0)
                cbb.SelectedIndex = CommonLib.RandomHelper.GetRandomValue(cbb.Items.Count);
        }


        /// <summary>
        /// 批量操作（按多行选中状态）
        /// </summary>
        /// <param name="sgc">超级表控件</param>
        /// <param name="column">指定列的值为参数，默认ID列</param>
        /// <param name="action">操作的委托</param>
        /// <param name="msg">未找到选中行时，提示的消息, 如果消息为空，则不提示</param>
        public static void BatchOperate(SuperGridControl sgc, string column = "ID", Action<List<string>> action = null, string msg = null)
        {
            // A null grid or a null action ends the call silently, even when a message is given.
            if (sgc == null) return;
            if (action == null) return;
            // An empty column name falls back to "ID", the same as the default.
            if (string.IsNullOrEmpty(column)) column = "ID";

            // Collects the given column's value from every checked row and passes the whole list
            // to the action in one call.
            var list = sgc.GetCheckedRowIDs(column);
            if (list != null && list.Count > 0)
            {
                action(list);
            }
            else
            {
                // With no checked rows, a null or empty msg means nothing is shown.
                if (!string.IsNullOrEmpty(msg))
                    MessageBox.Show(msg);
            }
        }

    }
}
