/*
 * Frames outgoing packets and reassembles incoming ones. BuildMessage writes one byte of packet
 * type, four bytes of payload length, then the payload. A Message instance collects a received
 * payload piece by piece into a buffer until as many bytes as announced have arrived, keeping the
 * type alongside it.
 */
using System;
using System.IO;
using Newtonsoft.Json;

namespace WebRTCFramework.Transport
{
    public class Message : IDisposable
    {
        private int _length;
        private int _offset;
        private MemoryStream _stream;
        
        private readonly DatapackType datapackType;
        public DatapackType DatapackType => datapackType;

        /// <summary>
        /// length is the completion target and an initial capacity; the stream still grows if more
        /// is written.
        /// </summary>
        public Message(int length, DatapackType datapackType)
        {
            _length = length;
            _stream = new MemoryStream(length);
            this.datapackType = datapackType;
        }
        /// <summary>
        /// Writes only the first length bytes, so a reused receive buffer can be passed with the
        /// count actually filled.
        /// </summary>
        public void Add(byte[] bytes, int length)
        {
            _stream.Write(bytes, 0, length);
            _offset += length;
        }

        public void Add(byte message)
        {
            _stream.WriteByte(message);
            _offset += 1;
        }

        /// <summary>
        /// Uses &gt;=, so overshoot still counts as complete and a zero-length message is complete
        /// at once.
        /// </summary>
        public bool IsComplete => _offset >= _length;

        public int Recieved => _offset;

        public int Total => _length;

        public Stream GetStream()
        {
            return _stream;
        }

        public string GetString()
        {
            // ToArray copies every written byte whatever the stream position, so reading GetStream
            // beforehand does not change the result.
            return System.Text.Encoding.UTF8.GetString(_stream.ToArray());
        }

        public byte[] GetBytes()
        {
            return _stream.ToArray();
        }

        // 释放资源
        public void Dispose()
        {
            if (_stream != null)
                try
                {
                    _stream.Dispose();
                }
                catch (IOException)
                {
                    throw;
                }
        }

        public static byte[] BuildMessage(string message, DatapackType datapackType)
        {
            // A null string becomes an empty payload, giving a 5-byte frame with a zero length
            // field.
            if (message == null)
                message = "";

            var dataType = ConvertDatapackType(datapackType);
            var msg = System.Text.Encoding.UTF8.GetBytes(message);
            using (var stream = new MemoryStream())
            {
                stream.Write(Tools.IntToBytes(dataType, 1), 0, 1);
                stream.Write(Tools.IntToBytes(msg.Length, 4), 0, 4);
                stream.Write(msg, 0, msg.Length);
                return stream.ToArray();
            }
        }

        public static byte[] BuildMessage(byte[] message, DatapackType datapackType)
        {
            // Unlike the string overload, null yields an empty array rather than a 5-byte frame.
            if (message == null)
                return Array.Empty<byte>();

            var dataType = ConvertDatapackType(datapackType);
            var msg = message;
            using(var stream = new MemoryStream())
            {
                stream.Write(Tools.IntToBytes(dataType, 1), 0, 1);
                stream.Write(Tools.IntToBytes(msg.Length, 4), 0, 4);
                stream.Write(msg, 0, msg.Length);
                return stream.ToArray();
            }
        }

        public static int ConvertDatapackType(DatapackType datapackType)
        {
            // The type code is the enum's integer value; BuildMessage keeps only one byte of it.
            return (int)datapackType;
        }
    }
}
