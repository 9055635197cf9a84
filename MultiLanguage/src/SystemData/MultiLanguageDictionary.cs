/*
 * Exports each entry of a string-to-string dictionary as one item keyed
 * baseName.Dictionary.Key.Text. For example, baseName "Main" and key "Hello" give
 * "Main.Dictionary.Hello.Text".
 */
using System.Collections.Generic;
using System.Linq;

namespace MultiLanguage.SystemData
{
    internal class MultiLanguageDictionary : IMultiLanguageControl
    {
        public void Change(object control, string baseName)
        {
            Dictionary<string, string> dic = (Dictionary<string, string>)control;
        }

        public object[] Controls(object control, string baseName)
        {
            return null;
        }

        public List<LanguageItem> LanguageItems(object control, string baseName)
        {
            Dictionary<string, string> dic = (Dictionary<string, string>)control;
            return dic.Select(ss => new LanguageItem(baseName + ".Dictionary." + ss.Key + ".Text", ss.Value)).ToList();
        }

        public string Name(object control)
        {
            // The fixed name matches the "Dictionary" segment used inside every exported key.
            return "Dictionary";
        }

        public bool ExtendBaseName()
        {
            return false;
        }
    }
}
