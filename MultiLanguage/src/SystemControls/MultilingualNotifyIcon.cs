/*
 * Translates the three strings of a NotifyIcon: its tooltip Text, BalloonTipText and
 * BalloonTipTitle. Change looks up and replaces each one on its own. LanguageItems gives one key
 * for each string, in that order. Controls returns null.
 */
using System.Collections.Generic;
using System.Windows.Forms;

namespace MultiLanguage.SystemControls
{

    internal class MultilingualNotifyIcon : IMultiLanguageControl
    {
        public void Change(object control, string baseName)
        {
            var MultilingualNotifyIcon = (NotifyIcon)control;
            // A null lookup leaves that one string unchanged and does not skip the others.
            var result = MultiLanguageManager.GetText(MultilingualNotifyIcon.Text);
            if (result != null)
                MultilingualNotifyIcon.Text = result;
            result = MultiLanguageManager.GetText(MultilingualNotifyIcon.BalloonTipText);
            if (result != null)
                MultilingualNotifyIcon.BalloonTipText = result;
            result = MultiLanguageManager.GetText(MultilingualNotifyIcon.BalloonTipTitle);
            if (result != null)
                MultilingualNotifyIcon.BalloonTipTitle = result;
        }

        public object[] Controls(object control, string baseName)
        {
            return null;
        }

        public List<LanguageItem> LanguageItems(object control, string baseName)
        {
            var MultilingualNotifyIcon = (NotifyIcon)control;
            return new List<LanguageItem>
            {
                new LanguageItem($"{baseName}.{ Name( MultilingualNotifyIcon)}.Text", MultilingualNotifyIcon.Text),
                new LanguageItem($"{baseName}.{ Name(MultilingualNotifyIcon)}.BalloonTipText", MultilingualNotifyIcon.BalloonTipText),
                new LanguageItem($"{baseName}.{ Name(MultilingualNotifyIcon)}.BalloonTipTitle",MultilingualNotifyIcon.BalloonTipTitle)
            };
        }

        public string Name(object control)
        {
            var MultilingualNotifyIcon = (NotifyIcon)control;
            // Name is the fixed string notifyIcon and is not read from the component, so the keys
            // are {baseName}.notifyIcon.Text, .BalloonTipText and .BalloonTipTitle for every
            // notify icon under the same baseName.
            return "notifyIcon";
        }

        public bool ExtendBaseName() => false;
    }
}
