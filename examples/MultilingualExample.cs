using System;
using System.IO;
using System.Windows.Forms;
using Multilingual;

namespace Examples
{
    /// <summary>A small window of controls that 012 has adapters for, keyed by control path.</summary>
    public class DemoPathWindow : Form
    {
        public readonly ToolStripButton SaveButton = new ToolStripButton("Save") { Name = "save" };
        public readonly ToolStripLabel StatusLabel = new ToolStripLabel("Ready") { Name = "status" };
        public readonly TabPage Page = new TabPage("General") { Name = "general" };
        public readonly ComboBox Combo = new ComboBox { Name = "combo", Top = 10, Left = 10 };
        public readonly TreeView Tree = new TreeView { Name = "tree", Top = 40, Left = 10, Height = 80 };

        public DemoPathWindow()
        {
            Name = "DemoPathWindow";
            Text = "Main window";
            ClientSize = new System.Drawing.Size(360, 220);
            var strip = new ToolStrip { Name = "strip" };
            strip.Items.AddRange(new ToolStripItem[] { SaveButton, StatusLabel });
            Combo.Items.AddRange(new object[] { "First", "Second" });
            Tree.Nodes.Add(new TreeNode("Root") { Name = "root" });
            Page.Controls.AddRange(new Control[] { Combo, Tree });
            var tabs = new TabControl { Name = "tabs", Dock = DockStyle.Fill };
            tabs.TabPages.Add(Page);
            Controls.Add(tabs);
            Controls.Add(strip);
        }
    }

    public static partial class Program
    {
        /// <summary>multilingual &lt;csv file&gt;: shows the demo window translated from the file; when the file does
        /// not exist yet, collects the window's items, lets you filter them and writes the file.</summary>
        static int MultilingualWindow(string[] args)
        {
            var window = new DemoPathWindow();
            if (!File.Exists(args[0]))
            {
                var items = MultilingualManager.Export("Examples", window, args[0]);
                Console.WriteLine(items == null ? "cancelled" : items.Count + " items written to " + args[0]);
                return 0;
            }
            MultilingualManager.LoadLanguage(args[0]);
            window.Shown += (s, e) => MultilingualManager.Apply("Examples", window);
            Application.Run(window);
            return 0;
        }
    }
}
