/*
 * Asks a remote licensing endpoint whether a software identifier may still be used, and turns the
 * reply into a "code|message" string. It posts the id as a form field, retries only after
 * exceptions, and maps "1" to success, "-1" to expiry and any other reply to stopped.
 */
using System;
using System.Text;
using System.Security;
using System.Security.Cryptography;

namespace Elvifen
{
    public class Elvifen
    {

        #region 更改
        /// <summary>
        /// 通用验证接口（无序列号验证）
        /// </summary>
        /// <param name="id">软件标识</param>
        /// <returns>
        /// 1|Success
        /// 0|The software has expired, please contact the developer.
        /// 0|The software has been stopped, please contact the developer.
        /// 0|Network connection failed
        /// </returns>
        public string IsInUse(string id)
        {

            System.Net.WebClient wc = new System.Net.WebClient();
            wc.Encoding = Encoding.ASCII;
            string url = "http://api.licensing.example/Client/IsInUse";
            System.Collections.Specialized.NameValueCollection data = new System.Collections.Specialized.NameValueCollection();
            data.Add("id", id.ToString());
            int i = 0;
            string ret;
            // Any reply ends the loop, so at most three requests are sent.
            while (i < 3)
            {
                try
                {
                    // The exact comparisons below mean a reply such as "1\n" falls through to the
                    // stopped case.
                    string str = Encoding.UTF8.GetString(wc.UploadValues(url, "POST", data));
                    if (str.Equals("1"))
                    {
                        ret = "1|Success";
                        return ret;
                    }
                    if (str.Equals("-1"))
                    {
                        ret = "0|The software has expired, please contact the developer.";
                        return ret;
                    }
                    ret = "0|The software has been stopped, please contact the developer.";
                    return ret;
                }
                catch
                {

                }
                i += 1;
            }
            // Reached only after three consecutive exceptions.
            ret = "0|Network connection failed";
            return ret;
        }
        #endregion
    }
}
