/*
 * Checks the AntdUI adapters of the language manager, using the shared Languages folder from
 * MultiLanguageTests. After Register, a DemoAntdWindow shown in Chinese has its header, labels,
 * placeholder, segmented items, tab, collapse and menu texts replaced. BuildFile run over the same
 * window collects those texts as keys.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Examples;
using MultiLanguage;
using MultiLanguage4AntdUI;
using Newtonsoft.Json;
using Xunit;

namespace Tests
{
    [Collection("winforms")]
    public class MultiLanguage4AntdUITests
    {
        [Fact]
        public void A_WindowBase_translates_its_header_and_AntdUI_children_when_shown()
        {
            // Register runs before any window is created.
            MultiLanguage4AntdUIManager.Register();
            Languages.Set("zh");
            var w = new DemoAntdWindow();
            Ui.ShowAndClose(w, () =>
            {
                Assert.Equal("主窗口", w.Text);
                Assert.Equal("主窗口", w.FormTitle);
                Assert.Equal("你好呀", w.Label.Text);
                Assert.Equal("选一个", w.Input.PlaceholderText);
                Assert.Equal(new[] { "项目A", "项目B" }, w.Segmented.Items.Select(i => i.Text));
                Assert.Equal("标签一", w.Page.Text);
                Assert.Equal("确定", w.PageLabel.Text);
                Assert.Equal("详情", w.Collapse.Text);
                Assert.Equal("就绪", w.CollapseLabel.Text);
                Assert.Equal(new[] { "文件", "打开吧" }, w.Menu.Items.Select(i => i.Text));
            });
            // MaximizeBoxNew passes its value on to the window bar's MaximizeBox.
            w.MaximizeBoxNew = false;
            Assert.False(w.myWindowBar.MaximizeBox);
        }

        [Fact]
        public void BuildFile_lists_the_AntdUI_texts()
        {
            MultiLanguage4AntdUIManager.Register();
            var folder = Path.Combine(Path.GetTempPath(), "ml003-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            var savedFolder = MultiLanguageManager.LanguageFolder;
            // LanguageFolder is swapped through reflection and restored in finally, so other tests
            // keep the shared folder.
            typeof(MultiLanguageManager).GetProperty("LanguageFolder").SetValue(null, folder);
            try
            {
                Ui.Run(() =>
                {
                    // Dialogs opened by BuildFile are answered Cancel until the timer is disposed.
                    var timer = Ui.AnswerDialogs(DialogResult.Cancel);
                    MultiLanguageManager.BuildFile(new Dictionary<string, Type[]> { ["Examples"] = new[] { typeof(DemoAntdWindow), typeof(WindowBase) } },
                        folder, null, null, "en");
                    timer.Dispose();
                });
            }
            finally
            {
                typeof(MultiLanguageManager).GetProperty("LanguageFolder").SetValue(null, savedFolder);
            }
            var en = JsonConvert.DeserializeObject<Dictionary<string, string>>(File.ReadAllText(Path.Combine(folder, "en.json")));
            // the texts of the AntdUI controls, the Collapse's child and the Menu items included
            Assert.Subset(new HashSet<string>(en.Keys), new HashSet<string> { "Details", "File", "Hello", "Item A", "Item B", "Main window", "OK", "Open", "Pick one", "Ready", "Tab one" });
        }
    }
}
