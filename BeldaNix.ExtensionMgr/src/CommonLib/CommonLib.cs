using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;
using System.IO.Compression;
using System.Net;
using System.Text;

namespace CommonLib
{
    /// <summary>Images to and from base64 PNG, and resizing.</summary>
    public static class ImageHelper
    {
        public static bool Base64ToImage(string base64, ref Image image, ref string error)
        {
            try
            {
                using (var ms = new MemoryStream(Convert.FromBase64String(base64)))
                    image = new Bitmap(Image.FromStream(ms));
                return true;
            }
            catch (Exception ex)
            {
                error = ex.Message;
                return false;
            }
        }

        public static bool ImageToBase64(Image img, ref string base64, ref string error)
        {
            try
            {
                using (var ms = new MemoryStream())
                {
                    img.Save(ms, ImageFormat.Png);
                    base64 = Convert.ToBase64String(ms.ToArray());
                }
                return true;
            }
            catch (Exception ex)
            {
                error = ex.Message;
                return false;
            }
        }

        public static Image ResizeImage(Image img, int width, int height)
        {
            var bitmap = new Bitmap(width, height);
            using (var g = Graphics.FromImage(bitmap))
            {
                g.InterpolationMode = InterpolationMode.HighQualityBicubic;
                g.DrawImage(img, 0, 0, width, height);
            }
            return bitmap;
        }
    }

    public static class CompressionHelper
    {
        /// <summary>Zips the folder's contents at the zip's root, replacing an existing zip.</summary>
        public static void ZipFolderFiles(string folder, string zipPath)
        {
            if (File.Exists(zipPath)) File.Delete(zipPath);
            ZipFile.CreateFromDirectory(folder, zipPath, CompressionLevel.Optimal, false);
        }
    }

    public static class RandomHelper
    {
        private static readonly Random random = new Random();

        /// <summary>A value in [min, max).</summary>
        public static int GetRandomValue(int min, int max)
        {
            lock (random) return random.Next(min, max);
        }

        /// <summary>A value in [0, max).</summary>
        public static int GetRandomValue(int max) => GetRandomValue(0, max);
    }
}

namespace CommonLib.Net
{
    public static class RequestHelper
    {
        /// <summary>The body of a GET as UTF-8 text, with the cookie header when given; null with the error on failure.</summary>
        public static string HttpGet(string url, string cookie, ref string error)
        {
            try
            {
                using (var client = new WebClient { Encoding = Encoding.UTF8 })
                {
                    if (!string.IsNullOrEmpty(cookie)) client.Headers[HttpRequestHeader.Cookie] = cookie;
                    return client.DownloadString(url);
                }
            }
            catch (Exception ex)
            {
                error = ex.Message;
                return null;
            }
        }
    }
}

namespace CommonLib.Files
{
    public static class FileHelper
    {
        /// <summary>Deletes the file if it is there; errors are swallowed.</summary>
        public static void DeleteFile(string path)
        {
            try { if (File.Exists(path)) File.Delete(path); }
            catch { }
        }

        /// <summary>Deletes the folder's contents (recursive: sub-folders too) and, with deleteSelf, the folder;
        /// keepFiles leaves the files of the top folder. Errors are swallowed.</summary>
        public static void DeleteDirectory(string path, bool recursive, bool keepFiles, bool keepSelf)
        {
            try
            {
                if (!Directory.Exists(path)) return;
                if (!keepFiles) foreach (var file in Directory.GetFiles(path)) DeleteFile(file);
                if (recursive) foreach (var dir in Directory.GetDirectories(path)) Directory.Delete(dir, true);
                if (!keepSelf && recursive && !keepFiles) Directory.Delete(path, true);
            }
            catch { }
        }
    }
}
