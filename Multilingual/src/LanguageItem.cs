using System.ComponentModel;
using System.Drawing;

namespace Multilingual
{
    /// <summary>
    /// One exported entry: a control path (e.g. "base.form.button.Text") and its text, or its font written as text.
    /// </summary>
    public class LanguageItem
    {
        public LanguageItem(string name, string value)
        {
            Name = name;
            Value = value;
            LanguageItemType = LanguageItemType.Text;
        }

        public LanguageItem(string name, Font font)
        {
            Name = name;
            Value = font == null ? "" : FontToString(font);
            LanguageItemType = LanguageItemType.Font;
        }

        public string Name { get; set; }

        public string Value { get; set; }

        public LanguageItemType LanguageItemType { get; set; }

        /// <summary>The invariant text of a font, e.g. "Arial, 9pt, style=Bold", which FontFromString reads back.</summary>
        public static string FontToString(Font font) => TypeDescriptor.GetConverter(typeof(Font)).ConvertToInvariantString(font);

        public static Font FontFromString(string text) => (Font)TypeDescriptor.GetConverter(typeof(Font)).ConvertFromInvariantString(text);
    }
}
