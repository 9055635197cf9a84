using System;
using System.Windows.Forms;
using MultiLanguage;
using MultiLanguage4AntdUI;

namespace Examples
{
    /// <summary>A WindowBase holding a few AntdUI controls, translated by 003 and 011 when it is first shown.</summary>
    public class DemoAntdWindow : WindowBase
    {
        public readonly AntdUI.Label Label = new AntdUI.Label { Name = "label", Text = "Hello", Top = 50, Left = 10 };
        public readonly AntdUI.Input Input = new AntdUI.Input { Name = "input", PlaceholderText = "Pick one", Top = 80, Left = 10 };
        public readonly AntdUI.Segmented Segmented = new AntdUI.Segmented { Name = "segmented", Top = 110, Left = 10, Size = new System.Drawing.Size(300, 40) };
        public readonly AntdUI.Tabs Tabs = new AntdUI.Tabs { Name = "tabs", Top = 160, Left = 10, Size = new System.Drawing.Size(300, 90) };
        public readonly AntdUI.TabPage Page = new AntdUI.TabPage { Name = "page", Text = "Tab one" };
        public readonly AntdUI.Label PageLabel = new AntdUI.Label { Name = "pageLabel", Text = "OK", Top = 10, Left = 10 };
        public readonly AntdUI.Collapse Collapse = new AntdUI.Collapse { Name = "collapse", Text = "Details", Top = 260, Left = 10, Size = new System.Drawing.Size(300, 60) };
        public readonly AntdUI.Label CollapseLabel = new AntdUI.Label { Name = "collapseLabel", Text = "Ready", Top = 25, Left = 10 };
        public readonly AntdUI.Menu Menu = new AntdUI.Menu { Name = "menu", Top = 50, Left = 330, Size = new System.Drawing.Size(150, 80) };

        public DemoAntdWindow()
        {
            Name = "DemoAntdWindow";
            Text = "Main window";
            FormTitle = "Main window";
            ClientSize = new System.Drawing.Size(500, 340);
            Segmented.Items.Add(new AntdUI.SegmentedItem { Text = "Item A" });
            Segmented.Items.Add(new AntdUI.SegmentedItem { Text = "Item B" });
            Page.Controls.Add(PageLabel);
            Tabs.Pages.Add(Page);
            Collapse.Controls.Add(CollapseLabel);
            Menu.Items.Add(new AntdUI.MenuItem("File"));
            Menu.Items.Add(new AntdUI.MenuItem("Open"));
            // Only the top-level controls are added here. PageLabel and CollapseLabel reach the
            // form through Tabs and Collapse.
            Controls.AddRange(new Control[] { Label, Input, Segmented, Tabs, Collapse, Menu });
        }
    }

    public static partial class Program
    {
        /// <summary>antdui &lt;language folder&gt; &lt;language&gt;: shows the AntdUI demo window translated.</summary>
        static int AntdUIWindow(string[] args)
        {
            // args[0] is required. Without it, the IndexOutOfRangeException reaches Main, which
            // prints it and returns 1.
            MultiLanguageManager.Init(args[0]);
            // Init, Register and SetLanguage all run before the window is built.
            MultiLanguage4AntdUIManager.Register();
            string language = args.Length > 1 ? args[1] : "";
            // SetLanguage takes the name by ref and may change it; the value printed is the one it
            // leaves.
            MultiLanguageManager.SetLanguage(ref language);
            Console.WriteLine("language: " + language);
            // Blocks until the window is closed; only then is 0 returned.
            Application.Run(new DemoAntdWindow());
            return 0;
        }
    }
}
