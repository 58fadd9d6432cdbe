/*
 * Tells which operating system the process runs on by reading Environment.OSVersion on every call.
 * It exposes the raw platform and version numbers, one boolean property per named Windows release,
 * a coarse label from GetOSName and a major.minor number for ordered comparison. The release
 * checks match the platform plus exact major and minor values, and GetOSName tries them in turn
 * and falls back to an unknown label.
 */
using System;
using System.Globalization;

namespace Common
{
    /// <summary>
    ///  检测操作系统版本
    /// </summary>
    public class OSHelper
    {
        /// <summary>   
        /// 操作系统的平台标识符
        /// PlatformID.Unix     Unix 操作系统。 这里有三个可能的 Unix 值,但是 .NET Framework 原来仅返回 4    
        /// PlatformID.Win32NT  Windows NT 或 Windows 2000 操作系统。    
        /// PlatformID.Win32S   Win32s 在 16 位 Windows 平台上运行。    
        /// PlatformID.Win32Windows Windows 98 或 Windows Me 操作系统。    
        /// PlatformID.WinCE    Windows CE 操作系统。    
        /// </summary>    
        public static PlatformID GetPlatformID()
        {
            return Environment.OSVersion.Platform;
        }
        /// <summary>
        /// 操作系统的主版本号。
        /// Windows 98 的主要版本   4   
        /// Windows 98 Second Edition Versión 4    
        /// Windows Me  4    
        /// Windows NT 4.0 的主要版本   4    
        /// Windows 2000 的主要版本 5    
        /// Windows XP 的主要版本   5    
        /// Windows Vista 的主要版本    6    
        /// </summary>    
        public static int GetVersionMajor()
        {
            return Environment.OSVersion.Version.Major;
        }
        /// <summary>
        /// 操作系统的次版本号。
        /// Windows 98 10   
        /// Windows Me 90   
        /// Windows NT 4.0 0    
        /// Windows 2000   0    
        /// Windows XP 1   
        /// Windows 2003 2  
        /// Windows Vista 0    
        /// </summary>    
        public static int GetVersionMinor()
        {
            return Environment.OSVersion.Version.Minor;
        }
        /// <summary>
        /// Windows 98
        /// </summary>    
        public static bool IsWindows98
        {
            get
            {
                if (Environment.OSVersion.Platform == PlatformID.Win32Windows && Environment.OSVersion.Version.Minor == 10)
                {
                    return Environment.OSVersion.Version.Revision.ToString() != "2222A";
                }
                else
                {
                    return false;
                }
            }
        }
        /// <summary>
        /// Windows 98 Second Edition    
        /// </summary>    
        public static bool IsWindows98Second
        {
            get
            {
                if (Environment.OSVersion.Platform == PlatformID.Win32Windows && Environment.OSVersion.Version.Minor == 10)
                {
                    return Environment.OSVersion.Version.Revision.ToString() == "2222A";
                }
                else
                {
                    return false;
                }
            }
        }
        /// <summary>
        /// Windows 2000    
        /// </summary>    
        public static bool IsWindows2000
        {
            get
            {
                // The NT-family checks require PlatformID.Win32NT first, so a Windows 9x system
                // never passes them, whatever its numbers.
                return Environment.OSVersion.Platform == PlatformID.Win32NT && Environment.OSVersion.Version.Major == 5 && Environment.OSVersion.Version.Minor == 0;
            }
        }
        /// <summary>
        /// Windows XP    
        /// </summary>    
        public static bool IsWindowsXP
        {
            get
            {
                return Environment.OSVersion.Platform == PlatformID.Win32NT && Environment.OSVersion.Version.Major == 5 && Environment.OSVersion.Version.Minor == 1;
            }
        }
        /// <summary>
        /// Windows Server 2003    
        /// </summary>    
        public static bool IsWindows2003
        {
            get
            {
                return Environment.OSVersion.Platform == PlatformID.Win32NT && Environment.OSVersion.Version.Major == 5 && Environment.OSVersion.Version.Minor == 2;
            }
        }
        /// <summary>
        /// Windows Vista    
        /// </summary>    
        public static bool IsWindowsVista
        {
            get
            {
                // Version 6.0 is shared by Windows Vista and Windows Server 2008, and 6.1 by
                // Windows 7 and Server 2008 R2, so these checks cannot tell a client release from
                // a server one.
                return Environment.OSVersion.Platform == PlatformID.Win32NT && Environment.OSVersion.Version.Major == 6 && Environment.OSVersion.Version.Minor == 0;
            }
        }
        /// <summary>
        /// Windows7    
        /// </summary>    
        public static bool IsWindows7
        {
            get
            {
                return Environment.OSVersion.Platform == PlatformID.Win32NT && Environment.OSVersion.Version.Major == 6 && Environment.OSVersion.Version.Minor == 1;
            }
        }
        /// <summary>
        /// 是否是win7以下(不包括win7)
        /// </summary>
        public static bool IsLowerWin7
        {
            get
            {
                // True for every NT release before major 6, such as 5.0, 5.1 and 5.2, and for 6.0;
                // a non-NT platform such as Win32Windows or Unix falls through to false.
                if (Environment.OSVersion.Platform == PlatformID.Win32NT && Environment.OSVersion.Version.Major < 6)
                {
                    return true;
                }
                else if (Environment.OSVersion.Platform == PlatformID.Win32NT && Environment.OSVersion.Version.Major == 6 && Environment.OSVersion.Version.Minor == 0)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
        }
        /// <summary>
        /// Windows8
        /// Version: Major = 6,Minor = 2
        /// </summary>    
        public static bool IsWindows8
        {
            get
            {
                // On Windows 8.1 and later, Environment.OSVersion reports 6.2 unless the
                // application manifest declares support for the newer release, so without that
                // entry those systems pass this check and IsWindows10 stays false.
                return Environment.OSVersion.Platform == PlatformID.Win32NT && Environment.OSVersion.Version.Major == 6 && Environment.OSVersion.Version.Minor == 2;
            }
        }
        /// <summary>
        /// Windows10系统判断
        /// </summary>
        public static bool IsWindows10
        {
            get
            {
                // With such a manifest entry Windows 11 also reports major 10 and minor 0, so it
                // is classed here as Windows 10.
                return Environment.OSVersion.Platform == PlatformID.Win32NT && Environment.OSVersion.Version.Major == 10 && Environment.OSVersion.Version.Minor == 0;
            }
        }
        /// <summary>
        /// Unix
        /// </summary>    
        public static bool IsUnix
        {
            get
            {
                return Environment.OSVersion.Platform == PlatformID.Unix;
            }
        }

        public static string GetOSName()
        {
            // The checks exclude each other; a system reporting 6.3, or any non-NT platform,
            // matches none of them and gets the unknown label.
            if (OSHelper.IsLowerWin7)
            {
                return "Win7 以下版本";
            }
            else if (OSHelper.IsWindows7)
            {
                return "Win7";
            }
            else if (OSHelper.IsWindows8)
            {
                return "Win8";
            }
            else if (OSHelper.IsWindows10)
            {
                return "Win10";
            }
            else
            {
                return "未知";
            }
        }

        /// <summary>
        /// 获取系统版本号
        /// Windows 除了Win10之外,其它的高版本系统中版本号后面多了一个小数点和一位数字,例如Win7版本为6.1,Win8版本为6.2,Win8.1版本为6.3。但Env.os.version.major返回的结果都是6,minor返回结果是1/2/3,这样就导致了无法简单进行比较例如版本小于6.1(Win7)的情况时,Win8/Win8.1会因为minor值小于1而导致出现故障。
        ///通过Convert，先将major和minor整合到一起，变成6.1这样的float类型方便比较
        /// </summary>
        /// <returns></returns>
        public static float GetOSVersionNumber()
        {
            // Example: major 6 and minor 1 become "6.1" and then 6.1f, and the invariant culture
            // keeps '.' as the decimal mark even where the locale uses a comma. A two-digit minor
            // is read as a fraction, so 4.10 becomes 4.1 and 4.90 becomes 4.9; these still order
            // correctly, but minors 1 and 10 under the same major would compare equal.
            return Convert.ToSingle(OSHelper.GetVersionMajor().ToString() + "." + OSHelper.GetVersionMinor(), CultureInfo.InvariantCulture);
        }

    }
}
