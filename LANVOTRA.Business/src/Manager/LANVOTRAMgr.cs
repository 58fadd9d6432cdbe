/*
 * Builds analytics payloads and posts them to a configured HTTP endpoint with Basic
 * authentication. The singleton reads its URL and keys from app settings and subscribes to
 * tracked-message and exception events when Instance is first read. Init must run next, because
 * EventModel reads IdModel, sid and the OS fields it sets. Each payload is serialized with
 * non-ASCII escaping and posted on a thread-pool task, and failures are swallowed.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Threading.Tasks;
using LANVOTRA.Business.Model;
using Common;
using Newtonsoft.Json;
using NetworkSupport;
using Infrastucture;
using Infrastucture.EventNames;

namespace LANVOTRA.Business.Manager
{
    /// <summary>
    /// API：
    /// 发送事件:evt
    /// 发送用户属性:usr
    /// 发送设备属性:device
    /// 发送慢查询事件:slow_query_evt
    /// 发送网络失败事件:host_exception_evt
    /// API通用的三大参数
    ///1.ak: appid接口验证身份用的,全球唯一
    ///2.pl: platform这个subapp的平台,包括的有web/ios/android/linux/windows/mac/winphone/js/other, 其中:Front-End的有web/ios/android, 其它为Back-End的
    ///由于Front-End的特殊性，在APP的生命周期会断开链接(session)，每次打开APP，pl应为ios/android/web/js，而Back-End一般只会进行发送事件的记录，pl为js/other，一旦建立连接不会断开，有将应用自动打开的脚本可以记录在linux/windows/mac
    ///3.dt: datatype数据格式，包括distribute_stat/stat/usr/action/evt/session/payment/launch/device, 其中统计相关、Ab Testing相关的为distribute_stat/stat, 用户等属性相关的为usr/action, 行为相关的为evt/session/payment, 启动应用为launch, 设备属性为device
    /// </summary>
    public class LANVOTRAMgr
    {
        public LANVOTRAIdMode IdModel;
        public string OsName;
        public float OsVersionNumber;
        /// <summary>
        /// Session id: the milliseconds since 1970 taken once in Init and shared by every event of
        /// this run.
        /// </summary>
        public long sid;
        /// <summary>
        /// Gate for Track and LogException; while it is false they return before building any
        /// payload.
        /// </summary>
        bool Open;
        #region 跟ZGIO一起的配置文件

        private static LANVOTRAMgr _instance;
        private string BaseURL = "https://u.zhugeapi.com/open/v2/event_statis_srv/upload_event";
        public string AppKey = "YOUR_ZHUGE_APP_KEY";
        private string SecreKey = "YOUR_ZHUGE_SECRET_KEY";
        public static LANVOTRAMgr Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new LANVOTRAMgr();
                }
                return _instance;
            }
        }
        private LANVOTRAMgr()
        {
            // These replace the field initializers; a missing app setting leaves the field null.
            BaseURL = ConfigurationManager.AppSettings["BaseURL"];
            AppKey = ConfigurationManager.AppSettings["AppKey"];
            SecreKey = ConfigurationManager.AppSettings["SecreKey"];
            EventAggregatorRepository.GetInstance().eventAggregator.GetEvent<TrackMessageEvent>().Subscribe(GetTrackMessage);
            EventAggregatorRepository.GetInstance().eventAggregator.GetEvent<SendExceptionEvent>().Subscribe(RecordException);
        }
        private void RecordException(Exception exception)
        {
            LogException(exception.Message, exception.Source);
        }
        private void GetTrackMessage(string eventName)
        {
            Track(eventName);
        }
        #endregion
        public void Init()
        {
            var lanvotraIdModel = ConfigHelper.GetLANVOTRAIdModel();
            var model = JsonConvert.DeserializeObject<LANVOTRAIdMode>(lanvotraIdModel);
            // A stored id pair is reused across runs. Only when the stored JSON deserializes to
            // null are new GUIDs generated and saved back, so later runs keep the same Cuid and
            // Did.
            if (model == null)
            {
                model = new LANVOTRAIdMode();
                model.Init();
                ConfigHelper.UpdateLANVOTRAIdModel(JsonConvert.SerializeObject(model));
            }

            Open = false;//打开开关
            IdModel = model;
            OsName = OSHelper.GetOSName();
            OsVersionNumber = OSHelper.GetOSVersionNumber();
            // This goes through Instance, which is this same object when Init is called on the
            // singleton.
            sid = LANVOTRAMgr.Instance.GetTimeStamp();
        }

        private void Track(string eventName)
        {
            if (Open == false)
            {
                return;
            }
            // Fire-and-forget: the caller does not wait for the network call, and the response is
            // discarded.
            Task.Run(() =>
            {
                EventModel model = new EventModel(eventName);
                var json = ConvertToJson(model);
                Post(BaseURL, json);
            });
        }
        private void LogException(string message, string source)
        {
            if (Open == false)
            {
                return;
            }
            Task.Run(() =>
            {
                EventModel model = new EventModel("崩溃");
                var json = ConvertToJson(model);
                Post(BaseURL, json);
            });
        }
        private string ConvertToJson(object obj)
        {
            return JsonConvert.SerializeObject(obj, new JsonSerializerSettings
            {
                StringEscapeHandling = StringEscapeHandling.EscapeNonAscii
            });
        }
        #region 网络请求
        public string GetIP()
        {
            var ip = "";
            return ip;
        }

        private string GetHTTPBasicAuthentication()
        {
            try
            {
                var authorization = AppKey + ":" + SecreKey;

                var arryMesesage = new List<byte>();
                var chars = authorization.ToCharArray();
                // Each char is cast to one byte, keeping its low 8 bits. For "a:b", the bytes 97,
                // 58 and 98 encode to "Basic YTpi".
                foreach (var i in chars)
                {
                    arryMesesage.Add((byte)i);
                }

                return "Basic " + Convert.ToBase64String(arryMesesage.ToArray());
            }
            catch (Exception)
            {
                // Any failure yields an empty header instead of an exception.
                return "";
            }
        }

        public long GetTimeStamp()
        {
            var epoch = new DateTime(1970, 1, 1);
            var now = DateTime.Now;
            // The epoch is moved to local time so it can be subtracted from the local
            // DateTime.Now; a moment 1.5 seconds after the epoch gives 1500.
            var localEpoch = TimeZone.CurrentTimeZone.ToLocalTime(epoch);
            return (long)(now - localEpoch).TotalMilliseconds;
        }
        private string Post(string url, string postText)
        {
            try
            {
                // Returns the helper's response text, or null if the request throws.
                return  new NetworkHelp().Post(url, postText, GetHTTPBasicAuthentication());
            }
            catch (Exception)
            {
                return null;
            }

        }


        #endregion
    }
}
