/*
 * Turns objects into BinaryFormatter bytes and back, either in memory or through a file. Writing
 * accepts whatever graph the formatter can serialize. Both reading paths attach ModelBinder, which
 * resolves each type named in the stream and throws SerializationException for any type outside
 * its allow-list. The file variants catch every exception and pass it to WriteExceptionLog, so
 * after a failure ObjectToFile returns normally and FileToObject returns null. The in-memory
 * variants let exceptions reach the caller. WriteExceptionLog appends to a log under the user's
 * Personal folder and, for a failed read, tries to keep a copy of the file.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Text;

namespace SocketHelper
{
    /// <summary>
    /// 对象与Byte[]相互转换
    /// </summary>
    public class ConvertObjectHelper
    {
        /// <summary>
        /// 对象序列化成Byte[]
        /// </summary>
        /// <param name="obj">对象</param>
        /// <returns>字符数组</returns>
        public static byte[] ObjectToBytes(object obj)
        {
            byte[] byteArray;
            using (MemoryStream ms = new MemoryStream())
            {
                System.Runtime.Serialization.IFormatter iFormatter = new BinaryFormatter();
                iFormatter.Serialize(ms, obj);
                // ToArray copies only the bytes written, not the stream's whole internal buffer,
                // so the array length equals the serialized size.
                byteArray = ms.ToArray();
            }
            return byteArray;
        }

        /// <summary>
        /// 将Byte[]反序列化成对象
        /// </summary>
        /// <param name="buff"></param>
        /// <returns></returns>
        public static object BytesToObject(byte[] buff)
        {
            object Obj;
            // A null buff throws NullReferenceException at buff.Length before any stream is made.
            using (MemoryStream ms = new MemoryStream(buff, 0, buff.Length))
            {
                // The binder limits which types this call can create; without it the formatter
                // would load any type the bytes name.
                System.Runtime.Serialization.IFormatter iFormatter = new BinaryFormatter { Binder = new ModelBinder() };
                Obj= iFormatter.Deserialize(ms);
            }
            return Obj;
        }


        /// <summary>
        ///  把对象序列化成流再写入文件
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="filepath"></param>
        public static void ObjectToFile(object obj, string filepath)
        {
            try
            {
                using (FileStream fs = new FileStream(filepath, FileMode.Create, FileAccess.Write))
                {
                    System.Runtime.Serialization.IFormatter iFormatter = new BinaryFormatter();
                    iFormatter.Serialize(fs, obj);
                }
            }
            catch (Exception ex)
            {
                // No path is passed, which makes WriteExceptionLog label the entry as a
                // serialization failure.
                WriteExceptionLog(ex);
            }
        }

        /// <summary>
        /// 读取文件流还原为对象
        /// </summary>
        /// <param name="filepath"></param>
        /// <returns></returns>
        public static object FileToObject(string filepath)
        {
            object obj = null;
            try
            {
                using (FileStream fs = new FileStream(filepath, FileMode.Open, FileAccess.Read))
                {
                    System.Runtime.Serialization.IFormatter iFormatter = new BinaryFormatter { Binder = new ModelBinder() };
                    obj = iFormatter.Deserialize(fs);
                }
            }
            catch (Exception ex)
            {
                WriteExceptionLog(ex, filepath);
            }
            // On any exception obj stays null, so callers see null in place of the error.
            return obj;
        }

        /// <summary>
        /// Lets BinaryFormatter make only this assembly's types and the lists, dictionaries, arrays and plain
        /// values that they hold; any other type in the data is refused.
        /// </summary>
        private class ModelBinder : SerializationBinder
        {
            /// <summary>
            /// Generic definitions that may appear, each only with allowed type arguments. The last
            /// entry is the definition of the runtime class behind
            /// EqualityComparer&lt;string&gt;.Default, which a serialized Dictionary with string
            /// keys carries as its comparer.
            /// </summary>
            private static readonly Type[] Generics = { typeof(List<>), typeof(Dictionary<,>), typeof(KeyValuePair<,>), EqualityComparer<string>.Default.GetType().GetGenericTypeDefinition() };

            public override Type BindToType(string assemblyName, string typeName)
            {
                Type type = Type.GetType(typeName + ", " + assemblyName);
                if (type == null || !Allowed(type)) throw new SerializationException("Type not allowed: " + typeName);
                return type;
            }

            private static bool Allowed(Type type)
            {
                if (type.IsArray) return Allowed(type.GetElementType());
                // Checked recursively. Dictionary<string, List<int>[]> passes because string, the
                // array's List<int> and int all pass. List<object> or a decimal value is refused,
                // as object and decimal are neither primitive nor declared in this assembly.
                if (type.IsGenericType) return Generics.Contains(type.GetGenericTypeDefinition()) && type.GetGenericArguments().All(Allowed);
                return type.Assembly == typeof(ModelBinder).Assembly || type.IsPrimitive || type == typeof(string) || type == typeof(DateTime);
            }
        }

        /// <summary>
        /// Errors in this method itself, such as an unwritable log folder, are not caught and
        /// escape from the caller's catch block.
        /// </summary>
        private static void WriteExceptionLog(Exception ex, string filepath = null)
        {
            if (ex != null)
            {
                string filedir = Environment.GetFolderPath(Environment.SpecialFolder.Personal) + "\\VpsExceptionLog";
                if (!Directory.Exists(filedir)) Directory.CreateDirectory(filedir);

                StringBuilder sb = new StringBuilder();

                sb.AppendLine("-------------------------------------------------------------------------------------------------------");
                if (string.IsNullOrEmpty(filepath))
                {
                    sb.AppendLine("序列化失败！");
                }
                else
                {
                    sb.AppendLine("反序列化失败！");
                    // Each failed read gets its own copy under a new GUID name, so earlier copies
                    // are kept.
                    string newFilePath = Path.Combine(filedir, Guid.NewGuid().ToString("N") + ".dat");
                    if (File.Exists(filepath))
                    {
                        // A failed copy is ignored so that the message and stack trace are still
                        // logged.
                        try
                        {
                            File.Copy(filepath, newFilePath);
                            sb.AppendLine("序列化文件：" + newFilePath);
                        }
                        catch (Exception) { }
                    }
                }
                sb.AppendLine("Message: " + ex.Message);
                sb.AppendLine("StackTrace: " + ex.StackTrace);

                using (StreamWriter sw = new StreamWriter(Path.Combine(filedir, "exception.log"), true, Encoding.UTF8))
                {
                    sw.WriteLine(sb.ToString());
                }
            }
        }

    }
}
