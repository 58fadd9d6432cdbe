/*
 * Starts an executable, with or without a command line, and returns at once without waiting for it
 * to exit.
 */
using System.Diagnostics;

namespace Common
{
    /// <summary>
    /// 运行的帮助类
    /// </summary>
    public class ProcessHelp
    {
        /// <summary>
        /// 运行exe
        /// </summary>
        /// <param name="exepath">exe文件的地址</param>
        /// <param name="arguments"></param>
        public static void RunExe(string exepath, string arguments)
        {
            using (Process p = new Process())
            {
                p.StartInfo.Arguments = arguments;
                p.StartInfo.FileName = exepath;
                // Start throws, for example a Win32Exception when exepath cannot be found, and the
                // exception passes out of this method.
                p.Start();
                // Close only frees this Process object's handle, so the started program keeps
                // running after the method returns.
                p.Close();
            }
        }

        /// <summary>
        /// 运行exe
        /// </summary>
        /// <param name="exepath"></param>
        public static void RunExe(string exepath)
        {
            using (Process p = new Process())
            {
                p.StartInfo.FileName = exepath;
                p.Start();
                p.Close();
            }
        }
    }
}
