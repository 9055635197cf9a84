/*
 * Translates an AntdUI.Chat MsgList by its Text, lists its children as an object array, and
 * reports one ".Text" entry keyed by base name and control name.
 */
using AntdUI;
using AntdUI.Chat;
using MultiLanguage;
using System.Collections.Generic;
using System.Windows.Forms;

namespace MultiLanguage4AntdUI
{
    //聊天框
    /// <summary>
    /// 多语言化MsgList(MsgList:聊天框)
    /// </summary>
    class MultilingualMsgList : IMultiLanguageControl
    {
        /// <summary>
        /// A null result from GetText leaves the current Text in place. A non-MsgList argument
        /// fails the cast.
        /// </summary>
        public void Change(object control, string baseName)
        {
            var msgList = (MsgList)control;

                        string textTL = MultiLanguageManager.GetText(msgList.Text);
            if (textTL != null)
                msgList.Text = textTL;
        }

        /// <summary>
        /// The array copies Controls by index, so its length equals Controls.Count and is zero for
        /// no children.
        /// </summary>
        public object[] Controls(object control, string baseName)
        {
            var msgList = (MsgList)control;
            object[] controls = new object[msgList.Controls.Count];
            for (int i = 0; i < controls.Length; i++)
            {
                controls[i] = msgList.Controls[i];
            }
            return controls;
        }

        /// <summary>
        /// For baseName "Chat" and Name "msgList1", the single key is "Chat.msgList1.Text".
        /// </summary>
        public List<LanguageItem> LanguageItems(object control, string baseName)
        {
            var msgList = (MsgList)control;

            return new List<LanguageItem>()
            {
                new LanguageItem(baseName + "." + msgList.Name + ".Text",msgList.Text)
            };
        }

        public string Name(object control)
        {
            var msgList = (MsgList)control;

            return msgList.Name;
        }

        /// <summary>
        /// The result is the constant false for any control.
        /// </summary>
        public bool ExtendBaseName()
        {
            return false;
        }
    }
}
