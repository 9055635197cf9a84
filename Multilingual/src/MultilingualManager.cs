/*
 * Loads a CSV of name/type/value rows into a static table keyed by control path, answers text and
 * font lookups from that table, and walks a window's object tree through adapters registered per
 * type. Walk maps each object to the adapter of its nearest registered base type and visits it. It
 * then recurses into the children the adapter reports, plus any the form or user control supplies,
 * and lengthens the path with the adapter's name when the adapter asks for that. Apply uses the
 * visit to change controls, while GetLanguageItems and Export use it to collect items.
 * LoadLanguage replaces the whole table, and lookups return null until a file has been loaded.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Text;
using System.Windows.Forms;
using Multilingual.SystemControls;

namespace Multilingual
{
    /// <summary>
    /// The engine: loads a CSV language file (rows name, type "text"/"font", value), answers lookups by control
    /// path, and walks a window through the registered adapters to translate it or to export its items.
    /// </summary>
    public static class MultilingualManager
    {
        /// <summary>
        /// Keyed by the row's name. A later row with the same name overwrites an earlier one.
        /// </summary>
        private static readonly Dictionary<string, LanguageItem> Items = new Dictionary<string, LanguageItem>();

        /// <summary>
        /// Maps an exact type to its adapter. TryGetType climbs base types, so a subclass uses the
        /// adapter of its nearest registered ancestor.
        /// </summary>
        private static readonly Dictionary<Type, IMultilingualControl> ControlMapping = new Dictionary<Type, IMultilingualControl>();

        public static bool RightToLeft { get; private set; }

        /// <summary>
        /// A registration covers subclasses unless a more derived type is also registered. For
        /// example, SplitterPanel derives from Panel but has its own adapter here, and
        /// ToolStripStatusLabel overrides ToolStripLabel.
        /// </summary>
        static MultilingualManager()
        {
            RegisterControl(typeof(Form), new MultilingualForm());
            RegisterControl(typeof(CheckedListBox), new MultilingualCheckedListBox());
            RegisterControl(typeof(ComboBox), new MultilingualComboBox());
            RegisterControl(typeof(Dictionary<string, string>), new MultilingualDictionary());
            RegisterControl(typeof(MaskedTextBox), new MultilingualMaskedTextBox());
            RegisterControl(typeof(Panel), new MultilingualPanel());
            RegisterControl(typeof(SplitContainer), new MultilingualSplitContainer());
            RegisterControl(typeof(SplitterPanel), new MultilingualSplitterPanel());
            RegisterControl(typeof(TabControl), new MultilingualTabControl());
            RegisterControl(typeof(TabPage), new MultilingualTabPage());
            RegisterControl(typeof(TextBox), new MultilingualTextBox());
            RegisterControl(typeof(ToolStrip), new MultilingualToolStrip());
            RegisterControl(typeof(ToolStripButton), new MultilingualToolStripButton());
            RegisterControl(typeof(ToolStripComboBox), new MultilingualToolStripComboBox());
            RegisterControl(typeof(ToolStripDropDownButton), new MultilingualToolStripDropDownButton());
            RegisterControl(typeof(ToolStripLabel), new MultilingualToolStripLabel());
            RegisterControl(typeof(ToolStripProgressBar), new MultilingualToolStripProgressBar());
            RegisterControl(typeof(ToolStripSplitButton), new MultilingualToolStripSplitButton());
            RegisterControl(typeof(ToolStripStatusLabel), new MultilingualToolStripStatusLabel());
            RegisterControl(typeof(ToolStripTextBox), new MultilingualToolStripTextBox());
            RegisterControl(typeof(TreeView), new MultilingualTreeView());
            RegisterControl(typeof(TreeNode), new MultilingualTreeNode());
            RegisterControl(typeof(UserControl), new MultilingualUserControl());
        }

        public static void RegisterControl(Type controlType, IMultilingualControl control)
        {
            // The indexer replaces an existing adapter instead of throwing, so a caller can
            // override these defaults after the static constructor has run.
            ControlMapping[controlType] = control;
        }

        /// <summary>
        /// Loads a language file; right-to-left is on when the second dot part of its name is "rtl" (e.g. "ar.rtl.csv").
        /// </summary>
        public static void LoadLanguage(string path)
        {
            // Cleared first so that keys absent from the new file do not survive from the previous
            // language.
            Items.Clear();
            using (CSV csv = new CSV(path, Encoding.UTF8))
            {
                string[] row;
                while ((row = csv.ReadLine()) != null)
                {
                    // Rows with fewer than three cells are skipped silently. Cells after the third
                    // are ignored.
                    if (row.Length < 3) continue;
                    // Any type other than "font" in any letter case, including empty or misspelled
                    // text, becomes Text.
                    var type = "font".Equals(row[1], StringComparison.OrdinalIgnoreCase) ? LanguageItemType.Font : LanguageItemType.Text;
                    Items[row[0]] = new LanguageItem(row[0], row[2]) { LanguageItemType = type };
                }
            }
            // Example: "ar.rtl.csv" splits into ["ar","rtl","csv"], which has three parts with
            // "rtl" second, giving true. "rtl.csv" has only two parts and gives false, as does
            // "en.csv".
            string[] parts = Path.GetFileName(path).Split('.');
            RightToLeft = parts.Length > 2 && "rtl".Equals(parts[1], StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>The text for a control path, or null when the file has none.</summary>
        public static string GetText(string key)
        {
            // Also returns null when the key exists but holds a font row.
            return key != null && Items.TryGetValue(key, out var item) && item.LanguageItemType == LanguageItemType.Text ? item.Value : null;
        }

        /// <summary>The font for a control path, or null when the file has none.</summary>
        public static Font GetFont(string key)
        {
            // An empty font value counts as absent and is not parsed.
            return key != null && Items.TryGetValue(key, out var item) && item.LanguageItemType == LanguageItemType.Font && item.Value != ""
                ? LanguageItem.FontFromString(item.Value) : null;
        }

        /// <summary>Translates the window and everything under it.</summary>
        public static void Apply(string baseName, object form)
        {
            // Each visit gets the path built from the object's ancestors, not its own name. The
            // adapter forms the full key from it.
            Walk(baseName, form, (mlc, item, name) => mlc.Change(item, name));
        }

        /// <summary>Collects the window's items by control path.</summary>
        public static Dictionary<string, LanguageItem> GetLanguageItems(string baseName, object form)
        {
            var items = new Dictionary<string, LanguageItem>();
            Walk(baseName, form, (mlc, item, name) =>
            {
                // Items are collected parent before children, so a later duplicate name overwrites
                // an earlier one.
                foreach (var li in mlc.LanguageItems(item, name)) items[li.Name] = li;
            });
            return items;
        }

        /// <summary>
        /// Collects the window's items, lets the user filter them in FormFilter, and writes the kept ones as a CSV
        /// language file. Returns the items written, or null when the dialog was cancelled.
        /// </summary>
        public static Dictionary<string, LanguageItem> Export(string baseName, object form, string path)
        {
            // The dialog gets every collected item and returns the subset to write.
            var items = new FormFilter().ShowDialog(GetLanguageItems(baseName, form));
            if (items == null) return null;
            // The type is lowercased, so Font is written as "font", which LoadLanguage's
            // case-insensitive check reads back as a font row.
            using (CSV csv = new CSV(path, Encoding.UTF8, false))
            {
                foreach (var item in items.Values)
                    csv.WriteLine(item.Name, item.LanguageItemType.ToString().ToLower(), item.Value);
            }
            return items;
        }

        /// <summary>
        /// Depth-first and pre-order: an object is visited before any of its children.
        /// </summary>
        private static void Walk(string baseName, object item, Action<IMultilingualControl, object, string> visit)
        {
            // A null object, or one with no registered type in its ancestry, is skipped together
            // with everything under it.
            if (!TryGetType(item, out Type type)) return;
            IMultilingualControl mlc = ControlMapping[type];
            visit(mlc, item, baseName);

            var children = new List<object>();
            object[] subControls = mlc.Controls(item, baseName);
            if (subControls != null) children.AddRange(subControls);
            // The form interface is checked first, so an object implementing both interfaces
            // contributes only its form list.
            object[] extra = item is IMultilingualForm form ? form.MultilingualControls()
                : item is IMultilingualUserControl userControl ? userControl.MultilingualControls() : null;
            if (extra != null) children.AddRange(extra);

            // Example: with base "FormMain" and an adapter returning true and the name "panel1",
            // children get "FormMain.panel1". With false, they share "FormMain".
            string childBase = mlc.ExtendBaseName() ? baseName + "." + mlc.Name(item) : baseName;
            foreach (object child in children)
            {
                // An object that lists itself among its own children is not walked again from
                // here.
                if (child != item) Walk(childBase, child, visit);
            }
        }

        private static bool TryGetType(object item, out Type type)
        {
            // Climbs from the runtime type through BaseType until it reaches a registered type, or
            // null past object.
            type = item?.GetType();
            while (type != null && !ControlMapping.ContainsKey(type)) type = type.BaseType;
            return type != null;
        }
    }
}
