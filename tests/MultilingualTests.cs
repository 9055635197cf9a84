/*
 * Tests the Multilingual library against the Examples demo window. A language CSV holds rows of
 * control path, kind and value; it is loaded, applied to a window, and checked on text, font, tree
 * nodes and right-to-left mirroring. Export and the older FormFilter_v1 are driven through their
 * modal filter dialogs by a callback that ticks rows and clicks buttons. CSV quoting is also
 * checked. Each test gets its own temp folder for language files. All tests share
 * LanguageFilter.txt beside the test host, which the constructor and Dispose delete.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using Examples;
using Multilingual;
using Xunit;

namespace Tests
{
    [Collection("winforms")]
    public class MultilingualTests : IDisposable
    {
        /// <summary>
        /// A fresh folder per instance, since xUnit builds a new instance for each test; the
        /// language files written here never collide between tests.
        /// </summary>
        readonly string dir = Path.Combine(Path.GetTempPath(), "ml012-" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// The filter dialogs save the keys left unticked here, and the next showing starts those
        /// keys unticked. That carry-over is checked in the FormFilter_v1 test.
        /// </summary>
        static readonly string FilterFile = Application.StartupPath + "/LanguageFilter.txt";

        public MultilingualTests()
        {
            Directory.CreateDirectory(dir);
            // Removes keys saved by an earlier test, so every dialog starts with all rows in their
            // default state.
            File.Delete(FilterFile);
        }

        public void Dispose() => File.Delete(FilterFile);

        /// <summary>
        /// Writes each row as one CSV line, key then kind then value, and returns the path so
        /// LoadLanguage can read it back.
        /// </summary>
        string WriteLanguage(string name, params string[][] rows)
        {
            var path = Path.Combine(dir, name);
            using (var csv = new CSV(path, Encoding.UTF8, false))
                foreach (var row in rows) csv.WriteLine(row);
            return path;
        }

        [Fact]
        public void A_window_is_translated_from_a_csv_file_by_control_path()
        {
            var german = WriteLanguage("de.csv",
                new[] { "Examples.DemoPathWindow.Text", "text", "Hauptfenster" },
                new[] { "Examples.DemoPathWindow.Font", "font", "Arial, 12pt, style=Bold" },
                new[] { "Examples.DemoPathWindow.save.Text", "text", "Speichern" },
                new[] { "Examples.DemoPathWindow.general.Text", "text", "Allgemein" },
                new[] { "Examples.DemoPathWindow.root.Text", "text", "Wurzel" });
            // After loading, lookups go by full key: a key with no row gives null text, and a text
            // row gives no font.
            MultilingualManager.LoadLanguage(german);
            Assert.False(MultilingualManager.RightToLeft);
            Assert.Null(MultilingualManager.GetText("Examples.DemoPathWindow.status.Text"));
            Assert.Null(MultilingualManager.GetFont("Examples.DemoPathWindow.Text"));

            var w = new DemoPathWindow();
            MultilingualManager.Apply("Examples", w);
            Assert.Equal("Hauptfenster", w.Text);
            Assert.Equal(12f, w.Font.Size);
            Assert.True(w.Font.Bold);
            Assert.Equal("Speichern", w.SaveButton.Text);
            // No row names the status label, so it keeps its designer text.
            Assert.Equal("Ready", w.StatusLabel.Text);
            Assert.Equal("Allgemein", w.Page.Text);
            Assert.Equal("Wurzel", w.Tree.Nodes[0].Text);
            Assert.Equal(RightToLeft.No, w.RightToLeft);

            // The German file left RightToLeft false; loading this file, named ar.rtl.csv, turns
            // it on.
            MultilingualManager.LoadLanguage(WriteLanguage("ar.rtl.csv", new[] { "Examples.DemoPathWindow.Text", "text", "النافذة" }));
            Assert.True(MultilingualManager.RightToLeft);
            MultilingualManager.Apply("Examples", w);
            Assert.Equal(RightToLeft.Yes, w.RightToLeft);
            Assert.True(w.RightToLeftLayout);

            // a second right-to-left language keeps the mirrored layout; a left-to-right one mirrors it back
            int mirroredLeft = w.Combo.Left;
            // Mirroring moves children horizontally, so the combo no longer sits at its designed
            // Left of 10.
            Assert.NotEqual(10, mirroredLeft);
            var panel = new UserControl { Name = "panel", Width = 200 };
            var inner = new Button { Left = 10, Width = 50 };
            panel.Controls.Add(inner);
            // Applying twice must mirror only once. Inner starts at Left 10 with Width 50 in a
            // 200-wide panel, so one mirror gives 200 - 10 - 50 = 140, and a second mirror would
            // bring it back to 10.
            MultilingualManager.Apply("Examples", panel);
            MultilingualManager.Apply("Examples", panel);
            // Re-applying the same right-to-left language to the already mirrored window leaves
            // the combo where it was.
            MultilingualManager.Apply("Examples", w);
            Assert.Equal((mirroredLeft, 140), (w.Combo.Left, inner.Left));
            // Going back to a left-to-right language mirrors once more, restoring Left 10 on both
            // the combo and the inner button and clearing RightToLeft.
            MultilingualManager.LoadLanguage(german);
            MultilingualManager.Apply("Examples", w);
            MultilingualManager.Apply("Examples", panel);
            Assert.Equal((RightToLeft.No, false, 10), (w.RightToLeft, w.RightToLeftLayout, w.Combo.Left));
            Assert.Equal((RightToLeft.No, 10), (panel.RightToLeft, inner.Left));
        }

        /// <summary>
        /// Searches the whole subtree by name. Single throws unless exactly one control matches,
        /// and the cast gives null for a control of another type.
        /// </summary>
        static T Find<T>(Control parent, string name) where T : class => parent.Controls.Find(name, true).Single() as T;

        [Fact]
        public void Export_filters_the_items_in_FormFilter_and_writes_the_kept_ones()
        {
            var path = Path.Combine(dir, "export.csv");
            Dictionary<string, LanguageItem> written = null;
            var reported = new List<string>();
            Ui.Run(() =>
            {
                var closer = Ui.CloseDialogsBesides<FormFilter>(reported);
                var timer = Ui.AnswerDialogs(DialogResult.None, dialog =>
                {
                    // The callback can be handed other dialogs, such as the message box; only the
                    // filter dialog is driven.
                    if (!(dialog is FormFilter)) return;
                    var tree = Find<TreeView>(dialog, "treeView1");
                    tree.Nodes[0].Checked = true; // shows every row under "Examples"
                    var filter = Find<UCFilter>(dialog, "ucFilter1");
                    // tick what is text AND whose name does not match the regex (case ignored); untick the rest
                    filter.chkFilterType.Checked = true;
                    filter.cmbType.SelectedIndex = 1; // text
                    filter.chkFilterName.Checked = true;
                    filter.cmbNameType.SelectedIndex = 1; // regex
                    filter.cmbNameFunc.SelectedIndex = 1; // does not contain
                    // An unbalanced group is not a valid regex. Clicking with it adds the single
                    // MessageBoxForm entry expected in reported.
                    filter.txtName.Text = "(";
                    filter.btnChecked.PerformClick(); // reported, and no row changes
                    // This pattern matches the status label's key despite the upper case, so that
                    // text row stays unticked. The Font row fails the text-kind test and is
                    // unticked as well.
                    filter.txtName.Text = @"\.STATUS\.";
                    filter.btnChecked.PerformClick();
                    Find<Button>(dialog, "btnOK").PerformClick();
                });
                // Export returns the items that stay ticked after OK and writes those same items
                // to path.
                written = MultilingualManager.Export("Examples", new DemoPathWindow(), path);
                timer.Dispose();
                closer.Dispose();
            });
            Assert.NotNull(written);
            Assert.Equal(new[] { "MessageBoxForm" }, reported);
            Assert.All(written.Values, item => Assert.Equal(LanguageItemType.Text, item.LanguageItemType));
            Assert.DoesNotContain("Examples.DemoPathWindow.status.Text", written.Keys);
            Assert.Contains("Examples.DemoPathWindow.save.Text", written.Keys);

            var rows = new List<string[]>();
            using (var csv = new CSV(path, Encoding.UTF8))
                for (string[] row; (row = csv.ReadLine()) != null;) rows.Add(row);
            // One CSV row per kept item.
            Assert.Equal(written.Count, rows.Count);
            // The exported value is the window's current designer text, not a translation.
            Assert.Contains(rows, r => r[0] == "Examples.DemoPathWindow.Text" && r[1] == "text" && r[2] == "Main window");
            // The keys left unticked in the dialog are the ones saved to the filter file.
            var unticked = File.ReadAllLines(FilterFile);
            Assert.Contains("Examples.DemoPathWindow.Font", unticked);
            Assert.Contains("Examples.DemoPathWindow.status.Text", unticked);
        }

        /// <summary>
        /// Builds a new dictionary on each call, so every dialog run starts from the same two text
        /// items and one font item.
        /// </summary>
        static Dictionary<string, LanguageItem> Items() => new Dictionary<string, LanguageItem>
        {
            ["a.Text"] = new LanguageItem("a.Text", "Hello"),
            ["a.Font"] = new LanguageItem("a.Font", new System.Drawing.Font("Arial", 9f)),
            ["b.Text"] = new LanguageItem("b.Text", "World"),
        };

        /// <summary>
        /// Shows FormFilter_v1 over Items() and lets drive act on the dialog. It returns what
        /// ShowDialog returns; reported defaults to a list nobody reads.
        /// </summary>
        Dictionary<string, LanguageItem> RunV1(Action<FormFilter_v1> drive, List<string> reported = null)
        {
            Dictionary<string, LanguageItem> result = null;
            Ui.Run(() =>
            {
                var closer = Ui.CloseDialogsBesides<FormFilter_v1>(reported ?? new List<string>());
                var timer = Ui.AnswerDialogs(DialogResult.None, d => drive((FormFilter_v1)d));
                result = new FormFilter_v1().ShowDialog(Items());
                timer.Dispose();
                closer.Dispose();
            });
            return result;
        }

        [Fact]
        public void FormFilter_v1_ok_keeps_the_ticked_items_and_cancel_gives_null()
        {
            var reported = new List<string>();
            var kept = RunV1(d =>
            {
                // an unbalanced regex, for the name and then for the value, is reported and changes no row
                Find<CheckBox>(d, "chkFilterName").Checked = true;
                Find<ComboBox>(d, "cmbNameType").SelectedIndex = 1;
                Find<TextBox>(d, "txtName").Text = "(";
                Find<Button>(d, "btnChecked").PerformClick();
                Find<CheckBox>(d, "chkFilterName").Checked = false;
                // The value filter with an unclosed bracket gives the second report.
                Find<CheckBox>(d, "chkFilterValue").Checked = true;
                Find<ComboBox>(d, "cmbValueType").SelectedIndex = 1;
                Find<TextBox>(d, "txtValue").Text = "[";
                Find<Button>(d, "btnChecked").PerformClick();
                Find<CheckBox>(d, "chkFilterValue").Checked = false;
                // Index 0 switches the name test off regex, so the empty name matches every row.
                Find<ComboBox>(d, "cmbNameType").SelectedIndex = 0;
                Find<TextBox>(d, "txtName").Text = "";
                Find<CheckBox>(d, "chkFilterName").Checked = true; // an empty name matches every row
                // With name and kind filters both on, btnUnChecked unticks every text row: a.Text
                // and b.Text. Only a.Font stays ticked.
                Find<CheckBox>(d, "chkFilterType").Checked = true;
                Find<ComboBox>(d, "cmbType").SelectedIndex = 1; // text
                Find<Button>(d, "btnUnChecked").PerformClick();
                Find<Button>(d, "btnOK").PerformClick();
            }, reported);
            // One report per invalid regex, for the name and then the value.
            Assert.Equal(new[] { "MessageBoxForm", "MessageBoxForm" }, reported);
            Assert.Equal(new[] { "a.Font" }, kept.Keys);
            // The unticked keys are saved in the dictionary's order.
            Assert.Equal(new[] { "a.Text", "b.Text" }, File.ReadAllLines(FilterFile));

            // the saved keys start unticked next time
            Assert.Equal(new[] { "a.Font" }, RunV1(d => Find<Button>(d, "btnOK").PerformClick()).Keys);
            // Cancel returns null instead of a dictionary.
            Assert.Null(RunV1(d => Find<Button>(d, "btnCancel").PerformClick()));
        }

        [Fact]
        public void Csv_quotes_fields_and_reads_rows_that_span_lines()
        {
            // Every field is quoted, an inner quote is doubled, and null becomes an empty quoted
            // field.
            Assert.Equal("\"a\",\"b\"\"c\",\"\"", CSV.ArrayToRow("a", "b\"c", null));
            Assert.Equal(new[] { "x,y", "say \"hi\"" }, CSV.RowToArray("\"x,y\",\"say \"\"hi\"\"\""));
            // A quote that is never closed yields null instead of a row.
            Assert.Null(CSV.RowToArray("\"odd"));
            // The CRLF inside the first value must stay inside its quoted field on reading.
            var path = WriteLanguage("multi.csv", new[] { "k", "text", "line one\r\nline two" }, new[] { "k2", "text", "v" });
            using (var csv = new CSV(path, Encoding.UTF8))
            {
                Assert.Equal(new[] { "k", "text", "line one\r\nline two" }, csv.ReadLine());
                Assert.Equal(new[] { "k2", "text", "v" }, csv.ReadLine());
                Assert.Null(csv.ReadLine());
            }
            // GetLineCount counts physical lines. The first row takes two because of its embedded
            // CRLF and the second takes one, giving 3.
            Assert.Equal(3, CSV.GetLineCount(path));
        }
    }
}
