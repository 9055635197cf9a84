/*
 * Translates a TabPage's tab text and tooltip and exposes the controls on the page. LanguageItems
 * gives Text and then ToolTipText under the page's Name. Change translates each current string on
 * its own. Controls copies the page's direct children in collection order.
 */
using System.Collections.Generic;
using System.Windows.Forms;

namespace MultiLanguage.SystemControls
{

    internal class MultilingualTabPage : IMultiLanguageControl
    {
        public void Change(object control, string baseName)
        {
            TabPage tabPage = (TabPage)control;
            // Text and ToolTipText are checked separately, and a null result keeps that one
            // string.
            var result = MultiLanguageManager.GetText(tabPage.Text);
            if (result != null)
            {
                tabPage.Text = result;
            }
            result = MultiLanguageManager.GetText(tabPage.ToolTipText);
            if (result != null)
            {
                tabPage.ToolTipText = result;
            }
        }

        public object[] Controls(object control, string baseName)
        {
            TabPage tabPage = (TabPage)control;
            var result = new object[tabPage.Controls.Count];
            for (int i = 0; i < result.Length; i++)
            {
                result[i] = tabPage.Controls[i];
            }
            return result;
        }

        public List<LanguageItem> LanguageItems(object control, string baseName)
        {
            TabPage tabPage = (TabPage)control;
            return new List<LanguageItem>
            {
                new LanguageItem($"{baseName}.{ tabPage.Name}.Text",tabPage.Text),
                new LanguageItem($"{baseName}.{ tabPage.Name}.ToolTipText", tabPage.ToolTipText)
            };
        }

        public string Name(object control)
        {
            TabPage MultilingualTabPage = (TabPage)control;
            return MultilingualTabPage.Name;
        }

        public bool ExtendBaseName() => false;
    }
}
