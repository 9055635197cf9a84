/*
 * Lets the host register a translation function and a font-change action. Translate returns the
 * text unchanged and ChangeFont does nothing when none is registered. Null arguments are ignored,
 * so registration cannot be cleared. The properties translate on every read, so they follow
 * whichever function is registered at that moment.
 */
using System;
using System.Windows.Forms;

namespace BeldaNix.ExtensionMgr.Utils
{
    internal static class LanguageHelper
    {
        static Func<string, string> _funcTranslate;

        static Action<Control> _funcChangeFont;

        /// <summary>
        /// Each argument is checked separately, so one delegate can be replaced while the other
        /// keeps its earlier value.
        /// </summary>
        public static void SetTranslateFunc(Func<string, string> funcTranslate,Action<Control> funcChangeFont)
        {
            if (funcTranslate != null) _funcTranslate = funcTranslate;
            if(funcChangeFont!=null) _funcChangeFont = funcChangeFont;
        }

        /// <summary>
        /// Extension method, so callers can write "text".Translate().
        /// </summary>
        internal static string Translate(this string text)
        {
            if (_funcTranslate != null)
                return _funcTranslate.Invoke(text);
            return text;
        }

        internal static void ChangeFont(this Control parentControl)
        {
            _funcChangeFont?.Invoke(parentControl);
        }

        public static string OK => Translate("OK");
        public static string Cancel => Translate("Cancel");
        public static string Yes => Translate("Yes");
        public static string No => Translate("No");


        public static string Save => Translate("Save");
        public static string Add => Translate("Add");
        public static string Edit => Translate("Edit");
        public static string Delete => Translate("Delete");


        public static string Import => Translate("Import");
        public static string Export => Translate("Export");


        public static string Tips => Translate("Tips");
        public static string Error => Translate("Error");
        public static string Success => Translate("Success");



    }
}
