/*
 * Treats a StatusStrip as a container for its items: no text of its own is translated or listed,
 * and Controls copies each entry of Items, in order, into a new array. Name is the strip's Name.
 */
using System.Collections.Generic;
using System.Windows.Forms;

namespace MultiLanguage.SystemControls
{

    internal class MultilingualStatusStrip : IMultiLanguageControl
    {
        public void Change(object control, string baseName)
        {
            StatusStrip statusStrip = (StatusStrip)control;
        }

        public object[] Controls(object control, string baseName)
        {
            StatusStrip statusStrip = (StatusStrip)control;
            // A strip with no items gives a zero-length array, not null.
            var result = new object[statusStrip.Items.Count];
            for (int i = 0; i < result.Length; i++)
            {
                result[i] = statusStrip.Items[i];
            }
            return result;
        }

        public List<LanguageItem> LanguageItems(object control, string baseName)
        {
            StatusStrip statusStrip = (StatusStrip)control;
            return null;
        }

        public string Name(object control)
        {
            StatusStrip statusStrip = (StatusStrip)control;
            return statusStrip.Name;
        }

        public bool ExtendBaseName() => false;
    }
}
