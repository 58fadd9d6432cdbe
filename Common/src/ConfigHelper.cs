/*
 * Keeps per-user settings and update metadata in two INI files under the roaming application-data
 * folder, whose relative paths come from the UserIni and Version app settings. Every public getter
 * or setter first calls CheckUserFile or CheckVersionFile, which create the folder and an empty
 * file when needed, then hands the path to the Win32 profile-string functions through IniReadValue
 * or IniWriteValue. Nothing is cached: each call reads or rewrites the file, so a value written by
 * a setter is seen by the matching getter at once. Most user values sit in the UserInfo section,
 * and update data sits in the version section of the second file.
 */
namespace Common
{
    using Business;
    using Business.BusinessModel;
    using Newtonsoft.Json;
    using System;
    using System.Configuration;
    using System.Drawing;
    using System.IO;
    using System.Runtime.InteropServices;
    using System.Text;

    public class ConfigHelper
    {
        /// <summary>
        /// GetPrivateProfileString returns the number of characters copied, not counting the
        /// terminating null, which IniReadValue uses to tell whether the buffer was filled.
        /// </summary>
        [DllImport("kernel32")]
        private static extern int GetPrivateProfileString(string section, string key, string def, StringBuilder retVal, int size, string filePath);
        [DllImport("kernel32")]
        private static extern long WritePrivateProfileString(string section, string key, string val, string filePath);

        /// <summary>
        /// Returns the empty string when the section or key is absent, because that is the default
        /// passed to the Win32 call.
        /// </summary>
        private static string IniReadValue(string Section, string Key, string InIpath)
        {
            int size = 500;
            StringBuilder retVal = new StringBuilder(size);
            // A value that fills the buffer (size - 1 returned) may have been cut: read again with a larger one.
            while (GetPrivateProfileString(Section, Key, "", retVal, size, InIpath) >= size - 1)
            {
                // Example: a 700-character value first comes back as 499 in a 500 buffer, so the
                // size becomes 1000 and the next read returns 700, which ends the loop; a value of
                // exactly 499 characters costs one extra read but is still returned whole.
                size *= 2;
                retVal = new StringBuilder(size);
            }
            if (retVal != null)
            {
                return retVal.ToString();
            }
            return "";
        }

        /// <summary>
        /// A null Value makes the Win32 call delete the key; nothing is returned to callers, so a
        /// write that does not take effect shows up only as the old or empty value on the next
        /// read.
        /// </summary>
        private static void IniWriteValue(string Section, string Key, string Value, string InIpath)
        {
            WritePrivateProfileString(Section, Key, Value, InIpath);
        }

        /// <summary>
        /// The path is built by plain concatenation, so the UserIni setting must begin with a path
        /// separator to land inside the application-data folder.
        /// </summary>
        private static string CheckUserFile()
        {
            //路径改为 用户自己的盘
            var path = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + System.Configuration.ConfigurationManager.AppSettings["UserIni"];

            var dirPath = Directory.GetParent(path).FullName;
            if (!Directory.Exists(dirPath))
            {
                Directory.CreateDirectory(dirPath);
            }
            // The stream from File.Create is closed at once because it holds the file without
            // sharing, which would keep the profile functions from opening it.
            if (!File.Exists(path))
            {
                File.Create(path).Close();
            }
            return path;
        }

        /// <summary>
        /// Same steps as CheckUserFile for the file named by the Version setting, which holds the
        /// update keys and the teacher section.
        /// </summary>
        private static string CheckVersionFile()
        {
            // 路径改为 用户自己的盘
            var path = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + System.Configuration.ConfigurationManager.AppSettings["Version"];
            var dirPath = Directory.GetParent(path).FullName;
            if (!Directory.Exists(dirPath))
            {
                Directory.CreateDirectory(dirPath);
            }
            if (!File.Exists(path))
            {
                File.Create(path).Close();
            }
            return path;
        }

        public static string GetLANVOTRAIdModel()
        {
            var path = CheckUserFile();
            return IniReadValue("UserInfo", "zhugeIdInfo", path);
        }

        public static string GetTrackModel()
        {
            var path = CheckUserFile();
            return IniReadValue(UserInfo, TrackInfo, path);
        }

        public static string GetSchoolInfo()
        {
            var path = CheckUserFile();
            return IniReadValue(UserInfo, School, path);
        }

        public static string GetUserLog()
        {
            var path = CheckUserFile();
            return IniReadValue(UserInfo, "UserLog", path);
        }



        public static string GetLastDralaTorId()
        {
            var path = CheckUserFile();
            return IniReadValue(UserInfo, LastSpaceModelId, path);
        }

        public static bool GetIsShowDeleteTipForm()
        {
            var path = CheckUserFile();
            var value = IniReadValue(UserInfo, IsShowDeleteTipForm, path);
            // An unset value yields true, so the tip is shown until UpdateIsShowDeleteTipForm has
            // stored false.
            if (string.IsNullOrEmpty(value))
            {
                return true;
            }

            // UpdateIsShowDeleteTipForm writes bool.ToString(), that is "True" or "False", so the
            // text is lowered before comparing; any other text counts as false.
            return value.ToLower().Equals("true");
        }

        /// <summary>
        /// The map id itself is the key inside UserInfo, and x=120, y=45 is stored as "120,45";
        /// GetPageScrollPos reads it back only for a map whose identifier equals this mapId, and an
        /// id equal to a fixed key name such as IsDebug would overwrite that setting.
        /// </summary>
        public static void UpdatePageScrollPos(string mapId, int x, int y)
        {
            var value = x + "," + y;
            IniWriteValue(UserInfo, mapId, value, CheckUserFile());
        }

        public static Point GetPageScrollPos(MapModel map)
        {
            try
            {
                var path = CheckUserFile();
                var pos = IniReadValue(UserInfo, map.identifier, path);
                if (string.IsNullOrEmpty(pos))
                {
                    return new Point(0, 0);
                }
                // Example: "120, 45" splits into "120" and " 45", which are trimmed and parsed to
                // Point(120, 45); "120" alone or "1,2,3" fails the count check and gives the
                // origin.
                var items = pos.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                if (items.Length != 2)
                {
                    return new Point(0, 0);
                }
                // A non-numeric part throws FormatException, and a null map throws before the
                // read; the catch turns both into the origin.
                var x = Convert.ToInt32(items[0].Trim());
                var y = Convert.ToInt32(items[1].Trim());
                return new Point(x, y);
            }
            catch (Exception)
            {

            }
            return new Point(0, 0);
        }

        public static void UpdateIsShowDeleteTipForm(bool show)
        {
            IniWriteValue(UserInfo, IsShowDeleteTipForm, show.ToString(), CheckUserFile());
        }

        private const string IsShowDeleteTipForm = "IsShowDeleteTipForm";

        public static void UpdateLastDralaTorId(string spaceModelId)
        {
            // Calling ToString on the argument means a null id throws NullReferenceException
            // before anything is written; UpdateTrackModel and UpdateLANVOTRAIdModel behave the
            // same way.
            IniWriteValue(UserInfo, LastSpaceModelId, spaceModelId.ToString(), CheckUserFile());
        }

        public static void UpdateUserLog()
        {
            // Stores the whole User.Instance as JSON under UserLog, then its schoolInfo alone
            // under School, so GetUserLog and GetSchoolInfo both return JSON text for the caller
            // to deserialize; default Json.NET formatting emits no line breaks, which matters
            // because an INI value ends at its line end.
            var value = JsonConvert.SerializeObject(User.Instance);
            var key = "UserLog";
            IniWriteValue(UserInfo, key, value.ToString(), CheckUserFile());
            UpdateSchool();
        }



        public static void UpdateSchool()
        {
            var value = JsonConvert.SerializeObject(User.Instance.schoolInfo);
            IniWriteValue(UserInfo, School, value.ToString(), CheckUserFile());
        }

        public static void UpdateTrackModel(string trackModel)
        {
            IniWriteValue(UserInfo, TrackInfo, trackModel.ToString(), CheckUserFile());
        }

        public static void UpdateLANVOTRAIdModel(string model)
        {
            var key = "zhugeIdInfo";
            IniWriteValue(UserInfo, key, model.ToString(), CheckUserFile());
        }

        #region
        /// <summary>
        /// 是否是Debug
        /// </summary>
        /// <returns></returns>
        public static bool GetIsDebug()
        {
            var path = CheckUserFile();
            var isDebug = IniReadValue(UserInfo, "IsDebug", path);
            // Only the exact text "Yes" counts as true; "yes", "true" or an unset key give false.
            if (isDebug == "Yes")
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        public static void UpdateIsDebug(bool value)
        {
            var key = "IsDebug";
            IniWriteValue(UserInfo, key,value==true?"Yes":"No", CheckUserFile());
        }

        public static void UpdateHasLoadGuideMap()
        {
            var key = "HasLoadGuideMap";
            IniWriteValue(UserInfo, key, 1==1?"Yes":"No", CheckUserFile());
        }

        public static void UpdateSortedProjectIdList(System.Collections.Generic.List<string> workSpaceIdlist)
        {
            // A null list returns without writing and leaves the stored order as it was, while an
            // empty list stores an empty string.
            if (workSpaceIdlist == null)
            {
                return;
            }
            var key = "SortedProjectIdList";
            // Example: ids "a" and "b" are stored as "a,b"; an id that itself contains a comma
            // comes back as two ids from GetSortedProjectIdList.
            var value = string.Join(",", workSpaceIdlist.ToArray());
            IniWriteValue(UserInfo, key, value.ToString(), CheckUserFile());
        }

        public static System.Collections.Generic.List<string> GetSortedProjectIdList()
        {
            var result = new System.Collections.Generic.List<string>();
            var key = "SortedProjectIdList";
            var path = CheckUserFile();
            // An unset key reads as the empty string, which RemoveEmptyEntries turns into an empty
            // list; "a, b,,c" gives "a", "b" and "c" after trimming, with order and duplicates
            // kept.
            var idlist = IniReadValue(UserInfo, key, path).Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
            if (idlist == null)
            {
                return result;
            }
            foreach (var item in idlist)
            {
                result.Add(item.Trim());
            }
            return result;
        }
        #endregion

        #region 获取版本信息
        /// <summary>
        /// 获取当前版本号
        /// </summary>
        /// <returns></returns>
        public static string GetCurrentVersion()
        {
            // The version getters return the stored text unparsed, or the empty string when the
            // key was never written, and the setters store their text exactly as given.
            var path = CheckVersionFile();
            var currentVersion = IniReadValue(Version, CuuunrentVersion, path);
            return currentVersion;
        }

        /// <summary>
        /// 写当前版本号
        /// </summary>
        public static void SetCurrentVersion(string value)
        {
            IniWriteValue(Version, CuuunrentVersion, value, CheckVersionFile());
        }

        /// <summary>
        /// 获取新版本号
        /// </summary>
        /// <returns></returns>
        public static string GetNewVersion()
        {
            var path = CheckVersionFile();
            var newVersion = IniReadValue(Version, NewTvesion, path);
            return newVersion;
        }

        /// <summary>
        /// 写新版本号
        /// </summary>
        public static void SetNewVersion(string value)
        {
            IniWriteValue(Version, NewTvesion, value, CheckVersionFile());
        }

        /// <summary>
        /// 获取更新策略
        /// </summary>
        /// <returns></returns>
        public static string GetPolicy()
        {
            var path = CheckVersionFile();
            var policy = IniReadValue(Version, Policy, path);
            return policy;
        }

        /// <summary>
        /// 写更新策略
        /// </summary>
        public static void SetPolicy(string value)
        {
            IniWriteValue(Version, Policy, value, CheckVersionFile());
        }

        /// <summary>
        /// 获取下载地址
        /// </summary>
        /// <returns></returns>
        public static string GetAddress()
        {
            var path = CheckVersionFile();
            var address = IniReadValue(Version, Address, path);
            return address;
        }

        /// <summary>
        /// 写下载地址
        /// </summary>
        public static void SetAddress(string value)
        {
            IniWriteValue(Version, Address, value, CheckVersionFile());
        }

        /// <summary>
        /// 获取更新内容
        /// </summary>
        /// <returns></returns>
        public static string GetContent()
        {
            var path = CheckVersionFile();
            var content = IniReadValue(Version, Content, path);
            return content;
        }

        /// <summary>
        /// 写更新内容
        /// </summary>
        public static void SetContent(string value)
        {
            IniWriteValue(Version, Content, value, CheckVersionFile());
        }

        /// <summary>
        /// 获取下载的版本
        /// </summary>
        /// <returns></returns>
        public static string GetDownloadVersion()
        {
            var path = CheckVersionFile();
            var DownloadVersion = IniReadValue(Version, DownloadTvesion, path);
            return DownloadVersion;
        }

        /// <summary>
        /// 写下载的版本
        /// </summary>
        public static void SetDownloadVersion(string value)
        {
            IniWriteValue(Version, DownloadTvesion, value, CheckVersionFile());
        }

        /// <summary>
        /// 获取下载的文件名
        /// </summary>
        /// <returns></returns>
        public static string GetDownloadName()
        {
            var path = CheckVersionFile();
            var DownloadName = IniReadValue(Version, DownloadFileName, path);
            return DownloadName;
        }

        /// <summary>
        /// 写下载的文件名
        /// </summary>
        public static void SetDownloadName(string value)
        {
            IniWriteValue(Version, DownloadFileName, value, CheckVersionFile());
        }

        public static string GetIsUpdate()
        {
            var path = CheckVersionFile();
            // Reads the isnotupdate key as raw text with no conversion to bool, so writer and
            // reader must agree on the stored form.
            var isNotUpdate = IniReadValue(Version, IsNotUpdate, path);
            return isNotUpdate;
        }

        public static void SetIsUpdate(string value)
        {
            IniWriteValue(Version, IsNotUpdate, value, CheckVersionFile());
        }
        #endregion

        #region 获取老师端的基本信息

        public static string GetTeacherPolicy()
        {
            var path = CheckVersionFile();
            // Same update_policy key as GetPolicy, but in a separate teacher section of the
            // version file, so the two policies are stored independently.
            var policy = IniReadValue("teacher", Policy, path);
            return policy;
        }

        public static void SetTeacherPolicy(string value)
        {
            IniWriteValue("teacher", Policy, value, CheckVersionFile());
        }
        #endregion


        public static void SaveQQ(string qq)
        {
            // Kept in its own section of the user file instead of UserInfo; GetQQ returns the
            // empty string until this has been called.
            IniWriteValue("QQInfo", "QQ", qq, CheckUserFile());
        }

        public static string GetQQ()
        {
            var qq = IniReadValue("QQInfo", "QQ", CheckUserFile());
            return qq;
        }

        /// <summary>
        /// Section name shared by most user-file keys and by the per-map scroll positions written
        /// by UpdatePageScrollPos.
        /// </summary>
        const string UserInfo = "UserInfo";
        const string TrackInfo = "trackInfo";
        const string School = "School";
        const string LastSpaceModelId = "lastSpaceModelId";

        /// <summary>
        /// Section of the version file that holds every key below; the teacher entry reuses
        /// update_policy under a different section.
        /// </summary>
        const string Version = "version";//起始节点
        const string CuuunrentVersion = "currentversion";//当前版本号
        const string NewTvesion = "version_code";//新版本号
        const string Policy = "update_policy";//更新策略
        const string Address = "download_url";//下载地址
        const string Content = "update_logs";//更新内容
        const string DownloadTvesion = "updateFileVersion";//下载的版本
        const string DownloadFileName = "updateFileName";//下载的文件名
        const string IsNotUpdate = "isnotupdate";//是否是后台更新
    }
}
