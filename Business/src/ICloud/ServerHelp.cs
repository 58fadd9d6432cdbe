/*
 * Builds form requests for a remote sync server, sends them through NetworkSupport.NetworkHelp and
 * turns the JSON replies into tokens, status strings and model objects. The base address is read
 * once in the constructor, and each method appends its own endpoint path to it. Most methods send
 * the shared User.Instance.token, and many overwrite it with a token from the reply, so the token
 * one request returns is the one the next request sends. Status usually comes back as the server's
 * "state" string through a ref parameter, or as a bool. Many methods publish any exception to the
 * event aggregator, turn one whose message is exactly "500" into state "500" with a null result,
 * and rethrow the rest. Uploads read workspaces, maps and nodes from the local repositories, post
 * them, and then post the image-node files in a second multipart request.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Business.BusinessModel;
using Business.BusinessModel.Extension;
using Business.BusinessModel.Repository;
using Business.Enum;
using Business.JsonData;
using DAL;
using Infrastucture;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Infrastucture.EventNames;
using System.Configuration;

namespace Business.ICloud
{
    /// <summary>
    /// Apart from the base address the class keeps no state between calls: each method builds its
    /// own NetworkHelp and request dictionary, so requests depend only on their arguments and on
    /// the User singleton.
    /// </summary>
    public class ServerHelp
    {
        /// <summary>
        /// Set once by the constructor. Every path appended below begins with '/', so the trimmed
        /// value gives a single separator: a setting ending in 'api/' becomes 'api', and login then
        /// posts to 'api/user/login'. If the key is missing, the field is empty and requests go to
        /// bare paths such as '/user/login'.
        /// </summary>
        private readonly string _baseUrlStr = string.Empty;
        public ServerHelp()
        {
            // The sync server's address is the appSettings key ServerBaseURL (the stand-in in
            // stubs/syncserver), without its trailing slash.
            _baseUrlStr = (ConfigurationManager.AppSettings["ServerBaseURL"] ?? "").TrimEnd('/');
        }

        /// <summary>
        /// 上传节点资源
        /// </summary>
        /// <param name="userToken"></param>
        /// <param name="imageRecords"></param>
        /// <returns></returns>
        private string PostImage(string userToken, List<ImageRecord> imageRecords)
        {
            // Sends the image files as a multipart upload with no extra form fields, because dic
            // stays empty. Each file is keyed by the identifier of the node it belongs to.
            try
            {
                Dictionary<string, string> dic = new Dictionary<string, string>();
                NetworkSupport.NetworkHelp myWeb = new NetworkSupport.NetworkHelp();
                // ToDictionary throws ArgumentException if two records share an identifier, and
                // the catch below passes that on. An empty list gives an empty file map, which is
                // still handed to NetworkHelp.
                Dictionary<string, string> fileDic = imageRecords.ToDictionary(k => k.identifier, v => v.imagePath);
                string Url = _baseUrlStr + "/file/up";
                return myWeb.PostImage(userToken, dic, fileDic, Url);
            }
            catch (Exception ex)
            {
                // Rethrown without publishing an event. The calling upload method's own catch
                // decides whether it is published or turned into a status.
                throw ex;
            }
        }

        #region 登陆相关请求
        /// <summary>
        /// 注册
        /// </summary>
        /// <param name="user"></param>
        /// <returns></returns>
        public string UserRegister(ref string state)
        {
            // Whatever User.Instance.token holds at this point is sent as tmpToken, together with
            // the password and email already set on the singleton.
            try
            {
                string Url = _baseUrlStr + "/user/registered";

                Dictionary<string, string> dic = new Dictionary<string, string>();
                dic.Add("tmpToken", User.Instance.token);
                dic.Add("password", User.Instance.Password);
                dic.Add("email", User.Instance.Email);
                NetworkSupport.NetworkHelp myWeb = new NetworkSupport.NetworkHelp();
                string textString = myWeb.Post(Url, dic);
                // A null reply returns null and leaves state as the caller passed it. state is
                // only overwritten when the reply has a 'state' key, so a caller that tests it
                // afterwards should reset it first.
                if (textString != null)
                {
                    // The reply is read as a flat string-to-string map, which fits replies whose
                    // values are all plain strings, such as state and token.
                    Dictionary<string, string> dicRes = JsonConvert.DeserializeObject<Dictionary<string, string>>(textString);
                    if (dicRes.ContainsKey("state"))
                    {
                        state = dicRes["state"];
                    }
                    if (dicRes.ContainsKey("token"))
                    {
                        // The new account's token is returned but not stored on User.Instance;
                        // unlike UserLogIn, keeping it is left to the caller.
                        return dicRes["token"];
                    }
                }
                return null;

            }
            catch (Exception e)
            {
                // Every failure is published first. An exception whose message is exactly "500"
                // becomes state "500" with a null result, so the caller can report a server error;
                // any other exception propagates to the caller.
                EventAggregatorRepository.GetInstance().eventAggregator.GetEvent<SendExceptionEvent>().Publish(e);
                if (!string.IsNullOrEmpty(e.Message) && e.Message.Equals("500"))
                {
                    state = "500";
                    return null;
                }
                throw e;
            }

        }
        /// <summary>
        /// 登陆
        /// </summary>
        /// <param name="email"></param>
        /// <param name="password"></param>
        /// <returns></returns>
        public string UserLogIn(ref string state)
        {
            // Reads the email and password from User.Instance, so both must be set before this is
            // called.
            try
            {
                string Url = _baseUrlStr + "/user/login";

                Dictionary<string, string> dic = new Dictionary<string, string>();
                dic.Add("email", User.Instance.Email);
                dic.Add("password", User.Instance.Password);
                NetworkSupport.NetworkHelp myWeb = new NetworkSupport.NetworkHelp();
                string textString = myWeb.Post(Url, dic);

                // Parsed the same way as in UserRegister, but without the null-reply check that
                // comes before it there.
                Dictionary<string, string> dicRes = JsonConvert.DeserializeObject<Dictionary<string, string>>(textString);
                if (dicRes.ContainsKey("state"))
                {
                    state = dicRes["state"];
                }
                if (dicRes.ContainsKey("token"))
                {
                    string token = dicRes["token"];
                    // The login token is stored on the singleton here. The data, school and
                    // recycle requests send this value, and later replies that carry a fresh token
                    // replace it.
                    User.Instance.token = token;
                    return token;
                }
                return null;

            }
            catch (Exception e)
            {
                // The same "500" rule as in UserRegister: state becomes "500" and null is
                // returned, while other exceptions are published and rethrown.
                EventAggregatorRepository.GetInstance().eventAggregator.GetEvent<SendExceptionEvent>().Publish(e);
                if (!string.IsNullOrEmpty(e.Message) && e.Message.Equals("500"))
                {
                    state = "500";
                    return null;
                }
                throw e;
            }

        }
        /// <summary>
        /// 令牌登陆
        /// </summary>
        /// <param name="token"></param>
        /// <returns></returns>
        public void UserTokenLogin(ref string state)
        {

            // Checks the saved User.Instance.token against the server. A replacement token in the
            // reply overwrites the stored one, and the reply's code goes out through state.
            try
            {

                string Url = _baseUrlStr + "/user/checkedToken";

                Dictionary<string, string> dic = new Dictionary<string, string>();
                dic.Add("token", User.Instance.token);
                NetworkSupport.NetworkHelp myWeb = new NetworkSupport.NetworkHelp();
                string textString = myWeb.Post(Url, dic);

                Dictionary<string, string> dicRes = JsonConvert.DeserializeObject<Dictionary<string, string>>(textString);

                // state is cleared before the reply is read, so a reply without a 'state' key
                // reports an empty string rather than the caller's old value, unlike UserLogIn.
                state = string.Empty;
                if (dicRes.ContainsKey("token"))
                {
                    // The token is replaced before state is read, so even a non-200 reply that
                    // carries a token updates the singleton.
                    User.Instance.token = dicRes["token"];
                }
                if (dicRes.ContainsKey("state"))
                {
                    state = dicRes["state"];
                }

            }
            catch (Exception e)
            {
                EventAggregatorRepository.GetInstance().eventAggregator.GetEvent<SendExceptionEvent>().Publish(e);
                if (!string.IsNullOrEmpty(e.Message) && e.Message.Equals("500"))
                {
                    state = "500";
                    return;
                }
                throw e;
            }

        }
        /// <summary>
        /// 修改密码
        /// </summary>
        /// <param name="userEmail"></param>
        /// <param name="oldPassword"></param>
        /// <param name="newPassword"></param>
        /// <returns></returns>
        public string ChangePassword(ref string state)
        {
            // oldPassword comes from User.Instance.oldPassword and newPassword from
            // User.Instance.Password, so the caller puts the new password into Password before
            // calling. A token in the reply is returned but not stored.
            try
            {
                string Url = _baseUrlStr + "/user/changepassword";

                Dictionary<string, string> dic = new Dictionary<string, string>();
                dic.Add("email", User.Instance.Email);
                dic.Add("oldPassword", User.Instance.oldPassword);
                dic.Add("newPassword", User.Instance.Password);
                NetworkSupport.NetworkHelp myWeb = new NetworkSupport.NetworkHelp();
                string textString = myWeb.Post(Url, dic);

                // If the reply has no 'state' key, state keeps its incoming value; null is
                // returned whenever there is no 'token'.
                Dictionary<string, string> dicRes = JsonConvert.DeserializeObject<Dictionary<string, string>>(textString);
                if (dicRes.ContainsKey("state"))
                {
                    state = dicRes["state"];
                }
                if (dicRes.ContainsKey("token"))
                {
                    return dicRes["token"];
                }
                return null;

            }
            catch (Exception e)
            {
                EventAggregatorRepository.GetInstance().eventAggregator.GetEvent<SendExceptionEvent>().Publish(e);
                if (!string.IsNullOrEmpty(e.Message) && e.Message.Equals("500"))
                {
                    state = "500";
                    return null;
                }
                throw e;
            }

        }
        /// <summary>
        /// 重置密码
        /// </summary>
        /// <param name="user"></param>
        /// <returns></returns>
        public string ResetPassword(ref string state)
        {
            // Built like UserRegister, with the email added: the current User.Instance.token goes
            // out as tmpToken and Password as the new password.
            try
            {
                string Url = _baseUrlStr + "/user/resetpassword";

                Dictionary<string, string> dic = new Dictionary<string, string>();
                dic.Add("email", User.Instance.Email);
                dic.Add("tmpToken", User.Instance.token);
                dic.Add("password", User.Instance.Password);
                NetworkSupport.NetworkHelp myWeb = new NetworkSupport.NetworkHelp();
                string textString = myWeb.Post(Url, dic);
                if (textString != null)
                {
                    // A null reply skips parsing, returns null and leaves state unchanged.
                    Dictionary<string, string> dicRes = JsonConvert.DeserializeObject<Dictionary<string, string>>(textString);
                    if (dicRes.ContainsKey("state"))
                    {
                        state = dicRes["state"];
                    }
                    if (dicRes.ContainsKey("token"))
                    {
                        return dicRes["token"];
                    }
                }
                return null;

            }
            catch (Exception e)
            {
                EventAggregatorRepository.GetInstance().eventAggregator.GetEvent<SendExceptionEvent>().Publish(e);
                if (!string.IsNullOrEmpty(e.Message) && e.Message.Equals("500"))
                {
                    state = "500";
                    return null;
                }
                throw e;
            }

        }

        /// <summary>
        /// 获取验证码
        /// </summary>
        /// <param name="email"></param>
        /// <param name="codeType">1注册 2忘记密码</param>
        /// <returns></returns>
        public string GetVerifyCode(string email, int codeType)
        {
            // Returns the status directly instead of through ref: the reply's 'state' value, an
            // empty string when the reply is null or has no 'state', or "500" for the server-error
            // exception.
            try
            {
                string Url = _baseUrlStr + "/user/getCode";

                Dictionary<string, string> dic = new Dictionary<string, string>();
                dic.Add("to", email);
                // codeType is sent as its decimal text under 'method', so 2 becomes "2". No range
                // check is made here.
                dic.Add("method", codeType.ToString());
                NetworkSupport.NetworkHelp myWeb = new NetworkSupport.NetworkHelp();
                string textString = myWeb.Post(Url, dic);

                if (textString != null)
                {
                    string state = "";
                    // state starts empty inside this block, so a reply without a 'state' key
                    // returns "" just as a null reply does.
                    Dictionary<string, string> dicRes = JsonConvert.DeserializeObject<Dictionary<string, string>>(textString);
                    if (dicRes.ContainsKey("state"))
                    {
                        state = dicRes["state"];
                    }
                    return state;
                }
                return "";

            }
            catch (Exception ex)
            {
                EventAggregatorRepository.GetInstance().eventAggregator.GetEvent<SendExceptionEvent>().Publish(ex);
                if (!string.IsNullOrEmpty(ex.Message) && ex.Message.Equals("500"))
                {
                    return "500";
                }
                throw ex;
            }

        }

        /// <summary>
        /// 核对验证码
        /// </summary>
        /// <param name="email"></param>
        /// <param name="verifyCode"></param>
        /// <returns></returns>
        public string CheckVerifyCode(string email, string verifyCode, ref string state)
        {
            // Returns the reply's tmpToken. UserRegister and ResetPassword later read the
            // temporary token from User.Instance.token, not from this method, so whoever calls
            // this puts the value there.
            try
            {
                string Url = _baseUrlStr + "/user/checkedCode";

                Dictionary<string, string> dic = new Dictionary<string, string>();
                dic.Add("email", email);
                dic.Add("code", verifyCode);
                NetworkSupport.NetworkHelp myWeb = new NetworkSupport.NetworkHelp();
                string textString = myWeb.Post(Url, dic);

                // Only 'state' and 'tmpToken' are read from the reply; other keys are ignored.
                Dictionary<string, string> dicRes = JsonConvert.DeserializeObject<Dictionary<string, string>>(textString);
                if (dicRes.ContainsKey("state"))
                {
                    state = dicRes["state"];
                }
                if (dicRes.ContainsKey("tmpToken"))
                {
                    return dicRes["tmpToken"];
                }

            }
            catch (Exception e)
            {
                EventAggregatorRepository.GetInstance().eventAggregator.GetEvent<SendExceptionEvent>().Publish(e);
                if (!string.IsNullOrEmpty(e.Message) && e.Message.Equals("500"))
                {
                    state = "500";
                    return null;
                }
                throw e;
            }
            // Reached when the reply has no tmpToken. state then holds whatever the reply gave, or
            // the caller's old value.
            return null;
        }

        #endregion



        /// <summary>
        /// 获专属服务器取信息
        /// </summary>
        /// <returns></returns>
        public SchoolInfoModel GetSchoolInfo(ref string state)
        {
            // item starts as an empty model, so a non-200 reply returns an empty SchoolInfoModel
            // rather than null. Null comes back only on the "500" error.
            SchoolInfoModel item = new SchoolInfoModel();
            try
            {
                string Url = _baseUrlStr + "/school/getSchoolInfo";
                Dictionary<string, string> dic = new Dictionary<string, string>();
                dic.Add("token", User.Instance.token);
                NetworkSupport.NetworkHelp myWeb = new NetworkSupport.NetworkHelp();
                string textString = myWeb.Post(Url, dic);

                // The reply is parsed as a JObject so that the nested 'schoolInfo' object can be
                // turned back into text and bound to SchoolInfoModel. The flat string map used by
                // the login methods could not hold a nested object.
                JObject result = (JObject)JsonConvert.DeserializeObject(textString);
                // state is taken as the token's text, so a numeric 200 and a string "200" in the
                // reply both match "200" below.
                state = result["state"].ToString();
                if (state.Equals("200"))
                {
                    item = JsonConvert.DeserializeObject<SchoolInfoModel>(result["schoolInfo"].ToString());
                }
            }
            catch (Exception e)
            {
                EventAggregatorRepository.GetInstance().eventAggregator.GetEvent<SendExceptionEvent>().Publish(e);
                if (!string.IsNullOrEmpty(e.Message) && e.Message.Equals("500"))
                {
                    state = "500";
                    return null;
                }
                throw e;
            }

            return item;
        }

        /// <summary>
        /// 获取专属的questionnaireUrl
        /// </summary>
        /// <returns></returns>
        public string GetSpecialWebUrl(ref string state)
        {
            // Sent as a GET with no token, unlike the other data requests. The 'url' field is
            // returned when state is "200", an empty string for any other state, and null on the
            // "500" error.
            string Url_ = "";
            try
            {
                string Url = _baseUrlStr + "/questionnaire/getQuestionnaire";
                NetworkSupport.NetworkHelp myWeb = new NetworkSupport.NetworkHelp();
                string textString = myWeb.Get(Url);

                JObject result = (JObject)JsonConvert.DeserializeObject(textString);
                state = result["state"].ToString();
                if (state.Equals("200"))
                {
                    // The URL text is taken as-is from the reply; it is not checked or combined
                    // with the base address.
                    Url_ = result["url"].ToString();
                }
            }
            catch (Exception e)
            {
                EventAggregatorRepository.GetInstance().eventAggregator.GetEvent<SendExceptionEvent>().Publish(e);
                if (!string.IsNullOrEmpty(e.Message) && e.Message.Equals("500"))
                {
                    state = "500";
                    return null;
                }
                throw e;
            }
            return Url_;
        }

        #region 下载相关命令
        /// <summary>
        /// 请求用户的已保存数据
        /// </summary>
        /// <param name="user">当前用户</param>
        /// <param name="state">状态码</param>
        /// <returns>返回对应的工作空间Identifer</returns>
        public List<JsonData.Project> RequestProjectList(ref string state)
        {
            // Null means no reply came back (state untouched) or the "500" error. A list means
            // state "200" with a non-empty 'tworkspaces' array. Every other case returns an empty
            // list.
            try
            {
                string Url = _baseUrlStr + "/data/dataSynchronousList";
                Dictionary<string, string> dic = new Dictionary<string, string>();
                dic.Add("token", User.Instance.token);
                NetworkSupport.NetworkHelp myWeb = new NetworkSupport.NetworkHelp();
                string textString = myWeb.Post(Url, dic);
                if (textString == null)
                {
                    return null;
                }
                JObject result = (JObject)JsonConvert.DeserializeObject(textString);
                // The string cast yields null when 'state' is absent, and the IsNullOrEmpty check
                // below treats that as failure.
                state = (string)result["state"];
                if (!string.IsNullOrEmpty(state) && state.Equals("200"))
                {
                    // A refreshed token is kept only when it is non-empty, so a missing or blank
                    // 'token' leaves the current session token in place.
                    string token = (string)result["token"];
                    if (!string.IsNullOrEmpty(token))
                    {
                        User.Instance.token = token;
                    }
                    // Only identifier and name are copied from each entry; any other fields in the
                    // entries are ignored.
                    var workspaceArray = (JArray)result["tworkspaces"];
                    if (workspaceArray != null && workspaceArray.Count > 0)
                    {
                        //parse
                        List<JsonData.Project> onlineWorkspaces = new List<JsonData.Project>();
                        foreach (var workspace in workspaceArray)
                        {
                            JsonData.Project tmpProject = new JsonData.Project();
                            // An empty identifier or name leaves the Project default for that
                            // field, but the entry is still added, so the result has one Project
                            // per array element.
                            if (!string.IsNullOrEmpty(((JObject)workspace)["identifier"].ToString()))
                            {
                                tmpProject.identifier = ((JObject)workspace)["identifier"].ToString();
                            }
                            if (!string.IsNullOrEmpty(((JObject)workspace)["name"].ToString()))
                            {
                                tmpProject.name = ((JObject)workspace)["name"].ToString();
                            }
                            onlineWorkspaces.Add(tmpProject);
                        }
                        if (onlineWorkspaces.Count > 0)
                        {
                            return onlineWorkspaces;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                EventAggregatorRepository.GetInstance().eventAggregator.GetEvent<SendExceptionEvent>().Publish(ex);
                if (!string.IsNullOrEmpty(ex.Message) && ex.Message.Equals("500"))
                {
                    state = "500";
                    return null;
                }
                throw ex;
            }
            return new List<Project>();
        }
        /// <summary>
        /// 请求工作空间和所有其下的文件的信息，只获取信息
        /// </summary>
        /// <param name="user">当前用户</param>
        /// <param name="workspaceid">工作空间id数组</param>
        /// <param name="state">状态码</param>
        /// <returns>返回对应的工作空间数据信息和文件信息</returns>
        public CloudDataInfo RequestDataInfoList(User user, List<string> workspaceid, ref string state)
        {
            // This method has no try/catch, so network and parse exceptions reach the caller
            // unpublished. It sends and refreshes the token of the user passed in, not
            // User.Instance.
            CloudDataInfo cloudDataInfo = new CloudDataInfo();
            string Url = _baseUrlStr + "/data/dataInfoList";
            Dictionary<string, object> dic = new Dictionary<string, object>();
            dic.Add("token", user.token);
            // The id list itself goes into the object-valued dictionary, whereas
            // RequestProjectData first turns its list into a JSON string.
            dic.Add("tworkspaces", workspaceid);
            NetworkSupport.NetworkHelp myWeb = new NetworkSupport.NetworkHelp();
            string textString = myWeb.Post(Url, dic);
            if (textString != null)
            {
                JObject result = (JObject)JsonConvert.DeserializeObject(textString);
                // A null reply or a non-200 state returns the empty CloudDataInfo created at the
                // start; after a null reply state also stays unchanged.
                state = (string)result["state"];
                if (!string.IsNullOrEmpty(state) && state.Equals("200"))
                {
                    //返回的是需要下载的文件identifier
                    cloudDataInfo = JsonConvert.DeserializeObject<CloudDataInfo>(textString);
                    // The whole reply text, not a sub-object, is bound to CloudDataInfo, so its
                    // properties come from top-level keys of the response. The refreshed token
                    // then goes onto the passed user.
                    string token = (string)result["token"];
                    if (!string.IsNullOrEmpty(token))
                    {
                        user.token = token;
                    }
                }
            }
            return cloudDataInfo;
        }
        /// <summary>
        /// 请求文件数据
        /// </summary>
        /// <param name="user">当前用户</param>
        /// <param name="fileLists">文件id数组</param>
        /// <param name="state">状态码</param>
        /// <returns>返回对应的工作空间数据信息和文件信息</returns>
        public DownloadModel DownloadFile(List<FileList> fileLists, ref string state)
        {
            // Asks for the listed files in one post. A DownloadModel bound from the whole reply is
            // returned for state "200". Null is returned for a missing reply, for any other state
            // and for the "500" error, so callers tell these apart by state.
            try
            {
                string downloadUrl = _baseUrlStr + "/data/fileSynchronousDownload";
                Dictionary<string, object> downloadLoadDict = new Dictionary<string, object>();
                downloadLoadDict.Add("token", User.Instance.token);
                downloadLoadDict.Add("tfiles", fileLists);
                NetworkSupport.NetworkHelp myWeb = new NetworkSupport.NetworkHelp();
                string downloadResponse = myWeb.Post(downloadUrl, downloadLoadDict);
                if (downloadResponse == null)
                {
                    return null;
                }
                // The reply is parsed twice: once as a JObject to read state, and again, on
                // success, as a DownloadModel.
                JObject downloadJobj = (JObject)JsonConvert.DeserializeObject(downloadResponse);
                state = (string)downloadJobj["state"];
                if (!string.IsNullOrEmpty(state) && state == "200")
                {
                    return JsonConvert.DeserializeObject<DownloadModel>(downloadResponse);
                }
            }
            catch (Exception e)
            {
                EventAggregatorRepository.GetInstance().eventAggregator.GetEvent<SendExceptionEvent>().Publish(e);
                if (!string.IsNullOrEmpty(e.Message) && e.Message.Equals("500"))
                {
                    state = "500";
                    return null;
                }
                throw e;
            }
            return null;
        }

        /// <summary>
        /// 请求指定工作空间的信息(用于把网络记录工作空间拉下来）基本可以不用
        /// </summary>
        /// <param name="user">当前用户</param>
        /// <param name="item">指定工作空间id</param>
        /// <param name="state">状态码</param>
        /// <returns>返回对应的工作空间数据信息和文件信息</returns>
        public DownloadModel RequestProjectData(List<JsonData.Project> items, ref string state)
        {
            try
            {
                string Url = _baseUrlStr + "/data/dataSynchronousDownload";
                Dictionary<string, string> dic = new Dictionary<string, string>();
                dic.Add("token", User.Instance.token);
                // The workspaces are turned into a JSON string and sent as one form field. The
                // field is left out entirely when items is null or empty.
                if (items != null && items.Count > 0)
                {
                    string identifiers = JsonConvert.SerializeObject(items);
                    dic.Add("tworkspaces", identifiers);
                }
                NetworkSupport.NetworkHelp myWeb = new NetworkSupport.NetworkHelp();
                string textString = myWeb.Post(Url, dic);
                if (textString == null)
                {
                    return null;
                }
                // The reply is returned whatever its state, because state is written only in the
                // catch below.
                return JsonConvert.DeserializeObject<DownloadModel>(textString);
            }
            catch (Exception ex)
            {
                EventAggregatorRepository.GetInstance().eventAggregator.GetEvent<SendExceptionEvent>().Publish(ex);
                if (!string.IsNullOrEmpty(ex.Message) && ex.Message.Equals("500"))
                {
                    state = "500";
                    return null;
                }
                throw ex;
            }
        }

        /// <summary>
        /// 从远端下载图片
        /// </summary>
        /// <param name="identifier"></param>
        /// <param name="user"></param>
        /// <param name="state"></param>
        /// <returns></returns>
        public byte[] DownloadImage(string url, string path)
        {
            // Returns what GetImageToLocal returns. SaveImage, which takes the downloaded stream
            // and the target path, is handed over as the callback together with path.
            NetworkSupport.NetworkHelp myWeb = new NetworkSupport.NetworkHelp();
            return myWeb.GetImageToLocal(url, SaveImage, path);
        }
        private byte[] SaveImage(System.IO.Stream stream, string path)
        {
            // The image is written to disk before its bytes are taken, so the returned bytes are
            // read back from the saved file. Both images are disposed, so the file is not left
            // locked.
            using (System.Drawing.Image image = System.Drawing.Image.FromStream(stream))
                image.Save(path);//以路径存储
            using (System.Drawing.Image saved = System.Drawing.Image.FromFile(path))
                return BitmapToBytes(saved);

        }

        /// <summary>
        /// 将Bitmap转成byte数组
        /// </summary>
        /// <param name="Bitmap">mp：需要转换的Byte数组  path：路径不存在的话就传null值</param>
        /// <returns></returns>
        private byte[] BitmapToBytes(System.Drawing.Image Bitmap)
        {

            // The image is encoded with its own RawFormat, so a PNG read from disk comes back as
            // PNG bytes. ToArray copies the bytes out before the finally block closes the stream.
            MemoryStream ms = null;
            try
            {
                ms = new MemoryStream();
                Bitmap.Save(ms, Bitmap.RawFormat);

                return ms.ToArray();
            }
            catch (ArgumentNullException ex)
            {
                // Only ArgumentNullException is caught and rethrown; other encoder errors pass
                // through the finally block unchanged.
                throw ex;
            }
            finally
            {
                ms.Close();
            }
        }
        #endregion



        #region 上传相关
        /// <summary>
        /// 上传所有文件
        /// </summary>
        /// <param name="state"></param>
        /// <returns></returns>
        public void UploadSelectProjectData(List<WorkSpaceModel> projects, ref string state, Action<double> action)
        {
            // Uploads each selected workspace in its own request, reports progress after each
            // post, then uploads that workspace's images with the current token before moving on.
            try
            {
                string Url = _baseUrlStr + "/data/dataSynchronousUpload";

                // projects must not be null. An empty list sends nothing and leaves state
                // unchanged.
                for (int i = 0; i < projects.Count; i++)
                {
                    List<MapModel> mapModels = new List<MapModel>();
                    List<NodeModel> nodeModels = new List<NodeModel>();
                    List<ImageRecord> imageRecords = new List<ImageRecord>();

                    // Fresh repositories are created for each workspace with the default
                    // DatabaseType value.
                    MapRepository mapRepository = new MapRepository(default(DatabaseType));
                    NodeRepository nodeRepository = new NodeRepository(default(DatabaseType));

                    var currentWorkspace = projects[i];
                    // Every map under the workspace is collected first, and then nodes are read
                    // map by map. Each image node also yields an ImageRecord pointing at that
                    // node's local resource file.
                    mapModels.AddRange(mapRepository.GetAllChildrenMapModels(currentWorkspace));
                    foreach (var item in mapModels)
                    {
                        var itemNodes = nodeRepository.GetNodeModelsByMap(item);
                        nodeModels.AddRange(itemNodes);
                        foreach (var node in itemNodes)
                        {
                            if (node.nodeType == Business.Enum.MMNodeType.Image)
                            {
                                ImageRecord record = new ImageRecord();
                                record.identifier = node.identifier;
                                record.imagePath = LocalConfigHelper.GetImageNodeResFile(node.identifier);
                                imageRecords.Add(record);
                            }
                        }
                    }
                    Dictionary<string, object> dic = new Dictionary<string, object>();
                    dic.Add("token", User.Instance.token);
                    // Every request carries the whole projects list under 'tworkspaces', while
                    // 'tfiles' and 'tnodes' hold only the current workspace's maps and nodes.
                    dic.Add("tworkspaces", projects.ToEntityList());
                    dic.Add("tfiles", mapModels.ToEntityList());
                    dic.Add("tnodes", nodeModels.ToEntityList());
                    NetworkSupport.NetworkHelp myWeb = new NetworkSupport.NetworkHelp();
                    // With a null reply the deserialization below does not give a usable map, and
                    // the method then ends in the catch.
                    string textString = myWeb.Post(Url, dic);
                    if (action != null)
                    {
                        // Progress is an integer percentage worked out before it is converted to
                        // double. With 3 workspaces the calls are 33, 66 and 100, since 200/3
                        // truncates to 66. The callback fires once the post returns, before the
                        // reply is checked.
                        action.Invoke((i + 1) * 100 / projects.Count);
                    }

                    string tempToken = "";
                    Dictionary<string, string> dicRes = JsonConvert.DeserializeObject<Dictionary<string, string>>(textString);
                    if (dicRes.ContainsKey("state"))
                    {
                        state = dicRes["state"];
                    }
                    else
                    {
                        // A response without "state" aborts the remaining workspaces; the catch
                        // below passes it on to the caller.
                        throw new Exception("服务器数据异常");
                    }
                    if (dicRes.ContainsKey("token"))
                    {
                        tempToken = dicRes["token"];
                    }

                    // The token is replaced only when the reply has a non-empty token and state is
                    // "200". The image upload that follows runs whatever the state, using the
                    // token as it stands after this check.
                    if (!string.IsNullOrEmpty(tempToken) && state.Equals("200"))
                    {
                        User.Instance.token = tempToken;
                    }
                    PostImage(User.Instance.token, imageRecords);
                }

            }
            catch (Exception e)
            {
                // A "500" failure sets state and returns, so later workspaces are not sent; any
                // other failure is published and rethrown.
                EventAggregatorRepository.GetInstance().eventAggregator.GetEvent<SendExceptionEvent>().Publish(e);
                if (!string.IsNullOrEmpty(e.Message) && e.Message.Equals("500"))
                {
                    state = "500";
                    return;
                }
                throw e;
            }
        }


        /// <summary>
        /// 上传所有文件（学生端使用）
        /// </summary>
        /// <param name="state"></param>
        /// <returns></returns>
        public bool UploadProjectData(ref string state)
        {
            // Uploads every local workspace, map and node in one request, then the images. Returns
            // true once both posts finish without an exception. Every exception is published and
            // turned into false, with state set to "500" only for the server-error message.
            try
            {
                string Url = _baseUrlStr + "/data/dataSynchronousUpload";

                List<WorkSpaceModel> projects = new List<WorkSpaceModel>();
                List<MapModel> mapModels = new List<MapModel>();
                List<NodeModel> nodeModels = new List<NodeModel>();
                List<ImageRecord> imageRecords = new List<ImageRecord>();

                WorkSpaceRepository workSpaceRepository = new WorkSpaceRepository(default(DatabaseType));
                MapRepository mapRepository = new MapRepository(default(DatabaseType));
                NodeRepository nodeRepository = new NodeRepository(default(DatabaseType));

                // GetAll supplies every workspace in the local store, and maps are collected for
                // all of them before any nodes are read.
                var workspaces = workSpaceRepository.GetAll();
                projects.AddRange(workspaces);
                foreach (var item in workspaces)
                {
                    mapModels.AddRange(mapRepository.GetAllChildrenMapModels(item));
                }
                foreach (var item in mapModels)
                {
                    var itemNodes = nodeRepository.GetNodeModelsByMap(item);
                    nodeModels.AddRange(itemNodes);
                    foreach (var node in itemNodes)
                    {
                        if (node.nodeType == Business.Enum.MMNodeType.Image)
                        {
                            ImageRecord record = new ImageRecord();
                            record.identifier = node.identifier;
                            record.imagePath = LocalConfigHelper.GetImageNodeResFile(node.identifier);
                            imageRecords.Add(record);
                        }
                    }
                }
                Dictionary<string, object> dic = new Dictionary<string, object>();
                dic.Add("token", User.Instance.token);
                dic.Add("tworkspaces", projects.ToEntityList());
                dic.Add("tfiles", mapModels.ToEntityList());
                dic.Add("tnodes", nodeModels.ToEntityList());
                NetworkSupport.NetworkHelp myWeb = new NetworkSupport.NetworkHelp();
                // A reply without 'state' throws the exception below. Since the catch returns
                // false for anything, the caller sees only false, and state keeps its previous
                // value.
                string textString = myWeb.Post(Url, dic);


                string tempToken = "";
                Dictionary<string, string> dicRes = JsonConvert.DeserializeObject<Dictionary<string, string>>(textString);
                if (dicRes.ContainsKey("state"))
                {
                    state = dicRes["state"];
                }
                else
                {
                    throw new Exception("服务器数据异常");
                }
                if (dicRes.ContainsKey("token"))
                {
                    tempToken = dicRes["token"];
                }

                // Same token rule as the per-workspace upload: a non-empty token replaces the
                // stored one only when state is "200".
                if (!string.IsNullOrEmpty(tempToken) && state.Equals("200"))
                {
                    User.Instance.token = tempToken;
                }
                PostImage(User.Instance.token, imageRecords);
                return true;
            }
            catch (Exception e)
            {
                EventAggregatorRepository.GetInstance().eventAggregator.GetEvent<SendExceptionEvent>().Publish(e);
                if (!string.IsNullOrEmpty(e.Message) && e.Message.Equals("500"))
                {
                    state = "500";
                    return false;
                }
                // Any other failure also returns false and leaves state as it was, so the bool
                // alone reports the failure.
                return false;
            }

        }

        /// <summary>
        /// 上传修改文件
        /// </summary>
        /// <param name="user"></param>
        /// <param name="lastSaveTime"></param>
        /// <param name="projects"></param>
        /// <param name="maps"></param>
        /// <param name="nodes"></param>
        /// <param name="state"></param>
        /// <returns></returns>
        public void UploadFileData(User user, List<ServerSpaceModel> spaces, List<ServerMapModel> maps, List<ServerNodeModel> nodes, List<ImageRecord> imageRecords, out string uploadTime)
        {
            // uploadTime is cleared first, so it stays empty whenever the reply lacks 'uploadTime'
            // or an exception is thrown.
            uploadTime = string.Empty;
            try
            {
                string writeUrl = _baseUrlStr + "/data/fileSynchronousUpload";

                // Posts server-side models the caller has already built, together with the token
                // of the user passed in, rather than reading the local repositories.
                Dictionary<string, object> writeLoadDict = new Dictionary<string, object>();
                writeLoadDict.Add("token", user.token);
                writeLoadDict.Add("tworkspaces", spaces);
                writeLoadDict.Add("tfiles", maps);
                writeLoadDict.Add("tnodes", nodes);

                NetworkSupport.NetworkHelp myWeb = new NetworkSupport.NetworkHelp();
                // The status stays local to this method; the caller learns of failures only
                // through exceptions.
                string writeResponse = myWeb.Post(writeUrl, writeLoadDict);


                string state = "";
                string tempToken = "";
                Dictionary<string, string> dicRes = JsonConvert.DeserializeObject<Dictionary<string, string>>(writeResponse);
                if (dicRes.ContainsKey("state"))
                {
                    state = dicRes["state"];
                }
                else
                {
                    throw new Exception("服务器数据异常");
                }
                if (dicRes.ContainsKey("uploadTime"))
                {
                    uploadTime = dicRes["uploadTime"];
                }
                if (dicRes.ContainsKey("token"))
                {
                    tempToken = dicRes["token"];
                }

                if (!string.IsNullOrEmpty(tempToken) && state.Equals("200"))
                {
                    // The refreshed token is written to User.Instance, not to the passed user, and
                    // PostImage then sends User.Instance.token.
                    User.Instance.token = tempToken;
                }
                PostImage(User.Instance.token, imageRecords);
            }
            catch (Exception ex)
            {
                // Nothing is published here. Exceptions, including the one for a missing 'state',
                // go to the caller.
                throw ex;
            }
        }
        #endregion
        /// <summary>
        /// 获取服务器版本(需要新的方法以及请求路径）
        /// </summary>
        /// <returns></returns>
        public string GetServerVersion(string channel)
        {
            // Returns the raw reply text without parsing it. GetUpdateInformation posts the same
            // fields to the same path but binds the reply to UpdateContent.
            try
            {
                string Url = _baseUrlStr + "/edition/getEdition";
                Dictionary<string, string> dic = new Dictionary<string, string>();
                dic.Add("platform", "windows");
                dic.Add("channel", channel);
                NetworkSupport.NetworkHelp myWeb = new NetworkSupport.NetworkHelp();
                string textString = myWeb.Post(Url, dic);
                if (textString != null)
                {
                    return textString;
                }
                return null;

            }
            catch (Exception e)
            {
                EventAggregatorRepository.GetInstance().eventAggregator.GetEvent<SendExceptionEvent>().Publish(e);
                if (!string.IsNullOrEmpty(e.Message) && e.Message.Equals("500"))
                {
                    return null;
                }
                throw e;
            }
        }

        /// <summary>
        /// 用来发送用户反馈到专用数据收集服务器
        /// </summary>
        /// <param name="feedBack"></param>
        /// <param name="contactInfo"></param>
        /// <param name="applicationName"></param>
        /// <param name="packageName"></param>
        /// <param name="deviceName"></param>
        /// <param name="deviceId"></param>
        /// <param name="appVersion"></param>
        /// <param name="location"></param>
        /// <param name="language"></param>
        public void SendFeedBack2Server(string feedBack, string contactInfo, string applicationName, string packageName
            , string deviceName, string deviceId, string appVersion, string location, string language)
        {
            // There is no try/catch, and whatever Post returns is discarded, so the caller gets no
            // status from this method.
            Dictionary<string, string> dic = new Dictionary<string, string>();
            // The timestamp is local time in 24-hour form, so 2:05:09 pm ends in "14:05:09".
            string dateTime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
            //应用名
            dic.Add("product_name", applicationName);
            //包名
            dic.Add("package_name", packageName);
            //设备型号
            dic.Add("device_type", deviceName);
            //反馈内容
            dic.Add("comments", feedBack);
            //反馈时间
            dic.Add("comments_date", dateTime);
            //设备ID
            dic.Add("device_id", deviceId);
            //应用版本
            dic.Add("product_version", appVersion);
            //地区
            dic.Add("region", location);
            //语言
            dic.Add("product_language", language);
            //反馈邮箱
            dic.Add("feedback_email", contactInfo);
            //项目类型
            dic.Add("product_type", "Windows");

            // Feedback goes to its own collector, the appSettings key FeedbackURL.
            string Url = ConfigurationManager.AppSettings["FeedbackURL"];
            NetworkSupport.NetworkHelp myWeb = new NetworkSupport.NetworkHelp();
            myWeb.Post(Url, dic);
        }

        /// <summary>
        ///老师端登陆请求
        /// </summary>
        /// <param name="state"></param>
        /// <returns></returns>
        public string TeacherLogin(ref string state)
        {
            // Same request and reply handling as UserLogIn, but against the school login path. The
            // token is returned without being stored on User.Instance.
            try
            {
                string Url = _baseUrlStr + "/school/schoolLogin";

                Dictionary<string, string> dic = new Dictionary<string, string>();
                dic.Add("email", User.Instance.Email);
                dic.Add("password", User.Instance.Password);
                NetworkSupport.NetworkHelp myWeb = new NetworkSupport.NetworkHelp();
                string textString = myWeb.Post(Url, dic);

                Dictionary<string, string> dicRes = JsonConvert.DeserializeObject<Dictionary<string, string>>(textString);
                if (dicRes.ContainsKey("state"))
                {
                    state = dicRes["state"];
                }
                if (dicRes.ContainsKey("token"))
                {
                    return dicRes["token"];
                }
                return null;

            }
            catch (Exception e)
            {
                EventAggregatorRepository.GetInstance().eventAggregator.GetEvent<SendExceptionEvent>().Publish(e);
                if (!string.IsNullOrEmpty(e.Message) && e.Message.Equals("500"))
                {
                    state = "500";
                    return null;
                }
                throw e;
            }
        }
        /// <summary>
        ///老师端令牌登陆
        /// </summary>
        /// <returns></returns>
        public string TeacherCheckToken(ref string state)
        {

            try
            {
                // The token check posts to the same school login path as TeacherLogin, sending
                // only the token.
                string Url = _baseUrlStr + "/school/schoolLogin";

                Dictionary<string, string> dic = new Dictionary<string, string>();
                dic.Add("token", User.Instance.token);
                NetworkSupport.NetworkHelp myWeb = new NetworkSupport.NetworkHelp();
                string textString = myWeb.Post(Url, dic);

                Dictionary<string, string> dicRes = JsonConvert.DeserializeObject<Dictionary<string, string>>(textString);

                // The indexer throws KeyNotFoundException when 'state', or on success 'token', is
                // missing, and that exception takes the catch path. A non-200 state returns an
                // empty string, while null is returned for the "500" error.
                state = dicRes["state"];
                if (state != "200")
                {
                    return "";
                }
                return dicRes["token"];
            }
            catch (Exception e)
            {
                EventAggregatorRepository.GetInstance().eventAggregator.GetEvent<SendExceptionEvent>().Publish(e);
                if (!string.IsNullOrEmpty(e.Message) && e.Message.Equals("500"))
                {
                    state = "500";
                    return null;
                }
                throw e;
            }
        }
        /// <summary>
        /// 获取学生列表
        /// </summary>
        /// <returns></returns>
        public List<SchoolInfo> GetStudentList(ref string state)
        {
            // Sends User.Instance.token but never refreshes it from the reply.
            try
            {
                string Url = _baseUrlStr + "/school/getStudentList";

                Dictionary<string, string> dic = new Dictionary<string, string>();
                dic.Add("token", User.Instance.token);
                NetworkSupport.NetworkHelp myWeb = new NetworkSupport.NetworkHelp();
                string textString = myWeb.Post(Url, dic);

                // The reply binds to SchoolResult. studentInfo is returned only for state "200";
                // otherwise null comes back, with state holding the server's code.
                SchoolResult result = JsonConvert.DeserializeObject<SchoolResult>(textString);
                state = result.state;

                if (result.state == "200")
                {
                    return result.studentInfo;
                }
                return null;
            }
            catch (Exception e)
            {
                EventAggregatorRepository.GetInstance().eventAggregator.GetEvent<SendExceptionEvent>().Publish(e);
                if (!string.IsNullOrEmpty(e.Message) && e.Message.Equals("500"))
                {
                    state = "500";
                    return null;
                }
                throw e;
            }
        }
        /// <summary>
        /// 老师端请求学生文件列表
        /// </summary>
        /// <param name="token"></param>
        /// <param name="userid"></param>
        /// <param name="state"></param>
        /// <returns></returns>
        public DownloadModel GetStudentTfileList(string token, string userid, ref string state)
        {
            //存储Tfile
            try
            {
                // Uses the token passed in, not User.Instance.token, and never stores a refreshed
                // one. For state "200" the whole DownloadModel is returned.
                string Url = _baseUrlStr + "/school/getStudentTfileList";

                Dictionary<string, string> dic = new Dictionary<string, string>();
                dic.Add("token", token);
                dic.Add("userId", userid);
                NetworkSupport.NetworkHelp myWeb = new NetworkSupport.NetworkHelp();
                string textString = myWeb.Post(Url, dic);

                DownloadModel result = JsonConvert.DeserializeObject<DownloadModel>(textString);
                state = result.state;
                if (state == "200")
                {
                    return result;
                }
                return null;
            }
            catch (Exception e)
            {
                EventAggregatorRepository.GetInstance().eventAggregator.GetEvent<SendExceptionEvent>().Publish(e);
                if (!string.IsNullOrEmpty(e.Message) && e.Message.Equals("500"))
                {
                    state = "500";
                    return null;
                }
                throw e;
            }

        }
        /// <summary>
        /// 老师端下载学生文件
        /// </summary>
        /// <param name="token"></param>
        /// <param name="userid"></param>
        /// <param name="identifier"></param>
        /// <returns></returns>
        public List<NodeModel> DownloadStudentTfile(string token, string userid, string identifier, ref string state)
        {
            //获取Tnode,转为NodeModel集合，解析并显示
            try
            {
                // Only the reply's nodes are returned, converted with ToModelList; the other
                // sections of the DownloadModel are dropped.
                string Url = _baseUrlStr + "/school/downloadStudentTfile";

                Dictionary<string, string> dic = new Dictionary<string, string>();
                dic.Add("token", token);
                dic.Add("userId", userid);
                dic.Add("identifier", identifier);
                NetworkSupport.NetworkHelp myWeb = new NetworkSupport.NetworkHelp();
                string textString = myWeb.Post(Url, dic);

                DownloadModel result = JsonConvert.DeserializeObject<DownloadModel>(textString);
                state = result.state;
                if (state == "200")
                {
                    return result.tnodes.ToModelList();
                }
                return null;
            }
            catch (Exception e)
            {
                EventAggregatorRepository.GetInstance().eventAggregator.GetEvent<SendExceptionEvent>().Publish(e);
                if (!string.IsNullOrEmpty(e.Message) && e.Message.Equals("500"))
                {
                    state = "500";
                    return null;
                }
                throw e;
            }
        }
        /// <summary>
        /// 获取服务器上绿色版的最高版本号
        /// </summary>
        /// <returns></returns>
        [Obsolete("老方法，已不用")]
        public string GetServerVersion()
        {
            // Two-step lookup: the first GET fetches a metadata JSON whose download_url field
            // names the version file, and the second GET returns that file's text.
            string Url = string.Format("https://api.github.com/repos/example-owner/VersionAutoUpdater/contents/versions/com.example.windows.json");//请求方式与url结合
            NetworkSupport.NetworkHelp wc = new NetworkSupport.NetworkHelp();
            //1.发起请求
            string responseStr = wc.Get(Url);
            if (!string.IsNullOrEmpty(responseStr))
            {
                // An empty reply, a null model or an empty download_url each return null without a
                // second request.
                SoftInformation softInformation = JsonConvert.DeserializeObject<SoftInformation>(responseStr);
                if (softInformation != null)
                {
                    string downloadCommand = softInformation.download_url;
                    if (!string.IsNullOrEmpty(downloadCommand))
                    {
                        return wc.Get(downloadCommand);
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// 获取最后的的版本号信息
        /// </summary>
        /// <returns></returns>
        [Obsolete("将采用新的检查更新方法,此方法废弃")]
        public Dictionary<string, UpdateContent> GetVersionInformation()
        {
            // Returns the parsed map when it has at least one entry, and otherwise the empty
            // dictionary created here.
            Dictionary<string, UpdateContent> vers = new Dictionary<string, UpdateContent>();
            string updateCommand = GetServerVersion();
            if (!string.IsNullOrEmpty(updateCommand))
            {
                //1.将json文本转换为json命令对应的结果
                var map = JsonConvert.DeserializeObject<Dictionary<string, UpdateContent>>(updateCommand);
                if (map.Any())
                {
                    return map;
                }
            }
            return vers;
        }

        /// <summary>
        /// 获取使用辣渠不同升级说明
        /// </summary>
        /// <param name="channel"></param>
        /// <returns></returns>
        public UpdateContent GetUpdateInformation(DownloadChannel channel)
        {
            // channel is sent as its enum member name through ToString. Every exception is
            // published and becomes null, so a null result covers both network and parse failures.
            try
            {
                string Url = _baseUrlStr + "/edition/getEdition";
                NetworkSupport.NetworkHelp wc = new NetworkSupport.NetworkHelp();
                var updatedic = new Dictionary<string, string>();
                updatedic.Add("platform", "windows");
                updatedic.Add("channel", channel.ToString());
                return JsonConvert.DeserializeObject<UpdateContent>(wc.Post(Url, updatedic));
            }
            catch (Exception e)
            {
                EventAggregatorRepository.GetInstance().eventAggregator.GetEvent<SendExceptionEvent>().Publish(e);
                return null;
            }
        }

        /// <summary>
        /// 获取QQ群信息
        /// </summary>
        /// <returns></returns>
        public QQInfo GetQQInfo()
        {
            // Any failure, including a reply without 'qqGRCodeInfo', is caught and returns null
            // without publishing an event.
            try
            {
                string url = _baseUrlStr + "/custom/getQQGRCode";
                NetworkSupport.NetworkHelp wc = new NetworkSupport.NetworkHelp();
                string responseStr = wc.Get(url);
                //3.将json文本解析成json对象
                JObject resObj = (JObject)JsonConvert.DeserializeObject(responseStr);
                // The nested object is turned back into text and bound to QQInfo in a second pass.
                string qqInfoStr = resObj["qqGRCodeInfo"].ToString();
                if (!string.IsNullOrEmpty(qqInfoStr))
                {
                    return JsonConvert.DeserializeObject<QQInfo>(qqInfoStr);
                }
                return null;
            }
            catch
            {
                return null;
            }
        }

        #region 回收站功能接口
        //datarecyclelist   当前用户回收文件列表
        /// <summary>
        /// 请求数据回收站中数据所有数据概要
        /// </summary>
        /// <returns></returns>
        public List<DataRecycleListItemInfo> RequestDataRecycleList()
        {
            // Returns an empty list for any non-200 state. There is no try/catch, so network or
            // parse errors reach the caller.
            var remoteDatRecycleListInfo = new List<DataRecycleListItemInfo>();
            //1.获取数据请求URL
            string url = _baseUrlStr + "/recycle/dataRecycleList";
            var parameter = new Dictionary<string, object>();
            parameter.Add("token", User.Instance.token);
            NetworkSupport.NetworkHelp wc = new NetworkSupport.NetworkHelp();
            string responseStr = wc.Post(url, parameter);
            JObject resObj = (JObject)JsonConvert.DeserializeObject(responseStr);
            string state = resObj["state"].ToString();
            if (!string.IsNullOrEmpty(state) && state.Equals("200"))
            {
                // The token is read before 'datas' is bound but stored only afterwards, so a
                // failure while binding 'datas' leaves the old token in place.
                string token = resObj["token"].ToString();
                remoteDatRecycleListInfo = JsonConvert.DeserializeObject<List<DataRecycleListItemInfo>>(resObj["datas"].ToString());
                if (!string.IsNullOrEmpty(token))
                {
                    User.Instance.token = token;
                }
            }
            return remoteDatRecycleListInfo;

        }
        //datarecycledownload   回收文件下载
        /// <summary>
        /// 请求数据回收站中的数据
        /// </summary>
        /// <param name="workspaceIds"></param>
        /// <param name="fileIds"></param>
        /// <param name="spaceModels"></param>
        /// <param name="mapModels"></param>
        /// <param name="nodeModels"></param>
        /// <returns></returns>
        public bool RequestDataRecycleDownload(List<string> workspaceIds
            , List<string> fileIds
            , out List<ServerSpaceModel> spaceModels
            , out List<ServerMapModel> mapModels
            , out List<ServerNodeModel> nodeModels)
        {
            // The out lists start empty, so a non-200 reply, or a 200 reply lacking a section,
            // yields empty lists rather than null.
            spaceModels = new List<ServerSpaceModel>();
            mapModels = new List<ServerMapModel>();
            nodeModels = new List<ServerNodeModel>();
            //1.获取数据请求URL
            string url = _baseUrlStr + "/recycle/dataRecycleDownload";
            var parameter = new Dictionary<string, object>();
            parameter.Add("token", User.Instance.token);
            parameter.Add("tworkspaces", workspaceIds);
            parameter.Add("tfiles", fileIds);
            NetworkSupport.NetworkHelp wc = new NetworkSupport.NetworkHelp();
            string responseStr = wc.Post(url, parameter);
            JObject resObj = (JObject)JsonConvert.DeserializeObject(responseStr);
            string state = (string)resObj["state"];
            if (!string.IsNullOrEmpty(state) && state.Equals("200"))
            {
                // The Property checks let each of the three sections be absent on its own; a
                // missing one keeps its empty list.
                if (resObj.Property("tworkspaces") != null)
                {
                    var spaceStr = resObj["tworkspaces"].ToString();
                    spaceModels = JsonConvert.DeserializeObject<List<ServerSpaceModel>>(spaceStr);
                }
                if (resObj.Property("tfiles") != null)
                {
                    var mapStr = resObj["tfiles"].ToString();
                    mapModels = JsonConvert.DeserializeObject<List<ServerMapModel>>(mapStr);
                }
                if (resObj.Property("tnodes") != null)
                {
                    var nodeStr = resObj["tnodes"].ToString();
                    nodeModels = JsonConvert.DeserializeObject<List<ServerNodeModel>>(nodeStr);
                }
                // The token is refreshed only after all three sections are bound, so a binding
                // failure leaves the old token.
                string token = (string)resObj["token"];
                if (!string.IsNullOrEmpty(token))
                {
                    User.Instance.token = token;
                }
                return true;
            }
            else
            {
                return false;
            }
        }

        //datarecycle   选中的数据网络回收站
        /// <summary>
        /// 请求选中的数据进入回收站
        /// </summary>
        /// <param name="tworkSpaces"></param>
        /// <param name="tfiles"></param>
        /// <returns></returns>
        public bool RequestRecycleData(List<string> tworkSpaces, List<string> tfiles)
        {
            // Moves the given workspaces and files into the server's recycle bin. Returns true
            // only for state "200"; a null reply or any other state returns false.
            string url = _baseUrlStr + "/recycle/dataRecycle";
            var parameter = new Dictionary<string, object>();
            parameter.Add("token", User.Instance.token);
            parameter.Add("tworkspaces", tworkSpaces);
            parameter.Add("tfiles", tfiles);
            NetworkSupport.NetworkHelp wc = new NetworkSupport.NetworkHelp();
            string responseStr = wc.Post(url, parameter);
            if (responseStr == null)
            {
                return false;
            }
            // Unlike the other recycle calls, a null reply is checked for before parsing.
            JObject resObj = (JObject)JsonConvert.DeserializeObject(responseStr);
            string state = (string)resObj["state"];
            if (!string.IsNullOrEmpty(state) && state.Equals("200"))
            {
                string token = (string)resObj["token"];
                if (!string.IsNullOrEmpty(token))
                {
                    User.Instance.token = token;
                }
                return true;
            }
            else
            {
                return false;
            }
        }

        //restoredatarecycle    恢复回收文件
        /// <summary>
        /// 恢复回收数据进入网络文件管理器
        /// </summary>
        /// <param name="tworkspaces"></param>
        /// <param name="tfiles"></param>
        /// <returns></returns>
        public bool RestoreDataRecycle(List<string> tworkspaces, List<string> tfiles)
        {
            // Restores recycled items to the online file list. The token is refreshed on success,
            // as in RequestRecycleData.
            string url = _baseUrlStr + "/recycle/restoreDataRecycle";
            var parameter = new Dictionary<string, object>();
            parameter.Add("token", User.Instance.token);
            parameter.Add("tworkspaces", tworkspaces);
            parameter.Add("tfiles", tfiles);
            NetworkSupport.NetworkHelp wc = new NetworkSupport.NetworkHelp();
            string responseStr = wc.Post(url, parameter);
            JObject resObj = (JObject)JsonConvert.DeserializeObject(responseStr);
            string state = (string)resObj["state"];
            if (!string.IsNullOrEmpty(state) && state.Equals("200"))
            {
                string token = (string)resObj["token"];
                if (!string.IsNullOrEmpty(token))
                {
                    User.Instance.token = token;
                }
                return true;
            }
            else
            {
                return false;
            }
        }

        //deleterecycle 删除回收文件  
        /// <summary>
        /// 删除数据回收站数据
        /// </summary>
        /// <param name="tworkspaces"></param>
        /// <param name="tfiles"></param>
        /// <returns></returns>
        public bool DeleteRecycle(List<string> tworkspaces, List<string> tfiles)
        {
            // Deletes recycle-bin items. True means state "200", and in that case a returned token
            // has replaced the stored one.
            string url = _baseUrlStr + "/recycle/deleteRecycle";

            var parameter = new Dictionary<string, object>();
            parameter.Add("token", User.Instance.token);
            parameter.Add("tworkspaces", tworkspaces);
            parameter.Add("tfiles", tfiles);
            NetworkSupport.NetworkHelp wc = new NetworkSupport.NetworkHelp();
            string responseStr = wc.Post(url, parameter);
            JObject resObj = (JObject)JsonConvert.DeserializeObject(responseStr);
            string state = (string)resObj["state"];
            if (!string.IsNullOrEmpty(state) && state.Equals("200"))
            {
                string token = (string)resObj["token"];
                if (!string.IsNullOrEmpty(token))
                {
                    User.Instance.token = token;
                }
                return true;
            }
            else
            {
                return false;
            }
        }


        #endregion
    }
}
