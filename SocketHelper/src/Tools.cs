/*
 * Stateless static helpers: a CRC-16 over a byte array, an MD5 digest of a file, byte-to-string
 * decoding, a UTC Unix millisecond timestamp, and zip creation and extraction through
 * SharpCompress.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using SharpCompress.Archives;
using SharpCompress.Archives.Zip;
using SharpCompress.Common;

namespace SocketHelper
{
    public static class EncryptTools
    {
        /// <summary>CRC-16/MODBUS of the data (polynomial 0xA001 reflected, start 0xFFFF).</summary>
        public static ushort Get_CRC16(byte[] data)
        {
            // Each byte is XORed into the low bits, followed by eight right shifts that XOR in
            // 0xA001 whenever the shifted-out bit was 1. An empty array returns 0xFFFF unchanged.
            ushort crc = 0xFFFF;
            foreach (byte b in data)
            {
                crc ^= b;
                for (int i = 0; i < 8; i++)
                    crc = (crc & 1) != 0 ? (ushort)((crc >> 1) ^ 0xA001) : (ushort)(crc >> 1);
            }
            return crc;
        }

        /// <summary>The file's MD5 as lowercase hex.</summary>
        public static string MD5File(string path)
        {
            using (var md5 = MD5.Create())
            using (var file = File.OpenRead(path))
                return BitConverter.ToString(md5.ComputeHash(file)).Replace("-", "").ToLowerInvariant();
        }
    }

    public static class ConvertStringHelper
    {
        public static string BytesToString(byte[] bytes, Encoding encoding) => encoding.GetString(bytes);
    }

    public static class CommonMethod
    {
        /// <summary>
        /// Based on UTC, so the value does not depend on the local time zone.
        /// </summary>
        public static long GetTimestampMilliseconds() => DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
    }

    /// <summary>Zip and unzip over SharpCompress.</summary>
    public static class CompressTools
    {
        /// <summary>Zips every file under folder, with entry names relative to it.</summary>
        public static void ZipFiles(string folder, string zipPath)
        {
            using (var archive = ZipArchive.Create())
            {
                archive.AddAllFromDirectory(folder);
                archive.SaveTo(zipPath, CompressionType.Deflate);
            }
        }

        /// <summary>Extracts an archive (zip, 7z, tar, ...) into destFolder; false with the reason on failure.</summary>
        public static bool ExtractorFile(string archivePath, string destFolder, out string msg)
        {
            try
            {
                // Creating the folder first lets extraction target a new folder. An existing
                // folder is left as is.
                Directory.CreateDirectory(destFolder);
                using (var archive = ArchiveFactory.Open(archivePath))
                {
                    foreach (var entry in archive.Entries)
                    {
                        // Directory entries are skipped. Folders that contain files are still
                        // created through ExtractFullPath, but empty folders are not reproduced.
                        if (!entry.IsDirectory)
                            entry.WriteToDirectory(destFolder, new ExtractionOptions { ExtractFullPath = true, Overwrite = true });
                    }
                }
                msg = "";
                return true;
            }
            catch (Exception ex)
            {
                // Any exception, including an unreadable or unknown archive format, becomes false
                // with its message. On success, msg is the empty string.
                msg = ex.Message;
                return false;
            }
        }
    }
}
