/*
 * Holds the startup table of type handlers and the filter that decides whether a piece of text is
 * worth translating. Register pairs each supported Windows Forms type, plus List<string> and
 * Dictionary<string, string>, with a handler object that translates and lists the texts of that
 * type. IsNumeric and CheckIsNotSpecialString reject empty text, bare punctuation and numbers.
 * Text they accept is trimmed and may have escape sequences expanded.
 */
using System.Windows.Forms;
using System.Collections.Generic;
using MultiLanguage.SystemControls;
using System.Text.RegularExpressions;
using System.Linq;

namespace MultiLanguage
{
    internal static class MultiLanguageStatic
    {
        /// <summary>
        /// Each call hands a type and a fresh handler instance to
        /// MultiLanguageManager.RegisterControl. The manager decides how a live object is matched
        /// to an entry. Base and derived types are both listed, for example Panel and
        /// SplitterPanel, or ToolStrip and MenuStrip.
        /// </summary>
        public static void Register()
        {
            MultiLanguageManager.RegisterControl(typeof(Form), new MultilingualForm());
            MultiLanguageManager.RegisterControl(typeof(Button), new MultilingualButton());
            MultiLanguageManager.RegisterControl(typeof(CheckBox), new MultilingualCheckBox());
            MultiLanguageManager.RegisterControl(typeof(CheckedListBox), new MultilingualCheckedListBox());
            MultiLanguageManager.RegisterControl(typeof(ComboBox), new MultilingualComboBox());
            MultiLanguageManager.RegisterControl(typeof(ContextMenuStrip), new MultilingualContextMenuStrip());
            MultiLanguageManager.RegisterControl(typeof(ToolStripMenuItem), new MultilingualToolStripMenuItem());
            MultiLanguageManager.RegisterControl(typeof(DataGridView), new MultilingualDataGridView());
            MultiLanguageManager.RegisterControl(typeof(DataGridViewRow), new MultilingualDataGridViewRow());
            MultiLanguageManager.RegisterControl(typeof(DataGridViewColumn), new MultilingualDataGridViewColumn());
            MultiLanguageManager.RegisterControl(typeof(DataGridViewCell), new MultilingualDataGridViewCell());
            MultiLanguageManager.RegisterControl(typeof(DomainUpDown), new MultilingualDomainUpDown());
            MultiLanguageManager.RegisterControl(typeof(GroupBox), new MultilingualGroupBox());
            MultiLanguageManager.RegisterControl(typeof(Label), new MultilingualLabel());
            MultiLanguageManager.RegisterControl(typeof(LinkLabel), new MultilingualLinkLabel());
            MultiLanguageManager.RegisterControl(typeof(ListBox), new MultilingualListBox());
            MultiLanguageManager.RegisterControl(typeof(RadioButton), new MultilingualRadioButton());
            MultiLanguageManager.RegisterControl(typeof(ListView), new MultilingualListView());
            MultiLanguageManager.RegisterControl(typeof(ColumnHeader), new MultilingualListViewColumnHeader());
            MultiLanguageManager.RegisterControl(typeof(ListViewGroup), new MultilingualListViewGroup());
            MultiLanguageManager.RegisterControl(typeof(ListViewItem), new MultilingualListViewItem());
            MultiLanguageManager.RegisterControl(typeof(MenuStrip), new MultilingualMenuStrip());
            MultiLanguageManager.RegisterControl(typeof(NotifyIcon), new MultilingualNotifyIcon());
            MultiLanguageManager.RegisterControl(typeof(NumericUpDown), new MultilingualNumericUpDown());
            MultiLanguageManager.RegisterControl(typeof(PropertyGrid), new MultilingualPropertyGrid());
            MultiLanguageManager.RegisterControl(typeof(StatusStrip), new MultilingualStatusStrip());
            MultiLanguageManager.RegisterControl(typeof(ToolStripDropDownButton), new MultilingualToolStripDropDownButton());
            MultiLanguageManager.RegisterControl(typeof(ToolStripProgressBar), new MultilingualToolStripProgressBar());
            MultiLanguageManager.RegisterControl(typeof(ToolStripSplitButton), new MultilingualToolStripSplitButton());
            MultiLanguageManager.RegisterControl(typeof(ToolStripStatusLabel), new MultilingualToolStripStatusLabel());
            MultiLanguageManager.RegisterControl(typeof(ToolStripTextBox), new MultilingualToolStripTextBox());
            MultiLanguageManager.RegisterControl(typeof(TabControl), new MultilingualTabControl());
            MultiLanguageManager.RegisterControl(typeof(TabPage), new MultilingualTabPage());
            MultiLanguageManager.RegisterControl(typeof(Panel), new MultilingualPanel());
            MultiLanguageManager.RegisterControl(typeof(MaskedTextBox), new MultilingualMaskedTextBox());
            MultiLanguageManager.RegisterControl(typeof(TreeView), new MultilingualTreeView());
            MultiLanguageManager.RegisterControl(typeof(TreeNode), new MultilingualTreeNode());
            MultiLanguageManager.RegisterControl(typeof(ToolStrip), new MultilingualToolStrip());
            MultiLanguageManager.RegisterControl(typeof(ToolStripLabel), new MultilingualToolStripLabel());
            MultiLanguageManager.RegisterControl(typeof(ToolStripButton), new MultilingualToolStripButton());
            MultiLanguageManager.RegisterControl(typeof(ToolStripComboBox), new MultilingualToolStripComboBox());
            MultiLanguageManager.RegisterControl(typeof(UserControl), new MultilingualUserControl());
            MultiLanguageManager.RegisterControl(typeof(SplitterPanel), new MultilingualSplitterPanel());
            MultiLanguageManager.RegisterControl(typeof(SplitContainer), new MultilingualSplitContainer());
            // The two collection types are registered next to the controls, so plain string data
            // goes through the same handler mechanism.
            MultiLanguageManager.RegisterControl(typeof(List<string>), new SystemData.MultiLanguageList());
            MultiLanguageManager.RegisterControl(typeof(Dictionary<string, string>), new SystemData.MultiLanguageDictionary());
        }

        /// <summary>
        /// Every part of the pattern is optional: an optional sign, digits, at most one dot, then
        /// more digits. So "12", "-3.5", "4." and ".5" match, and so do "", "+" and ".". "1,000"
        /// and "1.2.3" do not match.
        /// </summary>
        internal static bool IsNumeric(string value)
        {
            return Regex.IsMatch(value, @"^[+-]?\d*[.]?\d*$");
        }

        /// <summary>
        /// These exact strings, compared after trimming, count as punctuation and are never offered
        /// for translation. "--" is not listed and is not numeric, so it passes.
        /// </summary>
        internal static string[] _specialStringArr = { "`", "~", "@", "#", "%", "&", "*", "-", "—", "<", ">", "<<", ">>", "...", "···", "。。。" };

        /// <summary>
        /// Returns true only for text that should be translated. The ref argument is trimmed in
        /// place before the later checks, so the caller sees the trimmed text even when false is
        /// returned. The length check must follow Trim, otherwise "   " would pass every test.
        /// </summary>
        public static bool CheckIsNotSpecialString(ref string str)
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
            // Anything IsNumeric accepts, such as "42" or "-0.5", is a value rather than a label.
            if (IsNumeric(str))
            {
                return false;
            }
            // Escape expansion runs when the text holds the two characters "\n".
            if (str.IndexOf("\\n") > -1)
            {
                System.Console.WriteLine(str);
                // Turns the literal two-character sequences \r, \n and \t into real control
                // characters, so a backslash-n typed between two words becomes a line break. \r
                // and \t are only expanded in text that also contains \n. A lone backslash-t, as
                // in "A\tB" typed literally, stays as typed.
                str = str.Replace("\\r", "\r").Replace("\\n", "\n").Replace("\\t", "\t");
            }
            return true;
        }
    }
}
