/*
 * Extracts archives through the SevenZipSharp wrapper. The static constructor runs once, before
 * the first use. It points the library at 7z.dll in an x64 or x86 subfolder of the application
 * base directory, matching the process bitness. If that file is absent, the library's default path
 * is left in place.
 */
using System;
using System.Runtime.CompilerServices;
using SevenZip;
using System.IO;

namespace BeldaNix.ExtensionMgr.Utils
{
    internal static class SevenZipHelper
    {
        static SevenZipHelper()
        {
            string strDllPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, Environment.Is64BitProcess ? "x64" : "x86", "7z.dll");

            
            Console.WriteLine(strDllPath);

            if (File.Exists(strDllPath)) SevenZipBase.SetLibraryPath(strDllPath);
        }


        public static bool ExtractorFile(string zipFilePath, string extractorFolderPath, out string error)
        {
            try
            {
                error = "";
                using (SevenZipExtractor extractor = new SevenZipExtractor(zipFilePath))
                {
                    for (int i = 0; i < extractor.ArchiveFileData.Count; i++)
                    {
                        // Extracts entry by entry using each entry's archive index. If a later
                        // entry throws, the earlier ones are already on disk while the method
                        // returns false with the message.
                        extractor.ExtractFiles(extractorFolderPath, extractor.ArchiveFileData[i].Index);
                    }
                }
                return true;
            }
            catch (Exception ex)
            {
                error = ex.Message;
            }

            return false;
        }

    }
}
