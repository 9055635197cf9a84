/*
 * Exercises the static MultiLanguageManager with one shared temp language folder created by the
 * Languages static constructor. The folder holds zh.json with overrides in sub and sub/deeper, a
 * right-to-left ar.rtl file, and an unreadable broken.json. Tests that switch away from zh switch
 * back to it, because the manager's state is process-wide. Windows are translated when shown, and
 * registered adapters and static classes are translated on SetLanguage. BuildFile and the source
 * scan write into folders of their own, with LanguageFolder swapped through reflection and
 * restored, and their dialogs answered automatically.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using Examples;
using MultiLanguage;
using Newtonsoft.Json;
using Xunit;

namespace Tests
{
    public static class StaticTexts
    {
        /// <summary>
        /// A public static field, translated under the key Tests.StaticTexts.Title once the class
        /// is registered.
        /// </summary>
        public static string Title = "Title";
        /// <summary>
        /// Has no entry in zh.json, so it keeps its value.
        /// </summary>
        public static string Untranslated { get; set; } = "Keep me";
    }

    /// <summary>011's manager is static and Init runs once per folder, so every test language has a name of its own.</summary>
    static class Languages
    {
        public static readonly string Folder = Path.Combine(Path.GetTempPath(), "ml011-" + Guid.NewGuid().ToString("N"));

        /// <summary>
        /// Runs once, on first use of Languages, and calls Init only after all files exist.
        /// </summary>
        static Languages()
        {
            Directory.CreateDirectory(Path.Combine(Folder, "sub", "deeper"));
            // Anonymous-object members give keys that are plain identifiers, and the tuples add
            // keys containing spaces or dots.
            Write("zh.json", new { OK = "确定", Hello = "你好", File = "文件", Open = "打开", Ready = "就绪", Tip = "提示" },
                ("Page one", "页一"), ("Item A", "项目A"), ("Main window", "主窗口"), ("Tests.StaticTexts.Title", "标题"),
                ("Tab one", "标签一"), ("Item B", "项目B"), ("Pick one", "选一个"), ("Details", "详情"));
            // The test windows show Hello and Open with these nested texts rather than the
            // top-level ones, and the deepest file wins for Open.
            Write("sub/zh.json", new { Hello = "你好呀", Open = "打开了" });
            Write("sub/deeper/zh.json", new { Open = "打开吧" });
            // The .rtl part of the name marks the language that switches RightToLeft on in these
            // tests.
            Write("ar.rtl.json", new { OK = "حسنا" }, ("Main window", "النافذة"));
            // This is not valid JSON, so loading it throws.
            File.WriteAllText(Path.Combine(Folder, "broken.json"), "[1, 2");
            MultiLanguageManager.Init(Folder);
        }

        static void Write(string name, object texts, params (string key, string value)[] more)
        {
            // Round-trips the anonymous object through JSON to get a string dictionary that the
            // tuples can add to.
            var dict = JsonConvert.DeserializeObject<Dictionary<string, string>>(JsonConvert.SerializeObject(texts));
            foreach (var (key, value) in more) dict[key] = value;
            File.WriteAllText(Path.Combine(Folder, name), JsonConvert.SerializeObject(dict));
        }

        public static void Set(string name)
        {
            Assert.True(Directory.Exists(Folder));
            // The name is passed by ref, and an empty name comes back filled with the remembered
            // language.
            MultiLanguageManager.SetLanguage(ref name);
        }
    }

    /// <summary>
    /// A FormBase window with a one-row DataGridView, so that BuildFile collects the cell text
    /// "Grid text".
    /// </summary>
    public class GridWindow : FormBase
    {
        public GridWindow()
        {
            Name = "GridWindow";
            var grid = new DataGridView { Name = "grid" };
            grid.Columns.Add("name", "Name");
            grid.Rows.Add("Grid text");
            Controls.Add(grid);
        }
    }

    [Collection("winforms")]
    public class MultiLanguageTests
    {
        [Fact]
        public void A_FormBase_window_is_translated_when_shown()
        {
            Languages.Set("zh");
            var w = new DemoWindow();
            Ui.ShowAndClose(w, () =>
            {
                Assert.Equal("主窗口", w.Text);
                Assert.Equal("确定", w.Button.Text);
                Assert.Equal("你好呀", w.Label.Text);
                Assert.Equal("文件", w.FileMenu.Text);
                Assert.Equal("打开吧", w.OpenItem.Text);
                Assert.Equal("页一", w.Page.Text);
                Assert.Equal(new object[] { "项目A", "项目B" }, w.Combo.Items.Cast<object>().ToArray());
                Assert.Equal("就绪", w.Texts[0]);
                Assert.Equal(RightToLeft.No, w.RightToLeft);
            });
            // The chosen language is saved to lang.inf in the folder.
            Assert.Equal("zh", File.ReadAllText(Path.Combine(Languages.Folder, "lang.inf")));
            string remembered = "";
            MultiLanguageManager.SetLanguage(ref remembered);
            Assert.Equal("zh", remembered);
            Assert.Contains("ar.rtl", MultiLanguageManager.GetLanguageNames());
        }

        [Fact]
        public void A_rtl_language_mirrors_the_window_and_a_missing_key_gives_the_key()
        {
            Languages.Set("ar.rtl");
            Assert.True(MultiLanguageManager.RightToLeft);
            // Keys are trimmed before lookup, so " OK " finds OK.
            Assert.Equal("حسنا", MultiLanguageManager.GetText(" OK "));
            // A key missing from ar.rtl comes back unchanged.
            Assert.Equal("Hello", MultiLanguageManager.GetText("Hello"));
            var w = new DemoWindow();
            Ui.ShowAndClose(w, () =>
            {
                Assert.Equal("النافذة", w.Text);
                Assert.Equal(RightToLeft.Yes, w.RightToLeft);
            });
            // Switches back to zh and checks that right-to-left is off again.
            Languages.Set("zh");
            Assert.False(MultiLanguageManager.RightToLeft);
        }

        [Fact]
        public void An_unreadable_language_file_stops_the_load()
        {
            // Set throws a plain Exception with this message prefix. zh is set again afterwards so
            // the next tests start from it.
            var e = Assert.Throws<Exception>(() => Languages.Set("broken"));
            Assert.StartsWith("Deserialize language file failed", e.Message);
            Languages.Set("zh");
        }

        class TrackBarTipAdapter : IMultiLanguageControl
        {
            /// <summary>
            /// Writes the Tip translation to the bar's Tag. LanguageItems reports one key, baseName
            /// + ".bar", with Tip as its text.
            /// </summary>
            public void Change(object control, string baseName) => ((TrackBar)control).Tag = MultiLanguageManager.GetText("Tip");
            public object[] Controls(object control, string baseName) => null;
            public List<LanguageItem> LanguageItems(object control, string baseName) => new List<LanguageItem> { new LanguageItem(baseName + ".bar", "Tip") };
            public string Name(object control) => "bar";
            public bool ExtendBaseName() => true;
        }

        [Fact]
        public void Registered_adapters_and_static_classes_are_translated()
        {
            // Registering before Set lets the zh load translate StaticTexts, and the adapter is
            // used when the window is shown.
            MultiLanguageManager.RegisterControl(typeof(TrackBar), new TrackBarTipAdapter());
            MultiLanguageManager.RegisterStaticClass(typeof(StaticTexts));
            Languages.Set("zh");
            Assert.Equal("标题", StaticTexts.Title);
            Assert.Equal("Keep me", StaticTexts.Untranslated);

            var w = new DemoWindow();
            var bar = new TrackBar();
            w.Controls.Add(bar);
            Ui.ShowAndClose(w, () => Assert.Equal("提示", bar.Tag));
        }

        [Fact]
        public void BuildFile_writes_the_window_texts_and_tops_up_each_other_file_on_its_own()
        {
            var folder = Path.Combine(Path.GetTempPath(), "ml011b-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            var source = Path.Combine(folder, "Code.cs");
            // The only T(...) call the regexer should collect, because the Designer file beside it
            // is skipped.
            File.WriteAllText(source, "var a = T(\"From source\");");
            File.WriteAllText(Path.Combine(folder, "Code.Designer.cs"), "var b = T(\"From designer\");");
            // An existing en.json with a translated Ready, and de and fr files with one key each,
            // show how BuildFile merges.
            File.WriteAllText(Path.Combine(folder, "en.json"), "{\"Ready\":\"All set\"}");
            File.WriteAllText(Path.Combine(folder, "de.json"), "{\"OK\":\"Gut\"}");
            File.WriteAllText(Path.Combine(folder, "fr.json"), "{\"Hello\":\"Bonjour\"}");
            var savedFolder = MultiLanguageManager.LanguageFolder;
            typeof(MultiLanguageManager).GetProperty("LanguageFolder").SetValue(null, folder);
            try
            {
                string question = null;
                Ui.Run(() =>
                {
                    // Records the dialog's title and child texts, and the check below looks for 询问
                    // among them.
                    var timer = Ui.AnswerDialogs(DialogResult.Cancel, d => question = d.Text + "|" + string.Join("|", d.Controls.Cast<Control>().Select(c => c.Text)));
                    MultiLanguageManager.BuildFile(new Dictionary<string, Type[]> { ["Examples"] = new[] { typeof(DemoWindow), typeof(GridWindow), typeof(string) } },
                        folder, null, new[] { new TextRegexer("T\\(\"[^\"]+\"\\)", 3, 2) }, "en");
                    timer.Dispose();
                });
                Assert.Contains("询问", question);

                var en = JsonConvert.DeserializeObject<Dictionary<string, string>>(File.ReadAllText(Path.Combine(folder, "en.json")));
                // Each new key in en.json maps to itself.
                foreach (var text in new[] { "Main window", "OK", "Hello", "File", "Open", "Page one", "Item A", "Item B", "From source", "Grid text" })
                    Assert.Equal(text, en[text]);
                Assert.Equal("All set", en["Ready"]);
                Assert.False(en.ContainsKey("From designer"));
                // Keys are written in sorted order.
                Assert.Equal(en.Keys.OrderBy(k => k), en.Keys);

                var de = JsonConvert.DeserializeObject<Dictionary<string, string>>(File.ReadAllText(Path.Combine(folder, "de.json")));
                var fr = JsonConvert.DeserializeObject<Dictionary<string, string>>(File.ReadAllText(Path.Combine(folder, "fr.json")));
                // de and fr are each topped up with the missing keys, using the key as the text,
                // and keep their own translations.
                Assert.Equal(("Gut", "Hello", "Ready"), (de["OK"], de["Hello"], de["Ready"]));
                Assert.Equal(("OK", "Bonjour", "Ready"), (fr["OK"], fr["Hello"], fr["Ready"]));

                // a file that cannot be read is reported and left as it was
                File.WriteAllText(Path.Combine(folder, "it.json"), "{\"OK\":");
                // The unreadable it.json makes BuildFile throw, and the file is not rewritten.
                Assert.Throws<Exception>(() => Ui.Run(() =>
                {
                    using (Ui.AnswerDialogs(DialogResult.Cancel))
                        MultiLanguageManager.BuildFile(new Dictionary<string, Type[]> { ["Examples"] = new[] { typeof(DemoWindow) } }, folder, null, null, "en");
                }));
                Assert.Equal("{\"OK\":", File.ReadAllText(Path.Combine(folder, "it.json")));
            }
            finally
            {
                typeof(MultiLanguageManager).GetProperty("LanguageFolder").SetValue(null, savedFolder);
            }
        }

        [Fact]
        public void Source_scan_collects_the_matches_and_skips_designer_files()
        {
            var folder = Path.Combine(Path.GetTempPath(), "ml011c-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Path.Combine(folder, "inner"));
            // Saved appears twice but yields a single key.
            File.WriteAllText(Path.Combine(folder, "inner", "A.cs"), "Show(T(\"Saved\")); Show(T(\"Saved\")); T(\"Gone\")");
            File.WriteAllText(Path.Combine(folder, "A.Designer.cs"), "T(\"Designer\")");
            var output = Path.Combine(folder, "texts.json");
            File.WriteAllText(output, "{\"Old\":\"Alt\",\"Saved\":\"Gespeichert\"}");
            // Scans the folder and its subfolders with the same regexer and merges the results
            // into texts.json.
            TextRegexerHelper.SaveToBeTranslatedTextFormDirectory(folder, null, new[] { new TextRegexer("T\\(\"[^\"]+\"\\)", 3, 2) }, output);
            var texts = JsonConvert.DeserializeObject<Dictionary<string, string>>(File.ReadAllText(output));
            // a text still found keeps its old translation; one no longer found is dropped
            Assert.Equal(new[] { "Gone", "Saved" }, texts.Keys);
            Assert.Equal("Gespeichert", texts["Saved"]);

            // a file that cannot be read, or written, is reported and left as it was
            File.WriteAllText(output, "{\"Saved\":");
            // A folder named dir.json cannot be opened as a file for writing.
            Directory.CreateDirectory(Path.Combine(folder, "dir.json"));
            foreach (var path in new[] { output, Path.Combine(folder, "dir.json") })
                Assert.Throws<Exception>(() => Ui.Run(() =>
                {
                    using (Ui.AnswerDialogs(DialogResult.OK))
                        TextRegexerHelper.SaveToBeTranslatedTextFormDirectory(folder, null, new[] { new TextRegexer("T\\(\"[^\"]+\"\\)", 3, 2) }, path);
                }));
            // The unreadable output keeps its broken content after the failed run.
            Assert.Equal("{\"Saved\":", File.ReadAllText(output));
        }
    }
}
