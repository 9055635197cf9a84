/*
 * Reads and writes comma-separated rows in which every field is quoted and any quote inside a
 * field is doubled. One instance opens its file for either reading or writing, never both.
 * ReadLine joins physical lines until the quotes balance, then hands the record to RowToArray.
 * WriteLine formats fields with ArrayToRow, and Dispose closes whichever stream was opened.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace Multilingual {
    public class CSV : IDisposable {
        public string Path;
        public StreamReader reader;
        public StreamWriter writer;
        public Encoding Encoding = Encoding.Default;
        /// <summary>
        /// Creates an empty file when none exists so that the reader can open it. Read mode opens
        /// only reader. Otherwise only writer is opened, and it truncates the file, so ReadLine
        /// needs read true and WriteLine needs read false.
        /// </summary>
        public CSV(string path, bool read = true) {
            if (!File.Exists(path))
                File.Create(path).Close();
            Path = path;
            Encoding = Encoding.Default;
            if (read)
                reader = new StreamReader(Path, Encoding);
            else
                writer = new StreamWriter(Path, false, Encoding);
        }
        /// <summary>
        /// Same as the other constructor, but uses the given encoding instead of Encoding.Default.
        /// </summary>
        public CSV(string path, Encoding encoding, bool read = true) {
            Encoding = encoding;
            if (!File.Exists(path))
                File.Create(path).Close();
            Path = path;
            if (read)
                reader = new StreamReader(Path, Encoding);
            else
                writer = new StreamWriter(Path, false, Encoding);
        }
        /// <summary>
        /// Quotes each field, doubles its inner quotes and then drops the trailing comma; a null
        /// field becomes an empty quoted field. For example, fields a and b"c give "a","b""c".
        /// </summary>
        public static string ArrayToRow(params string[] arr) {
            string s = "";
            foreach (string s1 in arr) {
                if(s1==null)
                    s += "\"" + s1 + "\",";
                else
                    s += "\"" + s1.Replace("\"", "\"\"") + "\",";
            }
            return s.Remove(s.Length - 1);
        }
        /// <summary>
        /// Returns null for an empty row or an odd count of quote characters. Inside quotes, a
        /// doubled quote adds one quote and skips the second, a quote before a comma ends quoting,
        /// and a quote as the final character adds the field. For example, "a","b""c" yields a and
        /// b"c.
        /// </summary>
        public static string[] RowToArray(string row) {
            if (row.Length == 0)
                return null;
            else if (row.Count(ss => ss == '"') % 2 == 1)
                return null;
            List<string> list = new List<string>();
            string str = "";
            bool quote = false;
            for (int i = 0; i < row.Length; i++) {
                var a = row[i];
                //引号
                if (a == '"') {
                    //如果引号未闭合
                    if (quote) {
                        //如果不是最后一个字符
                        if (row.Length > i + 1) {
                            //如果下一个字符是逗号或引号
                            if (row[i + 1] == ',') {
                                quote = false;
                            } else if (row[i + 1] == '"') {
                                str += "\"";
                                i++;
                            }
                        } else {
                            list.Add(str);
                        }
                    } else {
                        quote = true;
                    }
                } else {
                    //逗号且不是字符
                    if (a == (',') && !quote) {
                        list.Add(str);
                        str = "";
                        // A comma as the last character means a final empty field, which must be
                        // added here because the loop ends right after.
                        if (i == row.Length - 1) {
                            list.Add(str);
                        }
                    } else {
                        str += a.ToString();
                        if (i == row.Length - 1) {
                            list.Add(str);
                        }
                    }
                }
            }
            return list.ToArray();
        }
        /// <summary>
        /// Counts physical lines, so a quoted field that spans several lines adds more than one.
        /// </summary>
        public static int GetLineCount(string path) {
            int count = 0;
            using (StreamReader reader = new StreamReader(path)) {
                while (reader.ReadLine() != null) {
                    count++;
                }
            }
            return count;
        }
        /// <summary>
        /// While the total quote count is odd, appends the next physical line after a CRLF, so a
        /// quoted field holding line breaks comes back as one record. Returns null at end of file.
        /// </summary>
        public string[] ReadLine() {
            string line = "";
            while (true) {
                string s;
                if ((s = reader.ReadLine()) != null) {
                    line += s;
                    //引号不成对
                    if (line.Count(ss => ss == '"') % 2 != 0) {
                        line += "\r\n";
                        continue;
                    }
                    return RowToArray(line);
                }
                return null;
            }
        }
        public void WriteLine(params string[] arr) {
            writer.WriteLine(ArrayToRow(arr));
        }
        public void Dispose() {
            if (reader != null) {
                reader.Close();
                reader.Dispose();
            }
            if (writer != null) {
                writer.Flush();
                writer.Close();
                writer.Dispose();
            }
        }
    }
}
