/*
 * Holds one cookie as a JSON-mapped record: the parameterless constructor lets Newtonsoft.Json
 * fill it property by property, while the four-argument constructor sets the given fields and
 * fixed values for the rest.
 */
using Newtonsoft.Json;

namespace CommonLibExtend.Models
{
    /// <summary>
    /// 与谷歌插件【EditThisCookie】保存的Cookie格式一致
    /// </summary>
    class CookieItem
    {
        public CookieItem() { }

        /// <summary>
        /// Apart from the four arguments, every cookie built here is httpOnly and secure, neither
        /// host-only nor session, with path "/" and storeId "0".
        /// </summary>
        public CookieItem(string domain, string name, string value, double expirDate)
        {
            this.domain = domain;
            this.name = name;
            this.value = value;
            this.expirationDate = expirDate;

            this.hostOnly = false;
            this.httpOnly = true;
            this.path = "/";
            this.sameSite = "unspecified";
            this.secure = true;
            this.session = false;
            this.storeId = "0";
        }

        /// <summary>
        /// Each attribute pins the JSON key to the property's exact name, independent of serializer
        /// naming settings.
        /// </summary>
        [JsonProperty("domain")]
        public string domain { get; set; }
        [JsonProperty("expirationDate")]
        public double expirationDate { get; set; }
        [JsonProperty("hostOnly")]
        public bool hostOnly { get; set; }
        [JsonProperty("httpOnly")]
        public bool httpOnly { get; set; }
        [JsonProperty("name")]
        public string name { get; set; }
        [JsonProperty("path")]
        public string path { get; set; }
        [JsonProperty("sameSite")]
        public string sameSite { get; set; }
        [JsonProperty("secure")]
        public bool secure { get; set; }
        [JsonProperty("session")]
        public bool session { get; set; }
        [JsonProperty("storeId")]
        public string storeId { get; set; }
        [JsonProperty("value")]
        public string value { get; set; }

    }

}
