/*
 * Thin wrappers over Newtonsoft.Json that report failure through a bool, or a default value plus
 * an error string, instead of throwing. The manager uses the file pair: JsonDeserializeFromFile
 * reads a language file as a flat string dictionary, and JsonSerializeToFile writes one back. Each
 * file variant delegates the JSON step to its string variant and adds UTF-8 file I/O around it.
 */
using Newtonsoft.Json;
using System;
using System.IO;
using System.Text;
using Newtonsoft.Json.Linq;

namespace MultiLanguage
{
    internal static class JsonHelper
    {
        #region 对象 Json序列化

        /// <summary>
        /// 对象 Json序列化
        /// </summary>
        /// <typeparam name="T">对象类型</typeparam>
        /// <param name="obj">对象</param>
        /// <param name="path">文件路径</param>
        /// <param name="err">错误信息</param>
        /// <returns>是否成功</returns>
        public static bool JsonSerializeToFile<T>(T obj, string path, out string err)
        {
            try
            {
                // If serialization fails, err already holds its message, and the method returns
                // false without touching the file.
                if (JsonSerializeToString<T>(obj, out string json, out err))
                {
                    // 将文件流写入文件
                    using (StreamWriter sw = new StreamWriter(path, false, Encoding.UTF8))
                    {
                        sw.Write(json);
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
        /// 对象 Json序列化
        /// </summary>
        /// <typeparam name="T">对象类型</typeparam>
        /// <param name="obj">对象</param>
        /// <param name="json">Json字符串</param>
        /// <param name="err">错误消息</param>
        /// <returns>是否成功</returns>
        public static bool JsonSerializeToString<T>(T obj, out string json, out string err)
        {
            json = string.Empty;
            err = string.Empty;
            try
            {
                // A null object is not serialized: json stays empty and the call still reports
                // success, so JsonSerializeToFile then writes an empty file.
                if (obj != null) json = JsonConvert.SerializeObject(obj);
                return true;
            }
            catch (Exception ex)
            {
                err = ex.Message;
            }
            return false;
        }

        #endregion

        #region 序列化为string

        /// <summary>
        /// 序列化为string
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public static string JsonSerializeToString(object obj)
        {
            // Errors are dropped here; a failure and a null object both give an empty string.
            if (JsonSerializeToString<object>(obj, out string json, out string err)) return json;
            else return string.Empty;
        }

        #endregion

        #region Json文件 反序列化
        /// <summary>
        /// Json文件 反序列化
        /// </summary>
        /// <typeparam name="T">对像类型</typeparam>
        /// <param name="path">文件路径</param>
        /// <param name="err">错误信息</param>
        /// <returns>对象</returns>
        public static T JsonDeserializeFromFile<T>(string path, out string err)
        {
            // A missing file gives default(T) with a fixed message; a read or parse failure gives
            // default(T) with the exception's message.
            if (File.Exists(path))
            {
                try
                {
                    err = string.Empty;
                    // 创建一个文件流
                    using (StreamReader sr = new StreamReader(path, Encoding.UTF8))
                    {
                        // 读取整个文件
                        string json = sr.ReadToEnd();
                        return JsonDeserializeFromString<T>(json, out err);
                    }
                }
                catch (Exception er)
                {
                    err = er.Message;
                }
            }
            else
            {
                err = "Path is not exist!";
            }
            return default(T);
        }
        #endregion

        #region Json 反序列化
        /// <summary>
        /// Json 反序列化
        /// </summary>
        /// <typeparam name="T">对象类型</typeparam>
        /// <param name="json">Json字符串</param>
        /// <param name="err">错误消息</param>
        /// <returns>对象</returns>
        public static T JsonDeserializeFromString<T>(string json, out string err)
        {
            try
            {
                err = string.Empty;
                // Input such as the JSON literal null deserializes to null without an exception,
                // so the caller gets default(T) with an empty err and must check both.
                T obj = JsonConvert.DeserializeObject<T>(json);
                return obj != null ? obj : default(T);
            }
            catch (Exception ex)
            {
                err = ex.Message;
            }
            return default(T);
        }
        #endregion

        /// <summary>
        /// 从Cookie中读取指定名称的json属性
        /// </summary>
        /// <param name="cookie"></param>
        /// <param name="name"></param>
        /// <returns></returns>
        public static string GetJsonCookieValue(string cookie, string name)
        {
            string ret = "";
            try
            {
                // The cookie must be a JSON array of objects with name and value properties; text
                // that is not a JSON array makes the method return null.
                JArray jsonarr = JArray.Parse(cookie);

                try
                {
                    // The JSONPath filter selects the value of an entry, at any depth, whose name
                    // equals the argument. If the lookup throws, the inner catch keeps the empty
                    // string, so null means the input did not parse and empty means no usable
                    // match.
                    ret = jsonarr.SelectToken("$..[?(@.name=='" + name + "')].value").Value<string>();
                }
                catch { }
            }
            catch
            {
                return null;
            }

            return ret;
        }
    }
}
