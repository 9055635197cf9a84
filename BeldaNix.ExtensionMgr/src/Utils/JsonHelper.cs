/*
 * Wraps Newtonsoft.Json serialization to and from strings and UTF-8 files. Failures are reported
 * through a bool result, or default(T), plus an error-message out parameter instead of exceptions.
 * The file methods read or write the whole text and delegate the conversion to the string methods.
 */
using System;
using System.Text;
using System.IO;

namespace BeldaNix.ExtensionMgr.Utils
{
    internal class JsonHelper
    {
        /// <summary>
        /// 把obj对象转换成json格式的字符串，并保存到文件path中
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="obj"></param>
        /// <returns></returns>
        public static bool JsonSerializeToFile<T>(T obj, string path, out string err)
        {
            try
            {
                string jsonstr;
                // On a serialization failure, err already holds the message from the inner call,
                // and the file is never opened.
                if (JsonSerializeToString<T>(obj, out jsonstr, out err))
                {
                    // false means overwrite. Encoding.UTF8 makes StreamWriter write a byte-order
                    // mark first.
                    using (StreamWriter writer = new StreamWriter(path, false, Encoding.UTF8))
                    {
                        writer.Write(jsonstr);
                    }
                    return true;
                }
            }
            catch (Exception ex)
            {
                // Only file errors reach here. A failed serialization returns through the false
                // path below with its own message.
                err = ex.Message;
            }

            return false;
        }



        /// <summary>
        /// 把obj对象转换成json格式的字符串
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="obj"></param>
        /// <returns></returns>
        public static bool JsonSerializeToString<T>(T obj, out string json, out string err)
        {
            json = string.Empty;
            err = string.Empty;
            try
            {
                // A null object yields an empty string with success, not the JSON text "null".
                if (obj != null) json = Newtonsoft.Json.JsonConvert.SerializeObject(obj);
                return true;
            }
            catch (Exception ex)
            {
                err = ex.Message;
            }
            return false;
        }

        public static string JsonSerializeToString(object obj)
        {
            string strJSON, err;
            // Calls the generic overload with T as object and discards the error. The empty string
            // therefore stands for both a null input and a failure.
            if (JsonSerializeToString(obj, out strJSON, out err))
                return strJSON;
            return string.Empty;
        }


        /// <summary>
        /// 把文件中json格式的字符串反序列化为obj对象
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="json"></param>
        /// <returns></returns>
        public static T JsonDeserializeFromFile<T>(string path, out string err)
        {
            // A missing file returns default(T) with a fixed message, without trying to read.
            if (File.Exists(path))
            {
                try
                {
                    err = string.Empty;
                    using (StreamReader reader = new StreamReader(path, Encoding.UTF8))
                    {
                        string json = reader.ReadToEnd();
                        // The error text from deserialization passes straight through to this
                        // method's caller.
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

        /// <summary>
        /// 把json格式的字符串反序列化为obj对象
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="json"></param>
        /// <returns></returns>
        public static T JsonDeserializeFromString<T>(string json, out string err)
        {
            try
            {
                err = string.Empty;
                var obj = Newtonsoft.Json.JsonConvert.DeserializeObject<T>(json);
                // A null result, as from the JSON text "null", falls through to default(T) with
                // err still empty, so it is indistinguishable from an empty value.
                if (obj != null) return obj;
            }
            catch (Exception ex)
            {
                err = ex.Message;
            }

            return default(T);
        }


    }
}
