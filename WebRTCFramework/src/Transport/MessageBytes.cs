/*
 * Accumulates incoming bytes into a memory buffer until the expected total has arrived, like
 * Message but with no packet type and taking whole arrays.
 */
using System;
using System.IO;

namespace WebRTCFramework.Transport
{
    public class MessageBytes : IDisposable
    {
        private int _length;
        private int _offset;
        private MemoryStream _stream;

        public MessageBytes(int length)
        {
            _length = length;
            _stream = new MemoryStream(length);
        }
        /// <summary>
        /// Appends the entire array, so callers must pass an array sized exactly to the received
        /// data.
        /// </summary>
        public void Add(byte[] bytes)
        {
            _stream.Write(bytes, 0, bytes.Length);
            _offset += bytes.Length;
        }

        public void Add(byte message)
        {
            _stream.WriteByte(message);
            _offset += 1;
        }

        /// <summary>
        /// Completion uses &gt;=, so extra bytes still count and a zero total is complete
        /// immediately.
        /// </summary>
        public bool IsComplete => _offset >= _length;

        public int Recieved => _offset;

        public int Total => _length;

        public Stream GetStream()
        {
            return _stream;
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
    }
}
