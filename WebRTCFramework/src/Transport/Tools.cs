using System;

namespace WebRTCFramework.Transport
{
    public static class Tools
    {
        /// <summary>  
        /// Convert the integer to bytes, combined in low order  
        /// </summary>  
        /// <param name="n">input of integer</param>  
        /// <param name="Length">Length</param>  
        /// <returns></returns>  
        public static byte[] Int2BytesLH(int n, int Length)
        {
            byte[] b = new byte[Length];
            for (int i = 0; i < b.Length; i++)
            {
                b[i] = (byte)((n >> (8 * i)) & 0xff);
            }
            return b;
        }

        /// <summary>  
        /// Convert bytes into integers, low-order binding  
        /// </summary>  
        /// <param name="b">input of Byte[]</param>  
        /// <returns></returns>  
        public static int Bytes2IntLH(byte[] b)
        {
            int iOutcome = 0;
            for (int i = 0; i < b.Length; i++)
            {
                iOutcome |= ((b[i] & 0xFF) << (i * 8));
            }
            return iOutcome;
        }

        /// <summary>  
        /// Convert an integer to Byte[] according to the high-order way  
        /// </summary>  
        /// <param name="n">input integer</param>  
        /// <param name="Length">Length</param>  
        /// <returns></returns>  
        public static byte[] Int2BytesHL(int n, int Length)
        {
            byte[] b = new byte[Length];
            for (int i = b.Length - 1; i >= 0; i--)
            {
                // Index Length-1 takes the lowest byte, so the last element holds the least
                // significant byte.
                b[i] = (byte)((n >> (8 * (Length - i - 1))) & 0xff);
            }
            return b;
        }

        /// <summary>  
        /// Convert the Byte array to an integer in the form of a high-order ordering  
        /// </summary>  
        /// <param name="b">input of an integer(Array)</param>  
        /// <returns></returns>  
        public static int Bytes2IntHL(int[] b)
        {
            int iOutcome = 0;
            for (int i = 0; i < b.Length; i++)
            {
                iOutcome += ((b[i] & 0xFF) << ((b.Length - i - 1) * 8));
            }
            return iOutcome;
        }

        /// <summary>  
        /// Convert the Byte array to an integer in the form of a high-order ordering  
        /// </summary>  
        /// <param name="b">input of Byte[]</param>  
        /// <returns></returns>  
        public static int Bytes2IntHL(byte[] b)
        {
            int iOutcome = 0;
            for (int i = 0; i < b.Length; i++)
            {
                iOutcome += ((b[i] & 0xFF) << ((b.Length - i - 1) * 8));
            }
            return iOutcome;
        }

        /// <summary>  
        /// Convert the Byte array to an integer Array  
        /// </summary>  
        /// <param name="bytes">Byte array</param>  
        /// <returns></returns>  
        public static int[] ToBytes255(byte[] bytes)
        {
            int[] b = new int[bytes.Length];
            for (int i = 0; i < bytes.Length; i++)
            {
                b[i] = bytes[i] & 0xff;
            }
            return b;
        }

        /// <summary>  
        /// Convert a byte to an integer in the range 0-255  
        /// </summary>  
        /// <param name="b">bytes</param>  
        /// <returns></returns>  
        public static int ToByte255(byte b)
        {
            return b & 0xff;
        }

        /// <summary>  
        /// Marshal an int to a byte[]  
        /// </summary>  
        /// <param name="a">input of int</param>  
        /// <param name="Length">Length</param>  
        /// <returns></returns>  
        public static byte[] IntToBytes(int a, int Length)
        {
            byte[] shift = new byte[Length];
            for (int i = shift.Length - 1; i >= 0; i--)
            {
                shift[i] = (byte)(a % 255);
                a = a / 255;
            }
            return shift;
        }

        /// <summary>  
        /// Convert a byte[] to an int  
        /// </summary>  
        /// <param name="bs">input of Byte[]</param>  
        /// <returns></returns>  
        public static int BytesToInt(byte[] bs)
        {
            int num = 0;
            int n = bs.Length - 1;
            for (int i = bs.Length - 1; i >= 0; i--)
            {
                num += (int)(bs[n] * Math.Pow(255, (bs.Length - n - 1)));
                n--;
            }
            return num;
        }
    }
}
