using AntdUI;
using MultiLanguage;
using System.Collections.Generic;

namespace MultiLanguage4AntdUI
{
    /// <summary>
    /// 多语言化Menu(Menu:菜单)
    /// </summary>
    class MultilingualMenu : IMultiLanguageControl
    {
        /// <summary>
        /// 改变默认语言
        /// </summary>
        /// <param name="control">控件对象</param>
        /// <param name="baseName">基础名</param>
        public void Change(object control, string baseName)
        {
            // Menu here is the AntdUI type imported by the using directive, and the cast throws
            // for any other object.
            var menu = (Menu)control;

            // The menu's own Text and each item's text are translated, looked up by their current
            // values; a null result keeps a text unchanged.
            string textTL = MultiLanguageManager.GetText(menu.Text);
            if (textTL != null)
                menu.Text = textTL;
            if (menu.Items != null)
            {
                foreach (var item in menu.Items)
                {
                    var text = MultiLanguageManager.GetText(item.Text);
                    if (text != null) item.Text = text;
                }
            }
        }

        /// <summary>
        /// 获取子控件
        /// </summary>
        /// <param name="control">控件对象</param>
        /// <param name="baseName">基础名</param>
        /// <returns>控件对象数组</returns>
        public object[] Controls(object control, string baseName)
        {
            var menu = (Menu)control;
            // Items are not controls, so this array holds only child controls and is empty when
            // there are none.
            object[] controls = new object[menu.Controls.Count];
            for (int i = 0; i < controls.Length; i++)
            {
                controls[i] = menu.Controls[i];
            }
            return controls;
        }

        /// <summary>
        /// 多语言词条
        /// </summary>
        /// <param name="control">控件对象</param>
        /// <param name="baseName">基础名</param>
        /// <returns>多语言词条列表</returns>
        public List<LanguageItem> LanguageItems(object control, string baseName)
        {
            var menu = (Menu)control;

            // Unlike the other adapters, entries are built from the top-level items, one per item,
            // and the result may be an empty list.
            List<LanguageItem> languageItems = new List<LanguageItem>();
            // A null or empty item collection yields an empty list instead of an exception.
            if (menu.Items != null && menu.Items.Count > 0)
            {
                for (int i=0;i<menu.Items.Count;i++)
                {
                    string textTL = menu.Items[i].Text;
                    // Null, empty or whitespace-only texts are skipped, so nothing untranslatable
                    // is reported.
                    if (textTL != null && !string.IsNullOrWhiteSpace(textTL))
                    {
                        // The suffix is the item's position in the collection, so skipped items
                        // leave gaps; for example, if item 1 is blank, the keys are
                        // "Form1.menu1.Item0" and "Form1.menu1.Item2". Reordering items changes
                        // their keys.
                        languageItems.Add(new LanguageItem(baseName + "." + menu.Name + ".Item" + i, textTL));
                    }
                }
            }

            return languageItems;
        }

        /// <summary>
        /// 控件名
        /// </summary>
        /// <param name="control">控件对象</param>
        /// <returns>控件名</returns>
        public string Name(object control)
        {
            var menu = (Menu)control;

            return menu.Name;
        }

        /// <summary>
        /// 是否拼接多语言
        /// </summary>
        /// <returns></returns>
        public bool ExtendBaseName()
        {
            // False reports that the menu's name is not to be joined onto the base name.
            return false;
        }
    }
}
