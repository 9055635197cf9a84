using MultiLanguage;
using System.Collections.Generic;

namespace MultiLanguage4AntdUI
{
    //-----------------------------多语言类--------------------------------------//

    class MultilingualInput : IMultiLanguageControl
    {
        /// <summary>
        /// Only the placeholder is translated. The lookup is keyed by the current placeholder text,
        /// and baseName is not used here.
        /// </summary>
        public void Change(object control, string baseName)
        {
            // The cast throws InvalidCastException for any other type, so this handler must only
            // be paired with AntdUI.Input.
            AntdUI.Input lable = (AntdUI.Input)control;

            var text = MultiLanguageManager.GetText(lable.PlaceholderText);
            // Null means no translation was found, and the existing text is kept unchanged.
            if (text != null)
            {
                lable.PlaceholderText = text;
            }
        }

        /// <summary>
        /// Hands back the child controls so they can be visited in turn. A control with no children
        /// gives an empty array.
        /// </summary>
        public object[] Controls(object control, string baseName)
        {
            AntdUI.Input lable = (AntdUI.Input)control;

            object[] ctrls = new object[lable.Controls.Count];
            for (int i = 0; i < ctrls.Length; i++)
            {
                ctrls[i] = lable.Controls[i];
            }

            return ctrls;
        }

        public List<LanguageItem> LanguageItems(object control, string baseName)
        {
            AntdUI.Input lable = (AntdUI.Input)control;

            // Key example: baseName "Main" and Name "txtUser" give "Main.txtUser.PlaceholderText".
            // Two controls with the same name under one base name produce the same key.
            return new List<LanguageItem>
            {
                new LanguageItem(baseName+ "."+lable.Name+".PlaceholderText", lable.PlaceholderText),
            };
        }

        public string Name(object control)
        {
            AntdUI.Input lable = (AntdUI.Input)control;
            return lable.Name;
        }

        public bool ExtendBaseName()
        {
            return false;
        }
    }

    class MultilingualDropdown : IMultiLanguageControl
    {
        /// <summary>
        /// For a Dropdown only the Text caption is translated.
        /// </summary>
        public void Change(object control, string baseName)
        {
            AntdUI.Dropdown lable = (AntdUI.Dropdown)control;

            var text = MultiLanguageManager.GetText(lable.Text);
            if (text != null)
            {
                lable.Text = text;
            }
        }

        public object[] Controls(object control, string baseName)
        {
            AntdUI.Dropdown lable = (AntdUI.Dropdown)control;

            object[] ctrls = new object[lable.Controls.Count];
            for (int i = 0; i < ctrls.Length; i++)
            {
                ctrls[i] = lable.Controls[i];
            }

            return ctrls;
        }

        public List<LanguageItem> LanguageItems(object control, string baseName)
        {
            AntdUI.Dropdown lable = (AntdUI.Dropdown)control;

            return new List<LanguageItem>
            {
                new LanguageItem(baseName+ "."+lable.Name+".Text", lable.Text),
            };
        }

        public string Name(object control)
        {
            AntdUI.Dropdown lable = (AntdUI.Dropdown)control;
            return lable.Name;
        }

        public bool ExtendBaseName()
        {
            return false;
        }
    }

    class MultilingualSelectMultiple : IMultiLanguageControl
    {
        public void Change(object control, string baseName)
        {
            AntdUI.SelectMultiple myControl = (AntdUI.SelectMultiple)control;

            // Text and placeholder are looked up separately, so one may be replaced while the
            // other stays as it was.
            string text = MultiLanguageManager.GetText(myControl.Text);
            if (text != null) myControl.Text = text;

            text = MultiLanguageManager.GetText(myControl.PlaceholderText);
            if (text != null) myControl.PlaceholderText = text;
        }

        public object[] Controls(object control, string baseName)
        {
            AntdUI.SelectMultiple myControl = (AntdUI.SelectMultiple)control;

            object[] ctrls = new object[myControl.Controls.Count];
            for (int i = 0; i < ctrls.Length; i++)
            {
                ctrls[i] = myControl.Controls[i];
            }
            
            return ctrls;
        }

        public List<LanguageItem> LanguageItems(object control, string baseName)
        {
            AntdUI.SelectMultiple myControl = (AntdUI.SelectMultiple)control;

            return new List<LanguageItem>
            {
                new LanguageItem(baseName+ "."+myControl.Name+".Text", myControl.Text),
                new LanguageItem(baseName+ "."+myControl.Name+".PlaceholderText", myControl.PlaceholderText),
            };
        }

        public string Name(object control)
        {
            AntdUI.SelectMultiple myControl = (AntdUI.SelectMultiple)control;
            return myControl.Name;
        }

        public bool ExtendBaseName()
        {
            return false;
        }
    }

    class MultilingualSegmented : IMultiLanguageControl
    {
        public void Change(object control, string baseName)
        {
            AntdUI.Segmented myControl = (AntdUI.Segmented)control;

            // A null item collection is skipped rather than treated as an error.
            if (myControl.Items != null)
            {
                foreach (var item in myControl.Items)
                {
                    // Each item is looked up by its own current text. Two items with equal text
                    // get the same translation.
                    var text = MultiLanguageManager.GetText(item.Text);
                    if (text != null) item.Text = text;
                }
            }
        }

        public object[] Controls(object control, string baseName)
        {
            AntdUI.Segmented myControl = (AntdUI.Segmented)control;

            object[] ctrls = new object[myControl.Controls.Count];
            for (int i = 0; i < ctrls.Length; i++)
            {
                ctrls[i] = myControl.Controls[i];
            }

            return ctrls;
        }

        public List<LanguageItem> LanguageItems(object control, string baseName)
        {
            AntdUI.Segmented myControl = (AntdUI.Segmented)control;

            List<LanguageItem> items = new List<LanguageItem>();

            if (myControl.Items != null)
            {
                // Keys are by position, e.g. "Main.seg1.Items0", "Main.seg1.Items1", with no dot
                // before the index. Adding, removing or reordering items shifts every later key.
                int index = 0;
                foreach (var item in myControl.Items)
                {
                    items.Add(new LanguageItem(string.Format("{0}.{1}.Items{2}", baseName, myControl.Name, index++), item.Text));
                }
            }

            // The list is empty when Items is null.
            return items;
        }

        public string Name(object control)
        {
            AntdUI.Segmented myControl = (AntdUI.Segmented)control;
            return myControl.Name;
        }

        public bool ExtendBaseName()
        {
            return false;
        }
    }

    class MultilingualPanel : IMultiLanguageControl
    {
        public void Change(object control, string baseName)
        {
            AntdUI.Panel myControl = (AntdUI.Panel)control;

            var text = MultiLanguageManager.GetText(myControl.Text);
            if (text != null)
            {
                myControl.Text = text;
            }
        }

        public object[] Controls(object control, string baseName)
        {
            AntdUI.Panel myControl = (AntdUI.Panel)control;

            object[] ctrls = new object[myControl.Controls.Count];
            for (int i = 0; i < ctrls.Length; i++)
            {
                ctrls[i] = myControl.Controls[i];
            }

            return ctrls;
        }

        public List<LanguageItem> LanguageItems(object control, string baseName)
        {
            AntdUI.Panel myControl = (AntdUI.Panel)control;

            return new List<LanguageItem>
            {
                new LanguageItem(baseName+ "."+myControl.Name+".Text", myControl.Text),
            };
        }

        public string Name(object control)
        {
            AntdUI.Panel myControl = (AntdUI.Panel)control;
            return myControl.Name;
        }

        public bool ExtendBaseName()
        {
            return false;
        }
    }
}
