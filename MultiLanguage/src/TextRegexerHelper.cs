/*
 * Scans C# source for translatable strings and saves them to a JSON file. Texts are gathered from
 * a directory tree and from an explicit file list: every non-designer .cs file goes through each
 * TextRegexer into one shared dictionary. That dictionary is then merged with any existing JSON
 * file and written back sorted by key. If no directory and no files are given, the folder holding
 * a .sln file above the application's base directory is scanned. The JSON helpers report problems
 * through an out error string instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;

namespace MultiLanguage
{
    public class TextRegexerHelper
    {
        /// <summary>
        /// Only a path ending in .json, in any letter case, produces output. Any other path
        /// collects the texts and then writes nothing.
        /// </summary>
        public static void SaveToBeTranslatedTextFormDirectory(string directory,string[] filePathArr, TextRegexer[] regexes, string path)
        {
            Dictionary<string, string> langItems = new Dictionary<string, string>();
            GetToBeTranslatedTextFormDirectory(langItems, directory, filePathArr, regexes);
            WriteFile(langItems, path);
        }

        public static void GetToBeTranslatedTextFormDirectory(Dictionary<string, string> langItems, string directory,string[] filePathArr, TextRegexer[] regexes)
        {
            // Without a regex nothing can match, so neither the directory nor the file list is
            // read.
            if (regexes == null || regexes.Length < 1)
                return;
            if (string.IsNullOrEmpty(directory) && (filePathArr == null || filePathArr.Length == 0))
                directory = GetProjectSlnDirectory(AppDomain.CurrentDomain.BaseDirectory);
            if (!string.IsNullOrEmpty(directory) && Directory.Exists(directory))
            {
                foreach (string path in Directory.GetFileSystemEntries(directory))
                {
                    if (Directory.Exists(path))
                    {
                        // Subfolders are scanned with no file list, so the recursion never repeats
                        // the solution lookup or rereads the explicit files.
                        GetToBeTranslatedTextFormDirectory(langItems, path, null, regexes);
                    }
                    else
                    {
                        GetToBeTranslatedTextFormFile(langItems, path, regexes);
                    }
                }
            }
            if (filePathArr != null && filePathArr.Length != 0)
            {
                foreach (string filePath in filePathArr)
                {
                    if (!string.IsNullOrWhiteSpace(filePath) && File.Exists(filePath))
                    {
                        GetToBeTranslatedTextFormFile(langItems,filePath,regexes);
                    }
                }
            }
        }


        /// <summary>
        /// Checks the parent of the given folder, not the folder itself, for a file with a .sln
        /// extension in any case, and returns the parent's path. Otherwise it repeats one level up.
        /// Reaching the root or hitting any I/O error yields null.
        /// </summary>
        static string GetProjectSlnDirectory(string directory)
        {
            try
            {
                if (!string.IsNullOrEmpty(directory) && Directory.Exists(directory))
                {
                    var info = Directory.GetParent(directory);
                    if (info != null)
                    {
                        foreach (var s in info.GetFiles())
                        {
                            if (".SLN".Equals(s.Extension.ToUpper()))
                                return info.FullName;
                        }
                        return GetProjectSlnDirectory(info.FullName);
                    }
                }
            }
            catch { }
            return null;
        }

        static void GetToBeTranslatedTextFormFile(Dictionary<string, string> langItems,string path,TextRegexer[] regexes)
        {
            // The .cs test is case-sensitive while the .designer.cs exclusion ignores case. So
            // Form1.Designer.cs is skipped, and a file ending in .CS is never read.
            if (path.EndsWith(".cs") && !path.EndsWith(".designer.cs", StringComparison.OrdinalIgnoreCase))
            {
                try
                {
                    string text = null;
                    using (StreamReader reader = new StreamReader(path))
                    {
                        text = reader.ReadToEnd();
                    }
                    if (!string.IsNullOrEmpty(text))
                    {
                        // All regexes add into the same dictionary, and Matches keeps the first
                        // entry for each text, so earlier regexes and earlier files win. Files
                        // that cannot be read are skipped silently.
                        foreach (var rex in regexes)
                        {
                            rex.Matches(text, langItems);
                        }
                    }
                }
                catch { }
            }
        }

        static void WriteFile(Dictionary<string, string> langItems,string path)
        {
            try
            {
                if (path.ToUpper().EndsWith(".JSON"))
                {
                    string err;
                    if (File.Exists(path))
                    {
                        var oldLangItems = JsonDeserializeFromFile<Dictionary<string, string>>(path, out err);
                        // A file that cannot be read is left as it is, so its translations are not lost.
                        if (oldLangItems == null && !string.IsNullOrEmpty(err)) throw new Exception(path + ": " + err);
                        if (oldLangItems != null)
                        {
                            foreach (var item in oldLangItems)
                            {
                                // Saved translations replace the newly collected values, but only
                                // for keys still found in the source. Keys present only in the old
                                // file are not written again.
                                if (langItems.ContainsKey(item.Key))
                                    langItems[item.Key] = item.Value;
                            }
                        }
                    }
                    // Entries are sorted by key into a new dictionary, and the file is then
                    // overwritten with UTF-8 text.
                    bool b = JsonSerializeToFile(langItems.
                        OrderBy(li => li.Key).
                        ToDictionary(k => k.Key, v => v.Value), path, out err);
                    if (!b) throw new Exception(path + ": " + err);
                }
            }
            catch (Exception ex)
            {
                // Every failure is shown in a message box and then rethrown to the caller.
                MessageBox.Show(ex.Message);
                throw ex;
            }
        }

        /// <summary>
        /// Returns default(T), with err holding either the exception message or the missing-path
        /// text. err stays empty when the JSON parses to null, and WriteFile treats that as having
        /// no saved translations.
        /// </summary>
        static T JsonDeserializeFromFile<T>(string path, out string err)
        {
            if (File.Exists(path))
            {
                try
                {
                    err = String.Empty;
                    using (StreamReader reader = new StreamReader(path, Encoding.UTF8))
                    {
                        var json = reader.ReadToEnd();
                        return JsonDeserializeFromString<T>(json, out err);
                    }
                }
                catch (Exception ex)
                {
                    err = ex.Message;
                }
            }
            else
            {
                err = "Path is not exist!";
            }
            return default(T);
        }

        static T JsonDeserializeFromString<T>(string json, out string err)
        {
            try
            {
                err = String.Empty;
                var obj = Newtonsoft.Json.JsonConvert.DeserializeObject<T>(json);
                if (obj != null)
                {
                    return obj;
                }
            }
            catch (Exception ex)
            {
                err = ex.Message;
            }
            return default(T);
        }

        static bool JsonSerializeToFile<T>(T obj, string path, out string err)
        {
            try
            {
                string json;
                if (JsonSerializeToString(obj, out json, out err))
                {
                    using (StreamWriter writer = new StreamWriter(path, false, Encoding.UTF8))
                    {
                        writer.Write(json);
                    }
                    return true;
                }
            }
            catch (Exception ex)
            {
                err = ex.Message;
            }
            return false;
        }

        /// <summary>
        /// A null object still counts as success with an empty string, so JsonSerializeToFile would
        /// write an empty file.
        /// </summary>
        static bool JsonSerializeToString<T>(T obj, out string json, out string err)
        {
            json = string.Empty;
            err = string.Empty;
            try
            {
                if (obj != null)
                    json = Newtonsoft.Json.JsonConvert.SerializeObject(obj);
                return true;
            }
            catch (Exception ex)
            {
                err = ex.Message;
            }
            return false;
        }
    }
}
