/*
 * Keeps received bytes in a growable array whose first DataCount bytes are valid data and whose
 * remainder is spare capacity. WriteBuffer appends, reallocating to exactly the needed size when
 * space runs short. The Clear overloads drop consumed bytes by shifting later ones forward, and
 * ReadBuffer copies a range out. No method locks, so an instance shared between threads needs the
 * caller to synchronize.
 */
using System;

namespace SocketHelper
{
    public class DynamicBufferManager
    {
        public byte[] Buffer { get; set; }
        public int DataCount { get; set; }//缓冲区的数据长度

        public DynamicBufferManager(int bufferSize)
        {
            DataCount = 0;
            Buffer = new byte[bufferSize];
        }

        /// <summary>
        /// 获取当前缓冲区数据长度
        /// </summary>
        /// <returns></returns>
        public int GetDataCount()
        {
            return DataCount;
        }

        /// <summary>
        /// 获取当前缓冲区预留长度
        /// </summary>
        /// <returns></returns>
        public int GetReserveCount()
        {
            return Buffer.Length - DataCount;
        }

        /// <summary>
        /// 清空当前缓冲区
        /// </summary>
        public void Clear()
        {
            this.DataCount = 0;
            // Capacity goes to zero too, so the next write always reallocates.
            this.Buffer = new byte[0];
        }

        /// <summary>
        /// 清空指定长度的缓冲区
        /// </summary>
        /// <param name="count"></param>
        public void Clear(int count)
        {
            // Removes the first count bytes: with DataCount 10, Clear(4) moves bytes 4..9 to 0..5
            // and leaves DataCount 6, keeping the array's capacity.
            if (count >= this.DataCount)
            {
                this.DataCount = 0;
                this.Buffer = new byte[0];
            }
            else
            {
                for (int i = 0; i < DataCount - count; i++)
                {
                    Buffer[i] = Buffer[count + i];
                }
                DataCount -= count;
            }
        }

        /// <summary>
        /// 清空指定位置和长度的缓冲区
        /// </summary>
        /// <param name="curre"></param>
        /// <param name="count"></param>
        public void Clear(int curre, int count)
        {
            // Removes count bytes starting at curre: with DataCount 10, Clear(2, 3) moves bytes
            // 5..9 to 2..6 and leaves DataCount 7.
            if (count >= this.DataCount)
            {
                this.DataCount = 0;
                this.Buffer = new byte[0];
            }
            else
            {
                for (int i = curre; i < DataCount - count; i++)
                {
                    Buffer[i] = Buffer[count + i];
                }
                DataCount -= count;
            }
        }

        /// <summary>
        /// 设置当前缓冲区大小
        /// </summary>
        /// <param name="size"></param>
        public void SetBufferSize(int size)
        {
            // Only grows the array and keeps the valid bytes; a smaller size is ignored.
            if (this.Buffer.Length < size)
            {
                byte[] tempArry = new byte[size];
                Array.Copy(this.Buffer, 0, tempArry, 0, this.DataCount);
                this.Buffer = tempArry;
            }

        }

        /// <summary>
        /// 往缓冲区写数据
        /// </summary>
        public void WriteBuffer(byte[] buffer, int offset, int count)
        {
            if (this.GetReserveCount() >= count)
            {
                Array.Copy(buffer, offset, this.Buffer, this.DataCount, count);
                this.DataCount = this.DataCount + count;
            }
            else
            {
                // Equals DataCount + count. With Length 8, DataCount 6 and count 5, reserve is 2
                // and newSize is 8 + 5 - 2 = 11, so no spare room is left after the write.
                int newSize = this.Buffer.Length + count - this.GetReserveCount();
                byte[] dataTemp = new byte[newSize];
                Array.Copy(this.Buffer, 0, dataTemp, 0, this.DataCount);
                Array.Copy(buffer, offset, dataTemp, this.DataCount, count);
                this.DataCount = this.DataCount + count;
                this.Buffer = dataTemp;
            }
        }

        public void WriteBuffer(byte[] buffer)
        {
            this.WriteBuffer(buffer, 0, buffer.Length);
        }

        /// <summary>
        /// 按指定的位置和长度，返回当前缓冲区的数据
        /// </summary>
        /// <param name="offset"></param>
        /// <param name="length"></param>
        /// <returns></returns>
        public byte[] ReadBuffer(int offset, int length)
        {
            // Reads straight from Buffer without comparing against DataCount; a range past the
            // array's end throws ArgumentException.
            byte[] data = new byte[length];
            Array.Copy(Buffer, offset, data, 0, length);
            return data;
        }

    }
}
