/*
 * Holds one server request (URL, headers, content type, body and timeout) and derives lookup data
 * from it. Setting Url rebuilds the QueryString map, and setting Body parses a JSON object when
 * ContentType is Json, so ContentType must be set before Body. GetFromQueryString and GetFromBody
 * read a named field from that derived data and convert it to the requested type, throwing with
 * the display name when the field is missing or malformed. StartCalcTimeout arms a timer linked to
 * CtsCancel that raises OnTimeout and then OnError, and StopCalcTimeout or Dispose release it.
 */
#pragma warning disable IDE1006
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using WebRTCFramework.Foundation;

namespace WebRTCFramework.Server.Internal
{
    public class Request : IDisposable
    {
        public delegate void ErrorHandler(string message);
        public delegate void ResponseHandler(Response response);

        [JsonIgnore]
        public ResponseHandler OnResponse;
        [JsonIgnore]
        public ErrorHandler OnError;

        internal ErrorHandler OnTimeout;

        public Request()
        {
            Headers = new Dictionary<string, string>();
            QueryString = new Dictionary<string, string>();
            RequestId = SnowflakeId.Default().NextId().ToString();
            // Timeout is in milliseconds because it is passed to CancelAfter, so 120000 means 120
            // seconds.
            Timeout = 120000;
            CtsCancel = new CancellationTokenSource();
        }


        /// <summary>
        /// Chaining to the parameterless constructor means the collections, RequestId and CtsCancel
        /// already exist before Context is assigned.
        /// </summary>
        public Request(Context context) : this()
        {
            Context = context;
        }


        private CancellationTokenSource _ctsCancel;
        private CancellationTokenSource _ctsTimeout;
        /// <summary>
        /// Set only when the body is parsed as JSON. While it is null, GetFromBody treats every key
        /// as absent.
        /// </summary>
        private JObject _jobject;

        private long _contentLength;
        private string _requestId;

        private string _body;
        private string _url;
        private Context _context;
        private Dictionary<string, string> _headers;
        private ContentType _contentType;
        private int _timeout;
        private Dictionary<string, string> _queryString;
        [JsonIgnore]
        public CancellationTokenSource CtsCancel
        {
            get => _ctsCancel;
            set => _ctsCancel = value;
        }

        [JsonIgnore]
        public CancellationTokenSource CtsTimeout
        {
            get => _ctsTimeout;
            set => _ctsTimeout = value;
        }

        public string RequestId
        {
            get => _requestId;
            set => _requestId = value;
        }

        [JsonIgnore]
        private JObject JObject
        {
            get => _jobject;
            set => _jobject = value;
        }

        [JsonIgnore]
        public Context Context
        {
            get => _context;
            set => _context = value;
        }

        public string Url
        {
            get => _url;
            set
            {
                _url = value;
                BuildQueryString();
            }
        }

        public Dictionary<string, string> Headers
        {
            get => _headers;
            set => _headers = value;
        }

        public ContentType ContentType
        {
            get => _contentType;
            set => _contentType = value;
        }

        public long ContentLength
        {
            get => _contentLength;
            set => _contentLength = value;
        }

        public string Body
        {
            get => _body;
            set
            {
                _body = value;
                BuildBody();
            }
        }

        /// <summary>
        /// 执行请求超时，默认120s
        /// </summary>
        public int Timeout
        {
            get => _timeout;
            set => _timeout = value;
        }

        [JsonIgnore]
        public Dictionary<string, string> QueryString
        {
            get => _queryString;
            set => _queryString = value;
        }

        internal void StartCalcTimeout()
        {
            if (Timeout <= 0)
            {
                return;
            }

            var _ = CtsCancel.Token;
            // The linked source is cancelled either when CtsCancel is cancelled or when
            // CancelAfter elapses, and both cases run the same callback.
            CtsTimeout = CancellationTokenSource.CreateLinkedTokenSource(CtsCancel.Token);
            var token = CtsTimeout.Token;
            // The callback runs once, on the first cancellation. It invokes OnTimeout before
            // OnError with the same message. If CtsCancel is already cancelled, Register runs it
            // immediately.
            token.Register(() =>
            {
                OnTimeout?.Invoke("执行请求超时");
                OnError?.Invoke("执行请求超时");
            }
            );
            CtsTimeout.CancelAfter(Timeout);
        }

        internal void StopCalcTimeout()
        {
            // Disposing the linked source stops its pending timer, so the timeout callback no
            // longer fires once the request has finished.
            if (CtsTimeout != null)
            {
                CtsTimeout.Dispose();
                CtsTimeout = null;
            }
        }

        private void BuildQueryString()
        {
            QueryString.Clear();
            // The URL is split on "?" and only the part after the first "?" is read. For example,
            // "/a?x=1&y=2" gives x→"1" and y→"2". A URL that begins with "?" leaves a single
            // entry, so nothing is parsed.
            var urlparamsArray = Url.Split(new[] { "?" }, StringSplitOptions.RemoveEmptyEntries);
            if (urlparamsArray.Length <= 1)
            {
                return;
            }
            var urlparams = urlparamsArray[1].Split(new[] { "&" }, StringSplitOptions.RemoveEmptyEntries);
            for (int i = 0; i < urlparams.Length; i++)
            {
                var param = urlparams[i].Split(new[] { "=" }, StringSplitOptions.RemoveEmptyEntries);
                // Pairs such as "x=" or "a=b=c" do not split into exactly two parts and are
                // skipped silently.
                if (param.Length != 2)
                {
                    continue;
                }
                var key = param[0];
                var value = param[1];
                // Values are stored as written, without URL decoding. A key repeated in the URL
                // keeps its last value.
                QueryString[key] = value;
            }
        }

        private void BuildBody()
        {
            // Only Json content is parsed. Any other content type leaves JObject as it was.
            switch (ContentType)
            {
                case ContentType.Json:
                    if (string.IsNullOrEmpty(Body))
                    {
                        return;
                    }
                    // JObject.Parse throws on invalid JSON or on a top-level value that is not an
                    // object, so the Body setter can throw.
                    JObject = JObject.Parse(Body);
                    return;
            }
        }

        /// <summary>
        /// 从Post体中获取字段值，做类型转换
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="key"></param>
        /// <param name="displayName"></param>
        /// <param name="isRequired"></param>
        /// <returns></returns>
        public T GetFromBody<T>(string key, string displayName = null, bool isRequired = true)
        {
            JToken obj = null;
            T newval = default;
            Type newtype = default;
            T returnV = default;
            if (displayName == null)
            {
                displayName = key;
            }
            // A missing key, or a request without a parsed JSON body, falls through to the
            // isRequired check.
            if (JObject?.TryGetValue(key, out obj) == true)
            {
                try
                {
                    object tempValue = null;
                    switch (obj.Type)
                    {
                        // An explicit JSON null returns default(T) even when isRequired is true.
                        case JTokenType.Null:
                            returnV = default;
                            break;
                        default:
                            // The token's string form is converted. A JSON string yields its raw
                            // text, and an object or array yields JSON text that is deserialized
                            // below.
                            tempValue = obj.ToString();
                            newtype = typeof(T);
                            // Types implementing IConvertible (numbers, string, DateTime and
                            // similar) go through Convert.ChangeType, so the text "42" becomes the
                            // int 42.
                            if (newtype is IConvertible || typeof(IConvertible).IsAssignableFrom(newtype))
                            {
                                newval = (T)Convert.ChangeType(tempValue, newtype);
                            }
                            else if (newtype.IsGenericType && newtype.GetGenericTypeDefinition() == typeof(Nullable<>))
                            {
                                // Nullable types such as int? are converted to their underlying
                                // type, so "5" becomes 5 and is then boxed into T.
                                newval = (T)Convert.ChangeType(tempValue, Nullable.GetUnderlyingType(newtype));
                            }
                            else
                            {
                                newval = JsonConvert.DeserializeObject<T>(tempValue.ToString());
                            }
                            break;
                    }
                    returnV = newval;
                }
                catch (Exception ex)
                {
                    // Any conversion failure is replaced by an ArgumentException carrying only
                    // displayName plus the format-error text. The inner exception is not attached.
                    throw new ArgumentException(displayName + "数据格式错误");
                }
            }
            else
            {
                if (isRequired)
                {
                    throw new ArgumentNullException(displayName + "是必须字段");
                }
                else
                {
                    return default;
                }
            }
            return returnV;
        }

        /// <summary>
        /// 从Url参数中获取字段值，做类型转换
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="key"></param>
        /// <param name="displayName"></param>
        /// <param name="isRequired"></param>
        /// <returns></returns>
        public T GetFromQueryString<T>(string key, string displayName = null, bool isRequired = true)
        {
            if (QueryString.Keys.Contains(key))
            {
                var value = QueryString[key];
                try
                {
                    T t;
                    var type = typeof(T);
                    if (type is IConvertible || typeof(IConvertible).IsAssignableFrom(type))
                    {
                        // Query values are raw, undecoded strings, so only text that
                        // Convert.ChangeType accepts for the type succeeds.
                        t = (T)Convert.ChangeType(value, type);
                    }
                    else
                    {
                        // Nullable and other non-IConvertible types are parsed as JSON text here.
                        // For example, "5" becomes 5 as int?.
                        t = JsonConvert.DeserializeObject<T>(value);
                    }
                    return t;
                }
                catch (Exception ex)
                {
                    // Unlike GetFromBody, this method does not replace a null displayName with
                    // key.
                    throw new ArgumentException(displayName + "数据格式错误");
                }
            }
            else
            {
                if (isRequired)
                {
                    throw new ArgumentNullException(displayName + "是必须字段");
                }
                else
                {
                    return default;
                }
            }
        }
        /// <summary>
        /// Dispose must be the last call on the request, because it sets CtsCancel to null and both
        /// StartCalcTimeout and Dispose dereference it.
        /// </summary>
        public void Dispose()
        {
            if (CtsTimeout != null)
            {
                CtsTimeout.Dispose();
                CtsTimeout = null;
            }
            CtsCancel.Dispose();
            CtsCancel = null;
        }
    }
}
