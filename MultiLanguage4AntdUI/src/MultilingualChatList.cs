/*
 * Adapts the ChatList control from the AntdUI.Chat namespace to IMultiLanguageControl. Change
 * replaces its Text from MultiLanguageManager.GetText, LanguageItems reports that Text under a
 * dotted key, and Controls returns its direct children.
 */
using AntdUI;
using AntdUI.Chat;
using MultiLanguage;
using System.Collections.Generic;
using System.Windows.Forms;

namespace MultiLanguage4AntdUI
{
    class MultilingualChatList : IMultiLanguageControl
    {
        public void Change(object control, string baseName)
        {
            ChatList chatList = (ChatList)control;
            // If GetText returns null, the chat list keeps its existing Text. Otherwise, the
            // returned string overwrites it.
            string text = MultiLanguageManager.GetText(chatList.Text); if (text != null) chatList.Text = text;

        }
        public object[] Controls(object control, string baseName)
        {
            ChatList chatList = (ChatList)control;
            object[] controls = new object[chatList.Controls.Count];
            for (int i = 0; i < controls.Length; i++)
            {
                controls[i] = chatList.Controls[i];
            }
            return controls;
        }
        public List<LanguageItem> LanguageItems(object control, string baseName)
        {
            ChatList chatList = (ChatList)control;
            return new List<LanguageItem>
            {
                new LanguageItem(baseName + "." + chatList.Name + ".Text", chatList.Text)
            };
        }
        public string Name(object control)
        {
            ChatList chatList = (ChatList)control;
            return chatList.Name;
        }
        public bool ExtendBaseName() { return false; }
    }
}
