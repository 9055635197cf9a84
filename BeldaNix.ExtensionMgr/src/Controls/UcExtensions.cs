/*
 * Shows two grids of extension cards, the center list and the local list, each built from an
 * ExtensionHelper dictionary as UCExtensionItem controls placed three to a row. Init translates
 * the captions and builds both grids on its first call only. Adding an extension through the
 * AddExtension dialog, or removing one through a card's callback, rebuilds both grids.
 */
using AntdUI;
using ControlLibDNB;
using DevComponents.DotNetBar;
using BeldaNix.ExtensionMgr.Models;
using BeldaNix.ExtensionMgr.Utils;
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace BeldaNix.ExtensionMgr.Controls
{
    public partial class UcExtensions : UserControl
    {
        /// <summary>
        /// Set by Init so that the captions and grids are built only on the first call.
        /// </summary>
        private bool _inited = false;

        public UcExtensions()
        {
            InitializeComponent();
            this.Load += (s, e) =>
            {
                LanguageHelper.ChangeFont(this);
            };
        }

        public void Init()
        {
            if (!_inited)
            {
                SetLanguage();
                LoadExtensions();
                _inited = true;
            }
        }

        private void SetLanguage()
        {
            labelX3.Text = ("Local Extensions").Translate();
            labelX4.Text = ("Extension Center").Translate();
            btnAddLocalExtension.Text = "Add Extension".Translate();
        }

        private void LoadExtensions()
        {
            LoadExtensions(this.tlPanelExtensionCenter, ExtensionHelper.CenterExtensions);
            LoadExtensions(this.tlPanelLocalExtensions, ExtensionHelper.LocalExtensions, true);
        }

        /// <summary>
        /// Cards fill left to right and wrap after every third one: num is the column, rows is the
        /// row and cols is the running count. The height is 154 per started row, so 4 items give
        /// ((4-1)/3+1)*154 = 308. A null or empty dictionary shrinks the grid to 10.
        /// </summary>
        private void LoadExtensions(TableLayoutPanel tableLayoutPanel, Dictionary<string, ExtensionInfo> extensions, bool isLocalExtension = false)
        {
            // Clearing first lets this run again after adds and removals without duplicating
            // cards.
            tableLayoutPanel.Controls.Clear();
            if (extensions != null && extensions.Count > 0)
            {
                int rows = 0;
                int cols = 0;
                int num = 0;
                foreach (var item in extensions)
                {
                    var item1 = new UCExtensionItem(item.Key, isLocalExtension, item.Value.Name, item.Value.Description, item.Value.Icon, item.Value.Author, RemoveLocalExtension);
                    tableLayoutPanel.Controls.Add(item1, num++, rows);
                    cols += 1;
                    if (cols % 3 == 0)
                    {
                        rows += 1;
                        num = 0;
                    }
                }
                tableLayoutPanel.Height = (((cols - 1) / 3 + 1) * 154);
            }
            else
            {
                tableLayoutPanel.Height = 10;
            }
        }

        private void btnAddLocalExtension_Click(object sender, EventArgs e)
        {
            int result = 0;
            var addExtension = new AddExtension();
            // The dialog reports through this callback, and only a value of 1 is taken as a
            // successful add.
            addExtension.AcAddExtensionResult = (ret) =>
            {
                result = ret;
            };
            addExtension.ShowDialog(this);
            addExtension.Dispose();

            if (result == 1)
            {
                LoadExtensions();
                ToastNotificationHelper.Show(this, "Add success!", 2000, eToastPosition.MiddleCenter);
            }
        }

        /// <summary>
        /// Given to every card as its remove callback; after deleting, both grids are rebuilt.
        /// </summary>
        private void RemoveLocalExtension(string eid)
        {
            ExtensionHelper.RemoveLocalExtension(eid);
            LoadExtensions();
        }
    }
}
