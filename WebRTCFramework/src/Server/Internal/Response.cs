using Newtonsoft.Json;
using System.Collections.Generic;
using WebRTCFramework.Server.Internal.Routing;

namespace WebRTCFramework.Server.Internal
{
    /// <summary>
    /// 응답정보
    /// </summary>
    public class Response : System.IDisposable
    {
        /// <summary>
        /// REQUEST ID
        /// </summary>
        private string requestId = null;

        /// <summary>
        /// CONTEXT
        /// </summary>
        private readonly Context context = null;

        /// <summary>
        /// 헤더 리스트
        /// </summary>
        private Dictionary<string, string> headers = null;

        /// <summary>
        /// CONTENT TYPE
        /// </summary>
        private ContentType contentType;

        /// <summary>
        /// CONTENT 길이
        /// </summary>
        private long contentLength = 0;

        /// <summary>
        /// 처리 결과
        /// </summary>
        private Result<object> result = null;

        /// <summary>
        /// 응답정보
        /// </summary>
        /// <param name="request"></param>
        [JsonConstructor]
        public Response(Request request)
        {
            // A null request is accepted and leaves RequestId null, so a reply can still be built
            // when no request was parsed. Context stays null with this constructor, and it is also
            // the only place besides the other constructor that can set it, since the field is
            // readonly.
            RequestId = (request == null ? null : request.RequestId);
            // Headers always starts as an empty dictionary so callers can add entries without a
            // null check, but the public setter can later replace it with null.
            Headers = new Dictionary<string, string>();
        }

        /// <summary>
        /// 응답정보
        /// </summary>
        /// <param name="context"></param>
        /// <param name="request"></param>
        public Response(Context context, Request request)
        {
            // Context is fixed for the lifetime of the reply and is excluded from JSON output
            // through JsonIgnore, so it never appears in the serialized reply.
            this.context = context;
            // RequestId copies the request's ID so the client can match this reply to its request;
            // with a null request it stays null. ContentType and ContentLength are not set here
            // and keep their defaults (the enum's zero value and 0) until assigned. Result stays
            // null until assigned, so a serialized reply may carry no result at all.
            RequestId = (request == null ? null : request.RequestId);
            Headers = new Dictionary<string, string>();
        }

        /// <summary>
        /// REQUEST ID
        /// </summary>
        public string RequestId { set { requestId = value; } get { return requestId; } }

        /// <summary>
        /// CONTEXT
        /// </summary>
        [JsonIgnore]
        public Context Context { get { return context; } }

        /// <summary>
        /// 헤더 리스트
        /// </summary>
        public Dictionary<string, string> Headers { set { headers = value; } get { return headers; } }

        /// <summary>
        /// CONTENT TYPE
        /// </summary>
        public ContentType ContentType { set { contentType = value; } get { return contentType; } }

        /// <summary>
        /// CONTENT 길이
        /// </summary>
        public long ContentLength { set { contentLength = value; } get { return contentLength; } }

        /// <summary>
        /// 처리 결과
        /// </summary>
        public Result<object> Result { set { result = value; } get { return result; } }

        /// <summary>
        /// 종료 처리
        /// </summary>
        public void Dispose()
        {
        }
    }


    /// <summary>
    /// 공통 처리 결과 객체
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public class Result<T>
    {
        /// <summary>
        /// 상태
        /// </summary>
        private bool state = false;

        /// <summary>
        /// 데이터
        /// </summary>
        private T data = default(T);

        /// <summary>
        /// 오류 메시지
        /// </summary>
        private string message = null;

        /// <summary>
        /// 상태
        /// </summary>
        public bool State { get { return state; } set { state = value; } }

        /// <summary>
        /// 데이터
        /// </summary>
        public T Data { set { data = value; } get { return data; } }

        /// <summary>
        /// 오류 메시지
        /// </summary>
        public string Message { get { return message; } set { message = value; } }

        /// <summary>
        /// 처리 결과
        /// </summary>
        public Result() { State = true; }

        /// <summary>
        /// 처리 결과
        /// </summary>
        /// <param name="data"></param>
        public Result(T data) { Data = data; State = true; }

        /// <summary>
        /// 처리 결과
        /// </summary>
        /// <param name="state"></param>
        public Result(bool state) { State = state; }

        /// <summary>
        /// 처리 결과
        /// </summary>
        /// <param name="message"></param>
        public Result(string message) { State = false; Message = message; }

        /// <summary>
        /// 처리 성공 객체 생성
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public static Result<T> Success(T data) { return new Result<T>(data); }

        /// <summary>
        /// 처리 성공 객체 생성
        /// </summary>
        /// <returns></returns>
        public static Result<T> Success() { return new Result<T>(); }

        /// <summary>
        /// 처리 실패 객체 생성
        /// </summary>
        /// <param name="message"></param>
        /// <returns></returns>
        public static Result<T> Failure(string message) { return new Result<T>(message); }

        /// <summary>
        /// 처리 실패 객체 생성
        /// </summary>
        /// <returns></returns>
        public static Result<T> Failure() { return new Result<T>(false); }
    }
}
