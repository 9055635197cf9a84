/*
 * Pulls candidate UI strings out of source text. A case-insensitive, multiline, singleline,
 * culture-invariant regex finds the matches. A fixed number of characters is cut from each end of
 * every match, and the rest is filtered and stored in the caller's dictionary. Its filter works
 * like MultiLanguageStatic's but never expands escape sequences.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace MultiLanguage
{
    public class TextRegexer
    {
        private TextRegexer(string pattern)
        {
            if (string.IsNullOrEmpty(pattern))
                throw new ArgumentNullException();
            _regex = new Regex(pattern, RegexOptions.IgnoreCase
                | RegexOptions.Multiline
                | RegexOptions.Singleline
                | RegexOptions.CultureInvariant);
        }

        /// <summary>
        /// before and after are the numbers of characters to strip from the start and end of each
        /// match, for example 1 and 1 to drop surrounding quotes. Negative values become 0.
        /// </summary>
        public TextRegexer(string pattern, int before, int after) :
            this(pattern)
        {
            _before = before >= 0 ? before : 0;
            _after = after >= 0 ? after : 0;
        }

        public void Matches(string text, Dictionary<string, string> values, bool useKeyAsValue = true)
        {
            if (!string.IsNullOrEmpty(text) && _regex != null)
            {
                // Any exception, such as a match shorter than before plus after, silently ends the
                // scan of this text. Entries already added stay in the dictionary.
                try
                {
                    var ms = _regex.Matches(text);
                    if (ms.Count > 0)
                    {
                        foreach (Match m in ms)
                        {
                            string v = m.Value;
                            // The end is cut first, then the start. With before and after both 1,
                            // a quoted Save of 6 characters becomes 5 characters and then just
                            // Save.
                            v = v.Substring(0, v.Length - _after);
                            v = v.Substring(_before);
                            if (CheckIsNotSpecialString(ref v))
                            {
                                if (values == null)
                                    values = new Dictionary<string, string>();
                                // The first occurrence of a text wins. When useKeyAsValue is
                                // false, the stored value is an empty string.
                                if (!values.ContainsKey(v))
                                    values.Add(v, useKeyAsValue ? v : "");
                            }
                        }
                    }
                }
                catch { }
            }
        }

        static readonly string[] _specialStringArr = { "`", "~", "@", "#", "%", "&", "*", "-", "—", "<", ">", "<<", ">>", "...", "···", "。。。" };

        static bool CheckIsNotSpecialString(ref string str)
        {
            if (string.IsNullOrEmpty(str))
            {
                return false;
            }
            str = str.Trim();
            if (!(str.Length > 0))
            {
                return false;
            }
            if (_specialStringArr.Contains(str))
            {
                return false;
            }
            if (IsNumeric(str))
            {
                return false;
            }
            return true;
        }

        static bool IsNumeric(string value)
        {
            return Regex.IsMatch(value, @"^[+-]?\d*[.]?\d*$");
        }

        private Regex _regex;
        private int _before;
        private int _after;
    }
}
