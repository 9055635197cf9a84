/*
 * Translates the values of a string-to-string dictionary in place, keyed by its own keys. Change
 * looks up baseName.Dictionary.<key>.Text for each key and overwrites the value only when a text
 * is found. LanguageItems emits the same keys paired with the current values.
 */
using System.Collections.Generic;
using System.Linq;

namespace Multilingual.SystemControls
{
    public class MultilingualDictionary : IMultilingualControl
    {
        #region IMultilingualControl Members

        public void Change(object control, string baseName)
        {
            Dictionary<string, string> d = (Dictionary<string, string>)control;

            // Copying the keys first means the loop never enumerates the dictionary it is writing
            // to.
            List<string> keys = d.Keys.ToList();
            foreach (string s in keys)
            {
                string value = MultilingualManager.GetText(baseName + ".Dictionary." + s + ".Text");

                if (value != null)
                    d[s] = value;
            }
        }

        public object[] Controls(object control, string baseName)
        {
            return null;
        }        

        public List<LanguageItem> LanguageItems(object control, string baseName)
        {
            Dictionary<string, string> d = (Dictionary<string, string>)control;

            return d.Select(ss => new LanguageItem(baseName + ".Dictionary." + ss.Key + ".Text", ss.Value)).ToList();
        }

        public string Name(object control)
        {
            return "Dictionary";
        }

        public bool ExtendBaseName()
        {
            return false;
        }

        #endregion
    }
}
