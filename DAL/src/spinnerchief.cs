/*
 * Sends text to a remote web service and returns its reply: Post fills defaults for blank options,
 * passes them as escaped query values, sends the UTF-8 text Base64-encoded as the POST body, and
 * decodes the Base64 reply back to text.
 */
using System;
using System.Net;
using System.Text;

namespace DAL
{
	public class spinnerchief
	{
		public string Post(string username,string password,string text, string wordquality ,string Wordscount,string spinfreq ,string spintype,string original,string protectwords)
		{
            // Blank options get fixed defaults, but the credentials and protectwords get none and
            // go out empty when null.
            if (string.IsNullOrEmpty(wordquality)) wordquality = "0";
            if (string.IsNullOrEmpty(Wordscount)) Wordscount = "5";
            if (string.IsNullOrEmpty(spinfreq)) spinfreq = "4";
            if (string.IsNullOrEmpty(original)) original = "0";
            if (string.IsNullOrEmpty(spintype)) spintype = "0";

            WebClient client = new WebClient();
            byte[] arr = Encoding.UTF8.GetBytes(text);
            string body = Convert.ToBase64String(arr);
            string url = "http://api.spinnerchief.com:9001/apikey=YOUR_API_KEY" +
                          "&username=" + EscapeValue(username) +
                          "&password=" + EscapeValue(password) +
                          "&wordquality=" + EscapeValue(wordquality) +
                          "&Wordscount=" + EscapeValue(Wordscount) +
                          "&spinfreq=" + EscapeValue(spinfreq) +
                          "&spintype=" + EscapeValue(spintype) +
                          "&original=" + EscapeValue(original) +
                          "&protectwords=" + EscapeValue(protectwords);
            // Network or HTTP failures surface as a WebException from UploadString.
            string stringResult = client.UploadString(url, "POST", body);
            // A reply that is not valid Base64 makes FromBase64String throw a FormatException.
            stringResult = Encoding.UTF8.GetString(Convert.FromBase64String(stringResult));

            return stringResult;
        }

        private static string EscapeValue(string value)
        {
            // Null becomes an empty value, so the parameter is still sent, e.g. "&protectwords=".
            return value == null ? string.Empty : Uri.EscapeDataString(value);
        }
    }
}
