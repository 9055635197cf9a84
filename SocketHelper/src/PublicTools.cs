/*
 * Shared constants and helpers for the socket code: the SUCCESS and FAILED prefixes that result
 * strings start with, the 10-byte packet header size, and a static Language setting defaulting to
 * CN. Beside them sit a byte-pattern search and two recursive directory copies. There is also a
 * routine that stores Remote Desktop credentials with cmdkey and then starts mstsc, passing each
 * value through QuoteArgument so it is quoted as a single argument.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Windows.Forms;

namespace SocketHelper
{
    /// <summary>
    /// 公共工具类
    /// </summary>
    public class PublicTools
    {
        /// <summary>
        /// 操作成功
        /// </summary>
        public const string SUCCESS = "[RESULT=SUCCESS]";
        /// <summary>
        /// 操作失败
        /// </summary>
        public const string FAILED = "[RESULT=FAILED]";
        /// <summary>
        /// 带头部数据包最大长度
        /// </summary>
        public const int _packetmaxlength = 1024 * 1024;
        /// <summary>
        /// 带头部数据包固定长度
        /// </summary>
        public const int _packetfixedlength = 10;

        /// <summary>
        /// 文件传输和通信时默认使用的语言
        /// </summary>
        public static string Language = "CN";

        /// <summary>
        /// 查找byte[]在另一个byte[]中出现的所有位置
        /// </summary>
        /// <param name="data"></param>
        /// <param name="pattern"></param>
        /// <returns></returns>
        public static List<int> IndexOf(byte[] data, byte[] pattern)
        {
            // Reports every start position, overlapping ones included: searching {1,1,1} for {1,1}
            // yields 0 and 1.
            List<int> indexs = new List<int>();

            // An empty data array yields no positions even for an empty pattern. A non-empty one
            // searched for an empty pattern yields every index from 0 to data.Length.
            if (data.Length == 0 || data.Length < pattern.Length)
            {
                return indexs;
            }

            int end = data.Length - pattern.Length;

            bool match = false;

            for (int i = 0; i <= end; i++)
            {
                // The loop test sets match only when j reaches pattern.Length, that is after every
                // byte compared equal; a mismatch breaks out first and match stays false.
                for (int j = 0; j < pattern.Length || !(match = j == pattern.Length); j++)
                {
                    if (data[i + j] != pattern[j])
                    {
                        break;
                    }
                }

                if (match)
                {
                    match = false;
                    indexs.Add(i);
                }
            }

            return indexs;
        }

        /// <summary> 
        /// 拷贝文件夹 
        /// </summary> 
        /// <param name="varFromDirectory">源目录</param> 
        /// <param name="varToDirectory">目标目录</param> 
        public static void CopyDirectory(String varFromDirectory, String varToDirectory)
        {
            // Copies the folder itself, not just its contents: from C:\a\src to D:\dst produces
            // D:\dst\src with the same tree below it.
            string director = Path.GetFileName(varFromDirectory); //获取文件夹名称
            string newDirector = varToDirectory + "\\" + director;
            if (varToDirectory.LastIndexOf("\\") == varToDirectory.Length - 1)
            {
                newDirector = varToDirectory + director;
            }
            //得到源目录的文件列表，包含完整路径 
            String[] fileList = Directory.GetFileSystemEntries(varFromDirectory);
            foreach (string file in fileList)//如果是目录直接递归调用拷贝目录
            {
                // Each subfolder is created before recursing, so empty subfolders are reproduced;
                // an entirely empty source creates nothing at all.
                if (Directory.Exists(file))
                {
                    string filename = Path.GetFileName(file);
                    string newFilePath = newDirector + "\\" + filename;
                    if (!Directory.Exists(newFilePath))
                    {
                        Directory.CreateDirectory(newFilePath);
                    }
                    // Passing newDirector makes the recursive call append the subfolder's own
                    // name, landing in the folder just created.
                    CopyDirectory(file, newDirector);
                } else//说明是文件     就直接拷贝文件 
                {
                    string fileName = Path.GetFileName(file);
                    fileName = newDirector + "\\" + fileName;
                    if (!Directory.Exists(newDirector))
                    {
                        Directory.CreateDirectory(newDirector);
                    }
                    File.Copy(file, fileName, true);
                }
            }
        }

 

        /// <summary> 
        /// 拷贝文件夹 
        /// </summary> 
        /// <param name="varFromDirectory">源目录</param> 
        /// <param name="varToDirectory">目标目录</param> 
        /// <param name="folderName">目标文件夹名称</param> 
        public static void CopyDirectory(String varFromDirectory, String varToDirectory,string folderName)
        {
            // Like the two-argument overload, except that the top destination folder is named
            // folderName instead of after the source. Folders below keep their own names because
            // the recursion uses the other overload.
            string director=folderName;
            string newDirector = varToDirectory + "\\" + director;
            if (varToDirectory.LastIndexOf("\\") == varToDirectory.Length - 1)
            {
                newDirector = varToDirectory + director;
            }
            //得到源目录的文件列表，包含完整路径 
            String[] fileList = Directory.GetFileSystemEntries(varFromDirectory);
            foreach (string file in fileList)//如果是目录直接递归调用拷贝目录
            {
                if (Directory.Exists(file))
                {
                    string filename = Path.GetFileName(file);
                    string newFilePath = newDirector + "\\" + filename;
                    if (!Directory.Exists(newFilePath))
                    {
                        Directory.CreateDirectory(newFilePath);
                    }
                    CopyDirectory(file, newDirector);
                }
                else//说明是文件     就直接拷贝文件 
                {
                    string fileName = Path.GetFileName(file);
                    fileName = newDirector + "\\" + fileName;
                    if (!Directory.Exists(newDirector))
                    {
                        Directory.CreateDirectory(newDirector);
                    }
                    File.Copy(file, fileName, true);
                }
            }
        }

        

        /// <summary>
        /// Both commands are started from one Process object by changing StartInfo between starts;
        /// Start returns once each process is launched, without waiting for it to finish.
        /// </summary>
        public static void OpenRemoteVPS(string ip,string user,string psw)
        {
            try
            {
                Process cmdkey = new Process();

                //存储凭证信息【第一步】：
                cmdkey.StartInfo.FileName = Environment.ExpandEnvironmentVariables("%SystemRoot%\\system32\\cmdkey.exe");//设置程序名
                // TERMSRV/<host> is the target name under which Remote Desktop looks for saved
                // credentials, so mstsc started next for the same host can use them.
                cmdkey.StartInfo.Arguments = "/generic:TERMSRV/" + QuoteArgument(ip) + " /user:" + QuoteArgument(user) + " /pass:" + QuoteArgument(psw);//设置参数  
                cmdkey.Start();//启动  
                //启动“远程桌面连接”【第二步】：
                cmdkey.StartInfo.FileName = Environment.ExpandEnvironmentVariables("%SystemRoot%\\system32\\mstsc.exe");
                cmdkey.StartInfo.Arguments = "/v " + QuoteArgument(ip);
                cmdkey.Start();
            }
            catch(Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// 将参数值转义为带引号的命令行参数
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        private static string QuoteArgument(string value)
        {
            // Null becomes an empty string, giving an argument of just two quote marks.
            if (value == null) value = string.Empty;
            // Follows the Windows command-line rules: backslashes are literal unless they precede
            // a quote. A run before a quote is doubled plus one, and a run before the closing
            // quote is doubled.
            StringBuilder sb = new StringBuilder("\"");
            int backslashes = 0;
            foreach (char c in value)
            {
                if (c == '\\')
                {
                    backslashes++;
                    continue;
                }
                if (c == '"')
                {
                    // Example: a\"b becomes "a\\\"b", the two doubled backslashes standing for one
                    // and the third escaping the quote.
                    sb.Append('\\', backslashes * 2 + 1);
                }
                else
                {
                    sb.Append('\\', backslashes);
                }
                backslashes = 0;
                sb.Append(c);
            }
            // Trailing backslashes are doubled so the closing quote is not escaped: C:\dir\
            // becomes "C:\dir\\".
            sb.Append('\\', backslashes * 2);
            sb.Append('"');
            return sb.ToString();
        }
    }
}
