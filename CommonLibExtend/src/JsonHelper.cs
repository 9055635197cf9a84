/*
 * Wraps Newtonsoft.Json to turn objects into JSON strings or UTF-8 files and back, and to read
 * typed values out of parsed JSON by JSONPath. The file methods delegate to the string methods,
 * which report failure through a bool or a default result plus an err message rather than by
 * throwing. The value readers swallow every exception and return a fixed fallback, so a missing
 * path and an unconvertible value look the same to callers.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace CommonLibExtend
{
    public static class JsonHelper
    {
        /// <summary>
        /// 对象序列化到文件
        /// </summary>
        public static bool JsonSerializeToFile<T>(T obj, string path, out string err)
        {
            try
            {
                // Serialization runs before the file is opened, so a serialization failure leaves
                // the file untouched with err already set; a null obj still succeeds and
                // overwrites the file with empty content.
                if (JsonSerializeToString<T>(obj, out string json, out err))
                {
                    using (System.IO.StreamWriter sw = new System.IO.StreamWriter(path, false, Encoding.UTF8))
                    {
                        sw.Write(json);
                    }
                    return true;
                }
            }
            catch (Exception e)
            {
                err = e.Message;
            }
            return false;
        }

        /// <summary>
        /// 对象序列化为JSON字符串
        /// </summary>
        /// <param name="obj">对象参数</param>
        /// <param name="json">json字符串</param>
        /// <returns>是否成功</returns>
        public static bool JsonSerializeToString<T>(T obj, out string json, out string err)
        {
            json = string.Empty;
            err = string.Empty;
            try
            {
                // A null obj counts as success with json left empty, so the flag alone cannot tell
                // null from a serialized value.
                if (obj != null)
                    json = JsonConvert.SerializeObject(obj);
                return true;
            }
            catch (Exception e)
            {
                err = e.Message;
            }
            return false;
        }

        /// <summary>
        /// 对象序列化为JSON字符串
        /// </summary>
        /// <param name="obj">对象参数</param>
        /// <returns>json字符串</returns>
        public static string JsonSerializeToString(object obj)
        {
            // Failure and null input both come back as an empty string; the error text is dropped.
            if (JsonSerializeToString(obj, out string json, out _))
                return json;
            return string.Empty;
        }

        /// <summary>
        /// json字符串反序列化为对象
        /// </summary>
        /// <typeparam name="T">反序列化出的对象类型</typeparam>
        /// <param name="path">文件路径</param>
        public static T JsonDeserializeFromFile<T>(string path, out string err)
        {
            // A missing file is reported through err, and default is returned without throwing.
            if (System.IO.File.Exists(path))
            {
                try
                {
                    err = string.Empty;
                    using (System.IO.StreamReader sr = new System.IO.StreamReader(path, Encoding.UTF8))
                    {
                        string str = sr.ReadToEnd();
                        return JsonDeserializeFromString<T>(str, out err);
                    }
                }
                catch (Exception e)
                {
                    err = e.Message;
                }
            }
            else
            {
                err = "Path is not exist!";
            }

            return default;
        }

        /// <summary>
        /// json字符串反序列化为对象
        /// </summary>
        /// <typeparam name="T">反序列化出的对象类型</typeparam>
        /// <param name="json">json字符串</param>
        /// <returns>反序列化出的对象</returns>
        public static T JsonDeserializeFromString<T>(string json, out string err)
        {
            try
            {
                err = string.Empty;
                var t = JsonConvert.DeserializeObject<T>(json);
                // JSON such as the literal null deserializes to null and returns default with err
                // still empty, so an empty err alone does not prove an object was produced.
                if (t != null)
                    return t;
            }
            catch (Exception e)
            {
                err = e.Message;
            }
            return default;
        }

        public static int GetIntValue(JObject jObject, string path)
        {
            try
            {
                var token = jObject.SelectToken(path);
                // A missing path gives a null token and thus -1; a value that cannot convert to
                // int, or a path matching several tokens, throws and also ends in -1, so a stored
                // -1 cannot be told from failure.
                return token?.Value<int>() ?? -1;
            }
            catch { }
            return -1;
        }


        public static int GetIntValue(JToken jToken, string path)
        {
            try
            {
                var token = jToken.SelectToken(path);
                return token?.Value<int>() ?? -1;
            }
            catch { }
            return -1;
        }

        public static bool GetBoolValue(JObject jObject, string path)
        {
            try
            {
                var token = jObject.SelectToken(path);
                return token?.Value<bool>() ?? false;
            }
            catch { }
            return false;
        }


        public static bool GetBoolValue(JToken jToken, string path)
        {
            try
            {
                var token = jToken.SelectToken(path);
                return token?.Value<bool>() ?? false;
            }
            catch { }
            return false;
        }

        public static string GetStringValue(JObject jObject, string path)
        {
            try
            {
                var token = jObject.SelectToken(path);
                // Non-string primitives are converted, so a number 42 comes back as "42"; objects
                // and arrays throw and yield an empty string.
                return token?.Value<string>() ?? "";
            }
            catch { }
            return "";
        }

        public static string GetStringValue(JToken jToken, string path)
        {
            try
            {
                var token = jToken.SelectToken(path);
                return token?.Value<string>() ?? "";
            }
            catch { }
            return "";
        }

        public static string GetStringValueFromList(JObject jObject, string path, int index = 0)
        {
            // Negative indexes are clamped, so -3 reads the first match; an index past the end
            // gives an empty string.
            if (index < 0) index = 0;
            try
            {
                // SelectTokens returns every match, so a wildcard path such as items[*].name with
                // index 1 yields the second item's name.
                var tokens = jObject.SelectTokens(path)?.ToList();
                if (tokens != null)
                {
                    if (tokens.Count > 0 && index < tokens.Count)
                    {
                        return tokens[index].Value<string>() ?? "";
                    }
                }
            }
            catch { }
            return "";
        }

        public static string GetStringValueFromList(JToken jToken, string path, int index = 0)
        {
            if (index < 0) index = 0;
            try
            {
                // Unlike the JObject overload, this takes a single token and converts it to a
                // list, so path must name an array: for {"tags":["a","b"]}, path tags with index 1
                // gives b; a non-array token throws and gives an empty string.
                var tokens = jToken.SelectToken(path)?.ToObject<List<string>>() ?? new List<string>();
                if (tokens != null && tokens.Count > 0 && index < tokens.Count)
                {
                    return tokens[index];
                }
            }
            catch { }
            return "";
        }

        public static string GetJsonCookieValue(string cookie, string name)
        {
            try
            {
                var jsonValue = "";
                var jArr = JArray.Parse(cookie);
                try
                {
                    // No match leaves SelectToken returning null so the Value call throws, and
                    // several matches throw too; both leave jsonValue empty, so an absent cookie
                    // gives an empty string while text that is not a JSON array fails Parse and
                    // returns null.
                    jsonValue = jArr.SelectToken("$..[?(@.name=='" + name + "')].value").Value<string>();
                }
                catch  { }

                return jsonValue;
            }
            catch  { }
            return default;
        }

    }
}
