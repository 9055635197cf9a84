/*
 * Reads JSON into the concrete message class named by its Type field. ReadJson buffers the whole
 * object, reads Type, parses it as a MessageType name and creates the matching message class. It
 * then fills that instance from the buffer using the serializer's normal rules. CanConvert accepts
 * MessageBase and every type derived from it, and writing is not supported.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Linq;
using System;
using WebRTCFramework.Models.Message;

namespace WebRTCFramework.Models.Json
{
    public class MessageConverter : JsonConverter
    {
        public override bool CanConvert(Type objectType)
        {
            return typeof(MessageBase).IsAssignableFrom(objectType);
        }
        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            JObject jo = null;
            object target=null;
            if (reader.TokenType == JsonToken.Null)
                return null;
            else
            {
                // Loading into a JObject lets Type be read before any other field is consumed,
                // wherever it appears in the object.
                jo = JObject.Load(reader);
                target = null;
                var found = jo.TryGetValue("Type", out JToken typeToken);
                if (found)
                {
                    // Type text that names no MessageType member makes Enum.Parse throw.
                    var messageType = (MessageType)Enum.Parse(typeof(MessageType), typeToken.ToString());
                    switch (messageType)
                    {
                        case MessageType.Any:
                            target = new MessageAny();
                            break;
                        case MessageType.Join:
                            target = new MessageJoin();
                            break;
                        case MessageType.Leave:
                            target = new MessageLeave();
                            break;
                        case MessageType.Call:
                            target = new MessageCall();
                            break;
                        case MessageType.Target:
                            target = new MessageTarget();
                            break;
                        default:
                            break;
                    }
                }
            }
            // For example, {"Type":"Join","Room":{...}} yields a MessageJoin, and this call then
            // sets its Room from the buffer.
            serializer.Populate(jo.CreateReader(), target);
            return target;
        }
        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            throw new NotSupportedException();
        }
    }
}
