/*
 * Static helpers for the rest of the framework. Encrypt and Decrypt turn text into an uppercase
 * hex string and back with DES, both reading the shared EncryptKey, so a value only decrypts under
 * the same key that encrypted it. The MD5 methods return uppercase hex digests of UTF-8 text,
 * either 32 or 16 characters long. The remaining methods build readable text: a multi-line
 * exception report, a byte count with a unit suffix, and a duration split into hours, minutes and
 * seconds.
 */
using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace WebRTCFramework.Foundation
{
    /// <summary>
    /// 工具箱
    /// </summary>
    public class Tools
    {
        /// <summary>
        /// 加解密码
        /// </summary>
        public static string EncryptKey = "CHANGEME";

        #region DES加密

        /// <summary>
        /// 加密
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public static string Encrypt(string data)
        {
            string temp = string.Empty;
            using (DESCryptoServiceProvider dsp = new DESCryptoServiceProvider())
            {
                // Decrypt decodes with the same Encoding.Default, so text round-trips only under
                // the same default encoding.
                byte[] bytes = Encoding.Default.GetBytes(data);
                // DES needs an 8-byte key and IV, so EncryptKey must encode to exactly eight ASCII
                // bytes or these assignments throw; the same bytes serve as both key and IV.
                dsp.Key = Encoding.ASCII.GetBytes(EncryptKey);
                dsp.IV = Encoding.ASCII.GetBytes(EncryptKey);
                using (MemoryStream ms = new MemoryStream())
                {
                    using (CryptoStream cs = new CryptoStream(ms, dsp.CreateEncryptor(), CryptoStreamMode.Write))
                    {
                        cs.Write(bytes, 0, bytes.Length);
                        // Writes the padded final block; without it the last block would be
                        // missing from ms, and the output length is always a multiple of 8 bytes,
                        // e.g. 5 input bytes become 8 bytes and 16 hex characters.
                        cs.FlushFinalBlock();
                        StringBuilder strBuilder = new StringBuilder();
                        byte[] by = ms.ToArray();
                        for (int i = 0; i < by.Length; i++)
                        {
                            byte bt = by[i];
                            // Two uppercase hex digits per byte, e.g. 10 becomes "0A", which is
                            // the form Decrypt parses back.
                            strBuilder.AppendFormat("{0:X2}", bt);
                        }
                        temp = strBuilder.ToString();
                        strBuilder.ToString();
                    }
                }
            }
            return temp;
        }

        /// <summary>
        /// 解密
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public static string Decrypt(string data)
        {
            MemoryStream ms = null;
            using (DESCryptoServiceProvider dsp = new DESCryptoServiceProvider())
            {
                // Each pair of characters is one byte; with an odd length the last character is
                // ignored.
                byte[] bytes = new byte[data.Length / 2];
                for (int x = 0; x < data.Length / 2; x++)
                {
                    // Parses one pair as base 16, e.g. "0A" gives 10; a non-hex pair throws
                    // FormatException.
                    int i = (Convert.ToInt32(data.Substring(x * 2, 2), 16));
                    bytes[x] = (byte)i;
                }
                dsp.Key = Encoding.ASCII.GetBytes(EncryptKey);
                dsp.IV = Encoding.ASCII.GetBytes(EncryptKey);
                ms = new MemoryStream();
                using (ms)
                {
                    using (CryptoStream cs = new CryptoStream(ms, dsp.CreateDecryptor(), CryptoStreamMode.Write))
                    {
                        cs.Write(bytes, 0, bytes.Length);
                        // Removes the padding; a wrong key or altered ciphertext makes this throw
                        // CryptographicException.
                        cs.FlushFinalBlock();
                        return Encoding.Default.GetString(ms.ToArray());
                    }
                }
            }
        }

        #endregion

        #region MD5

        /// <summary>
        /// 32位加密
        /// </summary>
        /// <param name="inputString"></param>
        /// <returns></returns>
        public static string MD5Encript32(string inputString)
        {
            //md5加密   
            string retString = string.Empty;
            byte[] hashs;
            using (MD5 md5 = MD5.Create())
            {
                hashs = md5.ComputeHash(Encoding.UTF8.GetBytes(inputString));
            }
            // The 16-byte digest becomes 32 uppercase hex characters.
            for (int i = 0; i < hashs.Length; i++)
            {
                retString += hashs[i].ToString("X2");
            }
            return retString;
        }

        /// <summary>
        /// 16位加密
        /// </summary>
        /// <param name="inputString"></param>
        /// <returns></returns>
        public static string MD5Encript16(string inputString)
        {
            string returnString = string.Empty;
            using (MD5CryptoServiceProvider md5CSP = new MD5CryptoServiceProvider())
            {
                // Takes digest bytes 4 through 11 as hyphen-separated hex such as "AB-CD-...";
                // after the hyphens are removed the 16 characters equal characters 8 to 23 of
                // MD5Encript32 for the same input.
                returnString = BitConverter.ToString(md5CSP.ComputeHash(Encoding.UTF8.GetBytes(inputString)), 4, 8);
                returnString = returnString.Replace("-", "");
            }
            return returnString;
        }

        #endregion

        #region 全局扩展

        /// <summary>
        /// 获取错误消息
        /// </summary>
        /// <param name="ex"></param>
        /// <param name="customMessage"></param>
        /// <returns></returns>
        public static string FormatException(System.Exception ex, string customMessage = "")
        {
            StringBuilder errorMsg = new StringBuilder();

            // The timestamp line is always written first, even when ex is null.
            errorMsg.AppendLine("【时间】：" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));

            if (!string.IsNullOrEmpty(customMessage))
            {
                errorMsg.AppendLine("【自定义错误信息】：" + customMessage);
            }

            // With no exception the report holds only the timestamp and the optional custom
            // message.
            if (ex == null)
            {
                return errorMsg.ToString();
            }

            errorMsg.AppendLine("【错误类型】：" + ex.GetType().Name);
            errorMsg.AppendLine("【错误信息】：" + ex.Message);
            errorMsg.AppendLine("【堆栈跟踪】：" + ex.StackTrace);

            // Only one level of InnerException is reported here.
            if (ex.InnerException != null)
            {
                errorMsg.AppendLine("【内部异常】：" + ex.InnerException.Message);
                errorMsg.AppendLine("【内部异常堆栈跟踪】：" + ex.InnerException.StackTrace);
            }

            // Each inner exception of an AggregateException is numbered from 1, with its message
            // and then its stack trace, each followed by up to two more nested levels.
            if (ex is AggregateException aggregateException)
            {
                ReadOnlyCollection<Exception> innerExceptions = aggregateException.InnerExceptions;
                for (int i = 0; i < innerExceptions.Count; i++)
                {
                    Exception innerException = innerExceptions[i];
                    errorMsg.AppendLine(string.Format("【第{0}个错误信息】{1}", i + 1, innerException.Message));
                    if (innerException.InnerException != null)
                    {
                        errorMsg.AppendLine(innerException.InnerException.Message ?? "");
                        if (innerException.InnerException.InnerException != null)
                        {
                            errorMsg.AppendLine(innerException.InnerException.InnerException.Message ?? "");
                        }
                    }

                    errorMsg.AppendLine(string.Format("【第{0}个错误堆栈跟踪】：{1}", i + 1, innerException.StackTrace));
                    if (innerException.InnerException != null)
                    {
                        errorMsg.AppendLine(innerException.InnerException.StackTrace ?? "");
                        if (innerException.InnerException.InnerException != null)
                        {
                            errorMsg.AppendLine(innerException.InnerException.InnerException.StackTrace ?? "");
                        }
                    }
                }
            }

            return errorMsg.ToString();
        }

        /// <summary>
        /// 格式化文件大小
        /// </summary>
        /// <returns></returns>
        public static string GetCharSize(float length)
        {
            string[] suffix = { "B", "KB", "MB", "GB", "TB", "PB" };
            int idx = 0;
            float div = 1024.0f;

            // Divides by 1024 until the value drops below 1024, one suffix step each time; e.g.
            // 1536 gives 1.5 and idx 1, so "1.50KB". Values under 1024, including negatives, stay
            // in B.
            while (true)
            {
                if (length < div)
                    break;
                length /= div;
                ++idx;
            }
            return length.ToString("F2") + suffix[idx];
        }

        /// <summary>
        /// 格式化时间
        /// </summary>
        /// <param name="time"></param>
        /// <returns></returns>
        public static string GetFormatedTime(TimeSpan time)
        {
            string result = "";

            // Truncates to whole seconds before splitting.
            var total = (int)(time.TotalMilliseconds / 1000);
            var h = 0;
            var m = 0;

            // e.g. 3725 seconds gives m = 62, total = 5, then h = 1, m = 2, so "1小时2分5秒".
            if (total >= 60)
            {
                m = total / 60;
                total %= 60;

                if (m >= 60)
                {
                    h = m / 60;
                    m %= 60;
                }
            }

            // Seconds always appear, while zero minutes or hours are left out, e.g. 3600 seconds
            // gives "1小时0秒".
            result = total + "秒";

            if (m > 0)
            {
                result = m + "分" + result;
            }

            if (h > 0)
            {
                result = h + "小时" + result;
            }

            return result;
        }

        #endregion
    }
}
