using System;
using System.Collections.Generic;
using System.Windows.Forms;
using MultiLanguage;

namespace Examples
{
    /// <summary>A small window of standard controls, translated by 011 when it is shown.</summary>
    public class DemoWindow : FormBase
    {
        public readonly Button Button = new Button { Name = "button", Text = "OK", Top = 40, Left = 10 };
        public readonly Label Label = new Label { Name = "label", Text = "Hello", Top = 70, Left = 10 };
        public readonly ToolStripMenuItem OpenItem = new ToolStripMenuItem("Open") { Name = "openItem" };
        public readonly ToolStripMenuItem FileMenu = new ToolStripMenuItem("File") { Name = "fileMenu" };
        public readonly TabPage Page = new TabPage("Page one") { Name = "page" };
        public readonly ComboBox Combo = new ComboBox { Name = "combo", Top = 10, Left = 10 };
        public readonly List<string> Texts = new List<string> { "Ready" };

        public DemoWindow()
        {
            Name = "DemoWindow";
            Text = "Main window";
            ClientSize = new System.Drawing.Size(360, 240);
            var menu = new MenuStrip { Name = "menu" };
            FileMenu.DropDownItems.Add(OpenItem);
            menu.Items.Add(FileMenu);
            Combo.Items.AddRange(new object[] { "Item A", "Item B" });
            // Set after the items are added, since index 0 on an empty list would throw.
            Combo.SelectedIndex = 0;
            Page.Controls.AddRange(new Control[] { Combo, Button, Label });
            var tabs = new TabControl { Name = "tabs", Dock = DockStyle.Fill };
            tabs.TabPages.Add(Page);
            // WinForms docks from the last-added control back. The menu, added after the tabs,
            // takes the top edge first, and the Fill tab control gets the rest.
            Controls.Add(tabs);
            Controls.Add(menu);
            MainMenuStrip = menu;
        }

        /// <summary>
        /// The window's own Texts list is returned, so strings added to Texts later are in it too.
        /// </summary>
        protected override List<string> MultiLanguageTextList() => Texts;
    }

    public static partial class Program
    {
        /// <summary>multilanguage &lt;language folder&gt; &lt;language&gt;: shows the demo window translated.</summary>
        static int MultiLanguageWindow(string[] args)
        {
            // As in antdui, a missing folder argument ends in exit code 1.
            MultiLanguageManager.Init(args[0]);
            string language = args.Length > 1 ? args[1] : "";
            MultiLanguageManager.SetLanguage(ref language);
            // Prints the language as SetLanguage left it, and whether it runs right to left.
            Console.WriteLine("language: " + language + (MultiLanguageManager.RightToLeft ? " (right to left)" : ""));
            Application.Run(new DemoWindow());
            return 0;
        }
    }
}
