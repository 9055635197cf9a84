/*
 * Keeps translation state in static members and drives both runtime translation and language-file
 * generation. Init maps each *.json file in the language folder to its name without extension.
 * SetLanguage records the choice in lang.inf, loads that file and same-named files in subfolders
 * into TextMapping, sets RightToLeft, marks the manager active and refreshes registered static
 * classes. Apply walks a form's object list, finds an IMultiLanguageControl handler per type in
 * ControlMapping, and lets it change each object and report children under a dotted base name.
 * BuildFile walks the same trees to collect source texts and merges them into every language file.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows.Forms;

namespace MultiLanguage
{
    /// <summary>
    /// One name/value pair as reported by a handler's LanguageItems; BuildFile uses only Value, as
    /// both the key and the default text.
    /// </summary>
    public class LanguageItem
    {
        public LanguageItem() { }

        public LanguageItem(string name, string value)
        {
            this.Name = name;
            this.Value = value;
        }

        public string Name { get; set; }

        public string Value { get; set; }
    }

    public static class MultiLanguageManager
    {
        /// <summary>
        /// Set by SetLanguage from the loaded file's name: it is true when the part after the first
        /// dot is rtl.
        /// </summary>
        public static bool RightToLeft { get; private set; } = false;

        public static string LanguageFolder { get; private set; }

        /// <summary>
        /// Filled only by Init, in the order the directory listing returns files; the first entry
        /// becomes the default language.
        /// </summary>
        internal static List<string> LanguageNames { get; private set; } = new List<string>();

        private static Dictionary<string, string> LanguagePathMapping { get; set; } = new Dictionary<string, string>();

        /// <summary>
        /// Maps source text to translated text for the current language; it is cleared and refilled
        /// on each loading SetLanguage call.
        /// </summary>
        public static Dictionary<string, string> TextMapping { get; private set; } = new Dictionary<string, string>();

        /// <summary>
        /// Holds one handler per registered type. Lookups walk base types, so a handler for a base
        /// class also serves its subclasses.
        /// </summary>
        private static Dictionary<Type, IMultiLanguageControl> ControlMapping { get; set; } = new Dictionary<Type, IMultiLanguageControl>();

        public static string CurrentLanguageName { get; private set; }

        /// <summary>
        /// Gate for GetText, the public Apply and GetLanguageNames: while it is false they return
        /// the key unchanged, do nothing, or return an empty list.
        /// </summary>
        public static bool IsSetLanguaged { get; set; } = false;

        private const string DEFAULTLANGUAGE = "EN";
        /// <summary>
        /// Holds only the file name until Init combines it with the folder, for example
        /// Languages\lang.inf.
        /// </summary>
        private static string LanguageIniFile = "lang.inf";

        public static List<string> GetLanguageNames()
        {
            if (!IsSetLanguaged) return new List<string>();
            return LanguageNames;
        }

        public static void RegisterControl(Type controlType, IMultiLanguageControl control)
        {
            // Registering a type again replaces its handler.
            if (ControlMapping.ContainsKey(controlType)) ControlMapping[controlType] = control;
            else ControlMapping.Add(controlType, control);
        }

        public static void RegisterStaticClass(params Type[] types)
        {
            foreach (Type type in types)
            {
                // Each static class gets its own MultiLanguageStaticClass wrapper, keyed by its
                // Type.
                if (ControlMapping.ContainsKey(type)) ControlMapping[type] = new MultiLanguageStaticClass(type);
                else ControlMapping.Add(type, new MultiLanguageStaticClass(type));
            }
        }

        public static void Init(string languageFolder)
        {
            LanguageFolder = languageFolder;
            LanguageIniFile = Path.Combine(LanguageFolder, LanguageIniFile);

            // A missing folder is created, so the later writes of lang.inf and language files have
            // a place to go.
            if (!Directory.Exists(languageFolder))
            {
                Directory.CreateDirectory(languageFolder);
            }
            var fileInfos = new DirectoryInfo(languageFolder).GetFiles();
            string key;
            foreach (var file in fileInfos)
            {
                // The extension test ignores case, and the key drops the five characters of the
                // extension: ar.rtl.JSON gives the name ar.rtl.
                if (".JSON".Equals(file.Extension.ToUpper()))
                {
                    key = file.Name.Substring(0, file.Name.Length - 5);
                    LanguageNames.Add(key);
                    LanguagePathMapping.Add(key, file.FullName);
                }
            }

            // A name already chosen is kept. Otherwise the first file found is used, or EN when
            // the folder has no .json file, even though no EN file then exists.
            if (CurrentLanguageName == null)
            {
                CurrentLanguageName = LanguageNames.Count > 0 ? LanguageNames[0] : DEFAULTLANGUAGE;
            }

            MultiLanguageStatic.Register();
        }

        public static void Init()
        {
            // The default folder is Languages beside the executable.
            var languageFolder = Application.StartupPath + "\\Languages";
            Init(languageFolder);
        }

        /// <summary>
        /// 设置语言
        /// </summary>
        /// <param name="newLanguageName">语言名称 如果为空 读取配置文件中保存的语言 如果仍为空 使用当前语言</param>
        /// <param name="loading">是否加载一次语言</param>
        public static void SetLanguage(ref string newLanguageName, bool loading = true)
        {
            // The name is resolved in order: the argument, then the text saved in lang.inf, then
            // CurrentLanguageName. The resolved name is written back through ref so the caller
            // sees it.
            if (string.IsNullOrEmpty(newLanguageName))
            {
                if (File.Exists(LanguageIniFile)) newLanguageName = File.ReadAllText(LanguageIniFile, System.Text.Encoding.UTF8);
                if (string.IsNullOrEmpty(newLanguageName))
                {
                    if (string.IsNullOrEmpty(CurrentLanguageName))
                    {
                        // With no current language and no language files at all, nothing is saved
                        // or loaded.
                        if (LanguagePathMapping.Count == 0) return;
                    }
                    newLanguageName = CurrentLanguageName;
                }
            }

            // The choice is saved on every call, before loading, so it persists even when the name
            // has no file.
            File.WriteAllText(LanguageIniFile, newLanguageName, System.Text.Encoding.UTF8);
            CurrentLanguageName = newLanguageName;

            if (loading)
            {
                // Old translations are cleared first. If the name has no file, the method returns
                // here with TextMapping empty, IsSetLanguaged unchanged and static classes not
                // refreshed, so an already active GetText returns every key as it is.
                TextMapping.Clear();
                if (!LanguagePathMapping.ContainsKey(newLanguageName)) return;
                var path = LanguagePathMapping[newLanguageName];
                LoadLanguageFiles(path);
                string[] strs = Path.GetFileName(path).Split('.');
                // Direction comes from the second dot-separated part of the file name: ar.rtl.json
                // gives rtl and turns RightToLeft on, while EN.json gives json and turns it off.
                RightToLeft = "rtl".Equals(Path.GetFileName(path).Split('.')[1], StringComparison.OrdinalIgnoreCase);
            }

            // Set before the static classes are refreshed, so their lookups already use the new
            // language. Until here, GetText and Apply leave everything untouched.
            IsSetLanguaged = true;

            foreach (KeyValuePair<Type, IMultiLanguageControl> kvp in ControlMapping)
            {
                // Only static-class handlers are refreshed here; forms pick up the language
                // through Apply when they are shown or loaded, or when Apply is called on them
                // again.
                if (kvp.Value is MultiLanguageStaticClass)
                {
                    MultiLanguageStaticClass mlsc = kvp.Value as MultiLanguageStaticClass;
                    // The wrapper is passed as its own item, with a null base name.
                    mlsc.Change(mlsc, null);
                }
            }
        }

        /// <summary>
        /// 暂时只能加载到json文件的第一层
        /// </summary>
        /// <param name="path"></param>
        private static void LoadLanguageFiles(string path)
        {
            // A missing file at this level is skipped, but its subfolders are still searched.
            if (File.Exists(path))
            {
                var jsonTextMapping = JsonHelper.JsonDeserializeFromFile<Dictionary<string, string>>(path, out string error);
                if (jsonTextMapping != null)
                {
                    foreach (var item in jsonTextMapping)
                    {
                        // Existing keys are overwritten, so when Languages\EN.json is followed by
                        // Languages\Sub\EN.json, the subfolder's value wins for a shared key.
                        if (TextMapping.ContainsKey(item.Key)) TextMapping[item.Key] = item.Value;
                        else TextMapping.Add(item.Key, item.Value);
                    }
                }
                else
                {
                    // A file that cannot be read or parsed stops loading with an exception,
                    // leaving TextMapping partly filled.
                    throw new Exception("Deserialize language file failed: " + error);
                }
            }
            string file = Path.GetFileName(path);
            // Recursion goes depth-first through every nested subfolder, looking in each for a
            // file with the same name.
            string[] dirs = Directory.GetDirectories(Path.GetDirectoryName(path));
            foreach (string dir in dirs)
            {
                LoadLanguageFiles(Path.Combine(dir, file));
            }
        }

        public static string GetText(string key)
        {
            if (!IsSetLanguaged) return key;
            if (TextMapping != null && !string.IsNullOrEmpty(key))
            {
                // The lookup trims the key, but a miss returns the original untrimmed key: " OK "
                // finds the entry for OK, or else comes back as " OK ".
                if (TextMapping.TryGetValue(key.Trim(), out string result))
                    return result;
            }
            return key;
        }

        /// <summary>
        /// 应用当前语言到控件，控件必须实现了IMultiLanguageForm接口
        /// </summary>
        /// <param name="baseName"></param>
        /// <param name="form"></param>
        public static void Apply(string baseName, object form)
        {
            // Before IsSetLanguaged is set, forms keep their designer text.
            if (!IsSetLanguaged) return;

            // A form that does not implement IMultiLanguageForm fails this cast with an exception.
            IMultiLanguageForm mlForm = (IMultiLanguageForm)form;
            object[] controls = mlForm.MultiLanguageControls();
            if (controls == null) return;
            //第一个控件永远为窗体
            for (int index = 0; index < controls.Length && index < 1; index++)
            {
                // Only index 0, the form itself, is handled here. Its name extends baseName for
                // every remaining entry: MultiLanguage becomes MultiLanguage.MainForm when the
                // handler names the form MainForm. If the handler reports no children, continue
                // skips that extension, and the remaining entries keep the shorter base name.
                object item = controls[index];
                if (!TryGetType(item, out Type itemType)) continue;
                // TryGetType succeeded, so the type it found is a key and the indexer cannot miss.
                IMultiLanguageControl mlc = ControlMapping[itemType];

                //控件名和内容处理
                mlc.Change(item, baseName);
                //获取子控件
                object[] subControls = mlc.Controls(item, baseName);
                if (subControls == null) continue;

                // A user control's own extra objects are appended after the children its handler
                // reports.
                if (item is IMultiLanguageUserControl)
                {
                    IMultiLanguageUserControl mluc = (IMultiLanguageUserControl)item;
                    object[] objs = mluc.MultiLanguageControls();
                    if (objs != null)
                    {
                        var arr = new object[subControls.Length + objs.Length];
                        subControls.CopyTo(arr, 0);
                        objs.CopyTo(arr, subControls.Length);

                        subControls = arr;
                    }
                }
                // The object[] argument binds to the internal params overload because it matches
                // that parameter exactly, so the children are not treated as a new form.
                Apply(baseName + "." + mlc.Name(item), subControls);
                baseName = baseName + "." + mlc.Name(item);
            }

            //剩余控件
            for (int index = 1; index < controls.Length; index++)
            {
                // Entries that implement IMultiLanguageForm are skipped, such as a
                // UserControlBase, which applies the language to itself on Load.
                object item = controls[index];
                //窗体过滤
                if (item is IMultiLanguageForm) continue;

                // The List<string> entry from MultiLanguageControls is handled only if a handler
                // is registered for its type or a base type; otherwise TryGetType skips it.
                if (!TryGetType(item, out Type itemType)) continue;
                IMultiLanguageControl mlc = ControlMapping[itemType];

                //控件名和内容处理
                mlc.Change(item, baseName);
                //获取子控件
                object[] subControls = mlc.Controls(item, baseName);
                if (subControls == null) continue;

                if (item is IMultiLanguageUserControl)
                {
                    IMultiLanguageUserControl mluc = (IMultiLanguageUserControl)item;
                    object[] objs = mluc.MultiLanguageControls();
                    if (objs != null)
                    {
                        var arr = new object[subControls.Length + objs.Length];
                        subControls.CopyTo(arr, 0);
                        objs.CopyTo(arr, subControls.Length);

                        subControls = arr;
                    }
                }
                // ExtendBaseName decides whether children are named under this item, for example
                // MultiLanguage.MainForm.panel1, or share the parent's base name.
                if (mlc.ExtendBaseName()) Apply(baseName + "." + mlc.Name(item), subControls);
                else Apply(baseName, subControls);
            }
        }

        /// <summary>
        /// Walks children the same way as the remaining-entries loop above, with no special first
        /// entry; recursion ends where handlers report no children.
        /// </summary>
        internal static void Apply(string baseName, params object[] controls)
        {
            //剩余控件
            for (int index = 0; index < controls.Length; index++)
            {
                object item = controls[index];
                //窗体过滤
                if (item is IMultiLanguageForm) continue;

                if (!TryGetType(item, out Type itemType)) continue;
                IMultiLanguageControl mlc = ControlMapping[itemType];

                //控件名和内容处理
                mlc.Change(item, baseName);
                //获取子控件
                object[] subControls = mlc.Controls(item, baseName);
                if (subControls == null) continue;

                if (item is IMultiLanguageUserControl)
                {
                    IMultiLanguageUserControl mluc = (IMultiLanguageUserControl)item;
                    object[] objs = mluc.MultiLanguageControls();
                    if (objs != null)
                    {
                        var arr = new object[subControls.Length + objs.Length];
                        subControls.CopyTo(arr, 0);
                        objs.CopyTo(arr, subControls.Length);

                        subControls = arr;
                    }
                }
                if (mlc.ExtendBaseName()) Apply(baseName + "." + mlc.Name(item), subControls);
                else Apply(baseName, subControls);
            }
        }

        /// <summary>
        /// Creates one instance of each listed form or user-control type and groups the instances
        /// by dictionary key. It then passes the groups to the object overload, which collects the
        /// texts and writes the files.
        /// </summary>
        public static void BuildFile(Dictionary<string, Type[]> types, string projectDirectory = null, string[] filePathArr = null, TextRegexer[] regexes = null, string language = null, bool removeUnexistKey = false, CreateInstanceLevel level = CreateInstanceLevel.Default)
        {
            Dictionary<string, object[]> objectDic = new Dictionary<string, object[]>();

            if (types != null)
            {
                foreach (var typeItem in types)
                {
                    if (string.IsNullOrEmpty(typeItem.Key) || typeItem.Value == null || typeItem.Value.Length == 0) continue;
                    var objects = new List<object>();

                    foreach (var type in typeItem.Value)
                    {
                        // Types are matched by simple interface name only; types with neither
                        // interface are skipped without being created.
                        if (type.GetInterface("IMultiLanguageForm") == null &&
                            type.GetInterface("IMultiLanguageUserControl") == null
                            )
                        {
                            continue;
                        }
                        // These base classes, listed by full name, are never instantiated.
                        if (type.FullName != "MultiLanguage.FormBase" &&
                            type.FullName != "MultiLanguage4DotNetBar.MetroFormBase" &&
                            type.FullName != "MultiLanguage4DotNetBar.MetroAppFormBase" &&
                            type.FullName != "MultiLanguage4AntdUI.MainWindowBase" &&
                            type.FullName != "MultiLanguage4AntdUI.WindowBase"
                            )
                        {
                            AddInstance(type, objects, level);
                        }
                    }

                    // A key whose types are all skipped still gets an empty group.
                    objectDic.Add(typeItem.Key, objects.ToArray());
                }
            }

            BuildFile(objectDic, projectDirectory, filePathArr, regexes, language, removeUnexistKey);
        }

        private static void AddInstance(Type type, List<object> forms, CreateInstanceLevel level = CreateInstanceLevel.Default)
        {
            try
            {
                // Non-public parameterless constructors are accepted.
                forms.Add(Activator.CreateInstance(type, true));
            }
            catch (Exception ex)
            {
                string err = "Activator.CreateInstance: type is " + type.FullName;
                // level sets how far the fallback goes, and each further step passes one more null
                // argument. Default throws after the first attempt, and TwoLevel tries zero, one
                // and two nulls and then throws. A level other than those checked goes on to five
                // nulls.
                if (level == CreateInstanceLevel.Default)
                {
                    throw new Exception(err, ex);
                }
                try
                {
                    forms.Add(Activator.CreateInstance(type, new object[1]));
                }
                catch (Exception ex1)
                {
                    if (level == CreateInstanceLevel.OneLevel)
                    {
                        throw new Exception(err, ex1);
                    }
                    try
                    {
                        forms.Add(Activator.CreateInstance(type, new object[2]));
                    }
                    catch (Exception ex2)
                    {
                        if (level == CreateInstanceLevel.TwoLevel)
                        {
                            throw new Exception(err, ex2);
                        }
                        try
                        {
                            forms.Add(Activator.CreateInstance(type, new object[3]));
                        }
                        catch (Exception ex3)
                        {
                            if (level == CreateInstanceLevel.ThreeLevel)
                            {
                                throw new Exception(err, ex3);
                            }
                            try
                            {
                                forms.Add(Activator.CreateInstance(type, new object[4]));
                            }
                            catch (Exception ex4)
                            {
                                if (level == CreateInstanceLevel.FourLevel)
                                {
                                    throw new Exception(err, ex4);
                                }
                                try
                                {
                                    forms.Add(Activator.CreateInstance(type, new object[5]));
                                }
                                catch (Exception ex5)
                                {
                                    throw new Exception(err, ex5);
                                }
                            }
                        }
                    }
                }
            }
        }

        public static void BuildFile(Dictionary<string, object[]> objects, string projectDirectory = null, string[] filePathArr = null, TextRegexer[] regexes = null, string language = null, bool removeUnexistKey = false)
        {
            // With no groups, nothing is written and no prompt is shown.
            if (objects == null || objects.Count == 0) return;

            foreach (var item in objects)
            {
                for (int i = 0; i < item.Value.Length; i++)
                {
                    var v = item.Value[i];
                    // MultiLanguageStaticClass instances in any group are set to null and later
                    // skipped, since static classes are added once below from ControlMapping.
                    if (v.GetType() == typeof(MultiLanguageStaticClass)) item.Value[i] = null;
                }
            }

            //静态控制
            List<object> statics = new List<object>();
            // Every registered static-class handler goes first in the first group, followed by
            // that group's forms and user controls; any other objects in the first group are
            // dropped.
            foreach (var d in ControlMapping)
            {
                if (d.Value.GetType() == typeof(MultiLanguageStaticClass))
                {
                    statics.Add(d.Value as IMultiLanguageForm);
                }
            }
            //把静态类合并到第一个集合的开头
            object[] fristArr = objects[objects.Keys.First()];
            for (int i = 0; i < fristArr.Length; i++)
            {
                if (fristArr[i] is IMultiLanguageForm)
                {
                    statics.Add(fristArr[i] as IMultiLanguageForm);
                }
                else if (fristArr[i] is IMultiLanguageUserControl)
                {
                    statics.Add(fristArr[i] as IMultiLanguageUserControl);
                }
            }
            objects[objects.Keys.First()] = statics.ToArray();

            //语言项集合
            Dictionary<string, string> langItems = new Dictionary<string, string>();

            //待翻译窗体、用户控件可翻译属性集合
            List<string> list = new List<string>();

            //获取窗体、用户控件中实现的接口中的文本项
            foreach (var item in objects)
            {
                foreach (var o in item.Value)
                {
                    if (o == null)
                    {
                        continue;
                    }
                    object[] controls = null;
                    if (o is IMultiLanguageForm)
                    {
                        IMultiLanguageForm formOrControl = (IMultiLanguageForm)o;
                        controls = formOrControl.MultiLanguageControls();
                    }
                    else if (o is IMultiLanguageUserControl)
                    {
                        IMultiLanguageUserControl formOrControl = (IMultiLanguageUserControl)o;
                        controls = formOrControl.MultiLanguageControls();
                    }
                    if (controls == null)
                    {
                        continue;
                    }

                    if (controls.Contains(o))
                    {
                        // A form or user control may leave itself out of its list, but if it is
                        // present it must be first, since the collector treats index 0 as the
                        // owner.
                        if (controls[0] != o) throw new Exception(o + "在MultilingualControls方法中没有放在第一个位置");
                    }

                    // The group key becomes the root base name for that object's texts.
                    BuildFile(langItems, item.Key, controls);
                }
            }

            //补充项目待翻译文本
            TextRegexerHelper.GetToBeTranslatedTextFormDirectory(langItems, projectDirectory, filePathArr, regexes);

            // Without an explicit language, the current one names the main file, or EN when none
            // is set.
            if (string.IsNullOrEmpty(language)) language = CurrentLanguageName ?? DEFAULTLANGUAGE;
            string path = Path.Combine(LanguageFolder, language + ".json");

            //文件写入
            WriteFile(new Dictionary<string, string>(langItems), path, removeUnexistKey);

            //文件补齐
            string[] filePaths = Directory.GetFiles(LanguageFolder).Where(ss => ss != path).ToArray();
            // Every other file in the folder is merged too; WriteFile ignores any file whose name
            // does not end in .json, such as lang.inf.
            foreach (var filePath in filePaths)
            {
                // WriteFile updates the items in place, so each file, the main one too, gets its own
                // copy and a key missing from it gets the source text, never another file's translation.
                WriteFile(new Dictionary<string, string>(langItems), filePath, removeUnexistKey);
            }

            if (MessageBox.Show("语言配置文件生成，是否打开文件夹查看?", "询问", MessageBoxButtons.OKCancel, MessageBoxIcon.Question) == DialogResult.OK)
            {
                // After writing, the user may choose to open the folder in the shell.
                Process.Start(LanguageFolder);
            }
        }

        /// <summary>
        /// Collects the texts of one form's list. As in Apply, index 0 is the owner whose name
        /// extends baseName, and the remaining entries are walked through BuildFiles. Each
        /// non-empty value that CheckIsNotSpecialString accepts is stored as both key and value, in
        /// the form that call leaves in text. The first occurrence wins, and later duplicates are
        /// ignored.
        /// </summary>
        internal static void BuildFile(Dictionary<string, string> langItems, string baseName, params object[] controls)
        {
            if (controls == null) return;
            if (controls.Count() == 0) return;

            string text;
            //第一个控件永远为窗体
            for (int index = 0; index < controls.Length && index < 1; index++)
            {
                object item = controls[index];
                if (!TryGetType(item, out Type itemType)) continue;
                IMultiLanguageControl mlc = ControlMapping[itemType];

                //语言项
                var langItem = mlc.LanguageItems(item, baseName);
                if (langItem != null)
                {
                    foreach (var li in langItem)
                    {
                        if (string.IsNullOrEmpty(li.Value)) continue;
                        text = li.Value;
                        if (MultiLanguageStatic.CheckIsNotSpecialString(ref text))
                        {
                            if (!langItems.ContainsKey(text)) langItems.Add(text, text);
                        }
                    }
                }
                //获取子控件
                object[] subControls = mlc.Controls(item, baseName);
                // As in Apply, a null child list skips the base-name extension for the remaining
                // entries.
                if (subControls == null) continue;

                if (item is IMultiLanguageUserControl)
                {
                    IMultiLanguageUserControl mluc = (IMultiLanguageUserControl)item;
                    object[] objs = mluc.MultiLanguageControls();
                    if (objs != null)
                    {
                        var arr = new object[subControls.Length + objs.Length];
                        subControls.CopyTo(arr, 0);
                        objs.CopyTo(arr, subControls.Length);

                        subControls = arr;
                    }
                }
                BuildFiles(langItems, baseName + "." + mlc.Name(item), subControls);
                baseName = baseName + "." + mlc.Name(item);
            }

            //剩余控件
            for (int index = 1; index < controls.Length; index++)
            {
                object item = controls[index];
                //窗体过滤
                if (item is IMultiLanguageForm) continue;

                if (!TryGetType(item, out Type itemType)) continue;
                IMultiLanguageControl mlc = ControlMapping[itemType];

                //语言项
                var langItem = mlc.LanguageItems(item, baseName);
                if (langItem != null)
                {
                    foreach (var li in langItem)
                    {
                        if (string.IsNullOrEmpty(li.Value)) continue;
                        text = li.Value;
                        if (MultiLanguageStatic.CheckIsNotSpecialString(ref text))
                        {
                            if (!langItems.ContainsKey(text)) langItems.Add(text, text);
                        }
                    }
                }
                //获取子控件
                object[] subControls = mlc.Controls(item, baseName);
                if (subControls == null) continue;

                if (item is IMultiLanguageUserControl)
                {
                    IMultiLanguageUserControl mluc = (IMultiLanguageUserControl)item;
                    object[] objs = mluc.MultiLanguageControls();
                    if (objs != null)
                    {
                        var arr = new object[subControls.Length + objs.Length];
                        subControls.CopyTo(arr, 0);
                        objs.CopyTo(arr, subControls.Length);

                        subControls = arr;
                    }
                }
                if (mlc.ExtendBaseName()) BuildFiles(langItems, baseName + "." + mlc.Name(item), subControls);
                else BuildFiles(langItems, baseName, subControls);
            }
        }

        /// <summary>
        /// Recursive collector for children. Each item's texts are added first, then its children,
        /// plus a user control's extra objects, under a base name that is extended only when
        /// ExtendBaseName is true.
        /// </summary>
        internal static void BuildFiles(Dictionary<string, string> langItems, string baseName, params object[] controls)
        {
            if (controls == null) return;
            if (controls.Count() == 0) return;
            string text;

            //剩余控件
            for (int index = 0; index < controls.Length; index++)
            {
                object item = controls[index];
                //窗体过滤
                if (item is IMultiLanguageForm)
                {
                    continue;
                }
                if (!TryGetType(item, out Type itemType)) continue;
                IMultiLanguageControl mlc = ControlMapping[itemType];

                //语言项
                var langItem = mlc.LanguageItems(item, baseName);
                if (langItem != null)
                {
                    foreach (var li in langItem)
                    {
                        if (string.IsNullOrEmpty(li.Value)) continue;
                        text = li.Value;
                        if (MultiLanguageStatic.CheckIsNotSpecialString(ref text))
                        {
                            if (!langItems.ContainsKey(text)) langItems.Add(text, text);
                        }
                    }
                }
                //获取子控件
                object[] subControls = mlc.Controls(item, baseName);
                if (subControls == null) continue;

                if (item is IMultiLanguageUserControl)
                {
                    IMultiLanguageUserControl mluc = (IMultiLanguageUserControl)item;
                    object[] objs = mluc.MultiLanguageControls();
                    if (objs != null)
                    {
                        var arr = new object[subControls.Length + objs.Length];
                        subControls.CopyTo(arr, 0);
                        objs.CopyTo(arr, subControls.Length);

                        subControls = arr;
                    }
                }
                if (mlc.ExtendBaseName()) BuildFiles(langItems, baseName + "." + mlc.Name(item), subControls);
                else BuildFiles(langItems, baseName, subControls);
            }
        }

        /// <summary>
        /// Finds the registered type that handles an item by walking up its base types: a Button
        /// subclass with only Button registered resolves to Button. A MultiLanguageStaticClass is
        /// looked up by the class it wraps. Null, or a chain with no registered type up to object,
        /// returns false.
        /// </summary>
        internal static bool TryGetType(object item, out Type type)
        {
            if (item == null)
            {
                type = null;
                return false;
            }
            type = item.GetType();
            if (item is MultiLanguageStaticClass) type = (item as MultiLanguageStaticClass).ClassType;
            bool isKey = true;
            while (!ControlMapping.ContainsKey(type))
            {
                type = type.BaseType;
                if (type == null)
                {
                    isKey = false;
                    break;
                }
            }
            return isKey;
        }

        /// <summary>
        /// Merges langItems with an existing .json file and rewrites the file sorted by key. Values
        /// already in the file replace the collected source text, and keys found only in the file
        /// are kept unless removeUnexistKey is set. Collected {Open: Open, Save: Save} with file
        /// {Open: Öffnen, Old: Alt} gives {Old: Alt, Open: Öffnen, Save: Save}, or the same without
        /// Old when removing. langItems is modified in place.
        /// </summary>
        internal static void WriteFile(Dictionary<string, string> langItems, string path, bool removeUnexistKey = false)
        {
            try
            {
                // Paths that do not end in .json, in any letter case, are left untouched.
                if (path.ToUpper().EndsWith(".JSON"))
                {
                    if (File.Exists(path))
                    {
                        var dic = JsonHelper.JsonDeserializeFromFile<Dictionary<string, string>>(path, out string error);
                        // A file that cannot be read is left as it is, so its translations are not lost.
                        if (dic == null && !string.IsNullOrEmpty(error)) throw new Exception(path + ": " + error);
                        // A file holding just null reads as null with no error and is treated as
                        // having no entries.
                        if (dic != null)
                        {
                            foreach (var item in dic)
                            {
                                if (langItems.ContainsKey(item.Key)) langItems[item.Key] = item.Value;
                                else if (!removeUnexistKey) langItems.Add(item.Key, item.Value);
                            }
                        }
                    }

                    //排序-写入文件
                    if (!JsonHelper.JsonSerializeToFile(langItems.OrderBy(li => li.Key).ToDictionary(k => k.Key, v => v.Value), path, out string err))
                        throw new Exception(path + ": " + err);
                }
            }
            catch (Exception ex)
            {
                // Errors are shown to the user and then rethrown to the caller.
                MessageBox.Show(ex.Message);
                throw ex;
            }
        }
    }
}
