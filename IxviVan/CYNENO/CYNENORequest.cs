/*
 * Wraps each zaltania web API call as a static method that builds a signed parameter set, sends it
 * over HTTP and returns the typed result from the JSON reply. Every public execute* method first
 * gets the common fields from createCommonParam: an HMAC over timestamp, domain name, nonce and
 * method name. It then adds its own fields and encodes the dictionary either as an
 * ampersand-joined query string or as a JSON object. A private send* wrapper passes the text to
 * sendRequest, whose method number picks the URL path and HTTP verb; uploadimage uses its own
 * sender instead. Both senders read the base URL from the BelveDorManager "APIURL" setting, send
 * session_name=sessid as a cookie, read the first line of the reply, deserialize it with
 * DataContractJsonSerializer and turn server error replies into exceptions. No state is kept
 * between calls; every request is built from scratch.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;
using System.Net;
using System.Security.Cryptography;
using System.Runtime.Serialization.Json;
using Upload.ZaltaNiaAPI;
using BelveDor;

namespace CYNENO
{
    //==============================================================================
    //APIサーバーとの通信クラス(メソッド毎に実装）
    /// <summary>
    /// APIサーバーとの通信クラス
    /// </summary>
    public partial class CYNENORequest
    {
        #region executeSystemConnect

        /// <summary>
        /// API実行(zaltania.system.connect)
        /// </summary>
        /// <returns>system.connectレスポンスクラス</returns>
        public static SystemConnectData executeSystemConnect()
        {
            Dictionary<string, object> requestDic = null;
            string requestStr = null;
            SystemConnectData responseData;
            SystemConnectResponse response = null;

            // No session exists yet, so sessid is null; sendRequest then sends no cookie, because
            // it needs both sessid and session_name non-empty, and the POST body carries only the
            // four common signed fields.
            requestDic = CYNENORequest.createCommonParam("system.connect", null);
            requestStr = CYNENORequest.convertToRequestString(requestDic);
            response = CYNENORequest.sendConnectRequest(requestStr);

            responseData = response.data;

            return responseData;
        }

        #endregion

        #region executeZaltaniaEcho

        /// <summary>
        /// API実行(zaltania.echo)
        /// </summary>
        /// <param name="sessid">セッションID</param>
        /// <param name="session_name">セッション名</param>
        /// <param name="message">サーバーから返すメッセージ</param>
        /// <returns>ZaltaNiaEcho.Info data</returns>
        public static EchoData executeZaltaniaEcho(string sessid, string session_name, string message)
        {
            Dictionary<string, object> requestDic = null;
            string requestStr = null;

            requestDic = CYNENORequest.createCommonParam("zaltania.echo", sessid);
            // echo goes out as GET (method number 1), so this message is percent-escaped into the
            // query string rather than sent in a body.
            requestDic.Add("message", message);
            requestStr = CYNENORequest.convertToRequestString(requestDic);
            EchoData responseData = CYNENORequest.sendEchoRequest(requestStr, sessid, session_name).data;

            return responseData;
        }

        #endregion

        #region executeZaltaniaGallery

        /// <summary>
        /// API実行(zaltania.gallery)
        /// </summary>
        /// <param name="sessid">セッションID</param>
        /// <param name="session_name">セッション名</param>
        /// <param name="option">追加パラメーター</param>
        /// <returns>ギャラリー情報リスト</returns>
        public static GalleryData[] executeZaltaniaGallery(string sessid, string session_name, Dictionary<string, object> option)
        {
            Dictionary<string, object> requestDic = null;
            string requestStr = null;
            
            requestDic = CYNENORequest.createCommonParam("zaltania.gallery", sessid);
            // Options are merged after the four common keys; Dictionary.Add throws
            // ArgumentException if an option reuses a key already present, such as hash or nonce,
            // so options can't replace the signed fields.
            if (option != null && 0 < option.Count)
            {
                foreach (string key in option.Keys)
                {
                    requestDic.Add(key, option[key]);
                }
            }
            // gallery is a GET (method number 2), so the whole string, options included, becomes
            // the URL's query part.
            requestStr = CYNENORequest.convertToRequestString(requestDic);
            GalleryData[] responseData = CYNENORequest.sendGalleryRequest(requestStr, sessid, session_name).data;

            return responseData;
        }

        #endregion

        #region executeZaltaniaLogin

        /// <summary>
        /// API実行(zaltania.login)
        /// </summary>
        /// <param name="sessid">セッションID</param>
        /// <param name="session_name">セッション名</param>
        /// <param name="username">ログインユーザーのメールアドレス</param>
        /// <param name="password">ログインユーザーのパスワード</param>
        /// <returns>RensadexSystemConnect.Result data</returns>
        public static SystemConnectData executeZaltaniaLogin(string sessid, string session_name, string username, string password)
        {
            Dictionary<string, object> requestDic = null;
            string requestStr = null;

            requestDic = CYNENORequest.createCommonParam("zaltania.login", sessid);
            requestDic.Add("username", username);
            requestDic.Add("password", password);

            // The POST body is a JSON object with every value quoted as a string, e.g.
            // {"hash":"…","domain_name":"…","domain_time_stamp":"…","nonce":"…","username":"u","password":"p"}.
            requestStr = CYNENORequest.convertToJsonString(requestDic);
            // Unlike the other calls, the reply is deserialized straight into SystemConnectData
            // with no data wrapper, so the reply object itself must have SystemConnectData's
            // shape.
            SystemConnectData responseData = CYNENORequest.sendLoginRequest(requestStr, sessid, session_name);

            return responseData;
        }

        #endregion

        #region executeZaltaniaModels

        /// <summary>
        /// API実行(zaltania.models)
        /// </summary>
        /// <param name="sessid">セッションID</param>
        /// <param name="session_name">セッション名</param>
        /// <returns>機種情報リスト</returns>
        public static ModelsData[] executeZaltaniaModels(string sessid, string session_name)
        {
            Dictionary<string, object> requestDic = null;
            string requestStr = null;

            requestDic = CYNENORequest.createCommonParam("zaltania.models", sessid);
            // models adds nothing beyond the common fields; as a GET (method number 4) they all
            // travel in the query string.
            requestStr = CYNENORequest.convertToRequestString(requestDic);
            ModelsData[] responseData = CYNENORequest.sendModelsRequest(requestStr, sessid, session_name).data;

            return responseData;
        }

        #endregion

        #region executeZaltaniaRegister

        /// <summary>
        /// API実行(zaltania.register)
        /// </summary>
        /// <param name="sessid">セッションID</param>
        /// <param name="session_name">セッション名</param>
        /// <param name="email">E-mailアドレス</param>
        /// <param name="password">パスワード</param>
        /// <param name="country">国（3桁英字コード(ISO 3166)で指定）</param>
        /// <param name="option">追加パラメーター</param>
        /// <returns>ユーザー情報</returns>
        public static UserData executeZaltaniaRegister(string sessid,  string session_name, string email, string password, string country, Dictionary<string, object> option)
        {
            Dictionary<string, object> requestDic = null;
            string requestStr = null;

            requestDic = CYNENORequest.createCommonParam("zaltania.register", sessid);
            requestDic.Add("email", email);
            requestDic.Add("password", password);
            requestDic.Add("country", country);

            // Options come after email, password and country, so an option named like any of
            // those, or like a common field, makes Add throw ArgumentException.
            if (option != null && 0 < option.Count)
            {
                foreach (string key in option.Keys)
                {
                    requestDic.Add(key, option[key]);
                }
            }
            
            // register is sent as POST (method number 5), and its body is this ampersand-joined
            // string.
            requestStr = CYNENORequest.convertToRequestString(requestDic);
            UserData responseData = CYNENORequest.sendRegisterRequest(requestStr, sessid, session_name).data;

            return responseData;
        }

        #endregion

        #region executeZaltaniaReviews

        /// <summary>
        /// API実行(zaltania.reviews)
        /// </summary>
        /// <param name="sessid">セッションID</param>
        /// <param name="session_name">セッション名</param>
        /// <param name="model">出力したい製品の商品ID</param>
        /// <returns>ユーザー投稿情報リスト</returns>
        public static ReviewsData[] executeZaltaniaReviews(string sessid, string session_name, ValueType model)
        {
            Dictionary<string, object> requestDic = null;
            string requestStr = null;

            requestDic = CYNENORequest.createCommonParam("zaltania.reviews", sessid);
            // model is boxed as ValueType; convertToRequestString formats it with
            // Convert.ToString, so an int 42 is sent as model_nid=42.
            requestDic.Add("model_nid", model);
            requestStr = CYNENORequest.convertToRequestString(requestDic);
            ReviewsData[] responseData = CYNENORequest.sendReviewsRequest(requestStr, sessid, session_name).data;
            
            return responseData;
        }

        #endregion

        #region executeZaltaniaUploadimage
        
        /// <summary>
        /// API実行(zaltania.uploadimage)
        /// </summary>
        /// <param name="sessid">セッションID</param>
        /// <param name="session_name">セッション名</param>
        /// <param name="uploadTargetPath">ファイルパス</param>
        /// <param name="option">追加パラメーター</param>
        /// <returns>アップロード結果</returns>
        public static UploadImageData executeZaltaniaUploadimage(string sessid, string session_name, string uploadTargetPath, Dictionary<string, object> option)
        {
            UploadImageData responseData;
            Dictionary<string, object> requestDic = null;
            string requestStr = null;
            DataContractJsonSerializer serializerPhoto = null;
            MemoryStream photoStream = null;
            string photoStr = null;

            string boundary;
            UploadImageRequest photoData = null;

            // 画像のデータ化
            photoData = CYNENORequest.getPhotoData(uploadTargetPath);
            // post data
            serializerPhoto = new DataContractJsonSerializer(typeof(UploadImageRequest));
            try
            {
                photoStream = new MemoryStream();
                // The UploadImageRequest holding the base64 text, file name and byte size is
                // written as a JSON object and decoded back into a string.
                serializerPhoto.WriteObject(photoStream, photoData);
                photoStr = Encoding.UTF8.GetString(photoStream.ToArray());
            }
            finally
            {
                // Closing in finally releases the buffer even when WriteObject throws.
                photoStream.Close();
            }
            boundary = System.Environment.TickCount.ToString();
        
            requestDic = CYNENORequest.createCommonParam("zaltania.uploadimage", sessid);
            // photoStr is already JSON text; convertToJsonString inserts the photo key's value
            // unquoted, so photo arrives as a nested object rather than as a string.
            requestDic.Add("photo", photoStr);
            requestStr = CYNENORequest.convertToJsonString(requestDic);
            // Sent through sendUploadimageRequest, which, unlike sendRequest, adds the cookie even
            // when sessid or session_name is empty.
            responseData = CYNENORequest.sendUploadimageRequest(requestStr, boundary, sessid, session_name).data;
            
            return responseData;
        }

        #endregion

        // URL取得
        public static string GetURL(string path)
        {
            BelveDorManager rm = null;
            string SERVER_URL = null;
            string SERVER_URL_DEFAULT = null;

            // Returns a full URL for a server path; the base comes from the SERVER_URL setting,
            // with a built-in default when that is null or empty.
            rm = BelveDorManager.GetInstance();
            SERVER_URL_DEFAULT = "http://www.photoservice.example/";

            SERVER_URL = rm.GetString("SERVER_URL");
            if (string.IsNullOrEmpty(SERVER_URL))
            {
                SERVER_URL = SERVER_URL_DEFAULT;
            }
            if (SERVER_URL.EndsWith("/"))
            {
                SERVER_URL = SERVER_URL.Substring(0, SERVER_URL.Length - 1);
            }
            SERVER_URL = SERVER_URL + path;

            return SERVER_URL;

        }

        #region sendRequest

        /// <summary>
        /// ↓共通部分（httpリクエスト←→レスポンス処理）
        /// 
        /// 送信先URLを組み立てて、WEBサーバーに送信。
        /// jsonで返却された結果情報をオブジェクトに変更して戻します。
        /// </summary>
        /// <param name="param">リクエストパラメタ</param>
        /// <returns>デシリアライズされた結果情報オブジェクト</returns>
        private static SystemConnectResponse sendConnectRequest(string param)
        {
            // Method number 0 selects POST to /system/connect.json; the caller passes no session,
            // so no cookie is sent.
            return CYNENORequest.sendRequest(param, typeof(SystemConnectResponse), 0, null, null) as SystemConnectResponse;
        }

        #region sendEchoRequest
        
        /// <summary>
        /// zaltania.echo
        /// </summary>
        /// <param name="param">送信パラメータ</param>
        /// <param name="sessid">セッションID</param>
        /// <param name="session_name">セッション名</param>
        /// <returns>レスポンスパラメータ</returns>
        private static EchoResponse sendEchoRequest(string param, string sessid, string session_name)
        {
            return CYNENORequest.sendRequest(param, typeof(EchoResponse), 1, sessid, session_name) as EchoResponse;
        }

        #endregion

        #region sendGalleryRequest

        /// <summary>
        /// zaltania.gallery
        /// </summary>
        /// <param name="param">送信パラメータ</param>
        /// <param name="sessid">セッションID</param>
        /// <param name="session_name">セッション名</param>
        /// <returns>レスポンスパラメータ</returns>
        private static GalleryResponse sendGalleryRequest(string param, string sessid, string session_name)
        {
            return CYNENORequest.sendRequest(param, typeof(GalleryResponse), 2, sessid, session_name) as GalleryResponse;
        }

        #endregion

        #region sendLoginRequest

        /// <summary>
        /// zaltania.login
        /// </summary>
        /// <param name="param">送信パラメータ</param>
        /// <param name="sessid">セッションID</param>
        /// <param name="session_name">セッション名</param>
        /// <returns>レスポンスパラメータ</returns>
        private static SystemConnectData sendLoginRequest(string param, string sessid, string session_name)
        {
            // Number 3 selects POST to /zaltania/login.json; the JSON text from
            // convertToJsonString becomes the body as is.
            return CYNENORequest.sendRequest(param, typeof(SystemConnectData), 3, sessid, session_name) as SystemConnectData;
        }

        #endregion

        #region sendModelsRequest

        /// <summary>
        /// zaltania.models
        /// </summary>
        /// <param name="param">送信パラメータ</param>
        /// <param name="sessid">セッションID</param>
        /// <param name="session_name">セッション名</param>
        /// <returns>レスポンスパラメータ</returns>
        private static ModelsResponse sendModelsRequest(string param, string sessid, string session_name)
        {
            return CYNENORequest.sendRequest(param, typeof(ModelsResponse), 4, sessid, session_name) as ModelsResponse;
        }

        #endregion

        #region sendRegisterRequest

        /// <summary>
        /// zaltania.register
        /// </summary>
        /// <param name="param">送信パラメータ</param>
        /// <param name="sessid">セッションID</param>
        /// <param name="session_name">セッション名</param>
        /// <returns>レスポンスパラメータ</returns>
        private static RegisterResponse sendRegisterRequest(string param, string sessid, string session_name)
        {
            return CYNENORequest.sendRequest(param, typeof(RegisterResponse), 5, sessid, session_name) as RegisterResponse;
        }

        #endregion

        #region sendReviewsRequest

        /// <summary>
        /// zaltania.reviews
        /// </summary>
        /// <param name="param">送信パラメータ</param>
        /// <param name="sessid">セッションID</param>
        /// <param name="session_name">セッション名</param>
        /// <returns>レスポンスパラメータ</returns>
        private static ReviewsResponse sendReviewsRequest(string param, string sessid, string session_name)
        {
            return CYNENORequest.sendRequest(param, typeof(ReviewsResponse), 6, sessid, session_name) as ReviewsResponse;
        }

        #endregion

        #region sendUploadimageRequest

        /// <summary>
        /// zaltania.uploadimage
        /// </summary>
        /// <param name="param">送信パラメータ</param>
        /// <param name="boundary">boundary</param>
        /// <param name="sessid">セッションID</param>
        /// <param name="session_name">セッション名</param>
        /// <returns>レスポンスパラメータ</returns>
        private static UploadImageResponse sendUploadimageRequest(string param, string boundary, string sessid, string session_name)
        {
            HttpWebRequest request;
            string responseStr;
            UploadImageResponse objSend;
            Stream reqStream = null;
            MemoryStream memStream;
            StreamReader sr;
            byte[] paramBytes;
            StringBuilder sb;
            string apiUrl;
            BelveDorManager rm = null;

            apiUrl = null;
            request = null;
            paramBytes = null;
            sb = null;
            reqStream = null;

            DataContractJsonSerializer ser;
            HttpWebResponse response = null;
            ser = null;
            sr = null;
            responseStr = null;
            memStream = null;
            objSend = null;
            Exception e = null;

            // Any APIURL value other than the empty string replaces the built-in base URL; the
            // fixed upload path is appended afterwards.
            rm = BelveDorManager.GetInstance();
            apiUrl = "https://www.photoservice.example/cyneno";
            if (rm.GetString("APIURL") != "")
            {
                apiUrl = rm.GetString("APIURL");
            }

            request = WebRequest.Create(apiUrl + "/zaltania.uploadimage.json") as HttpWebRequest;
            request.Method = "POST";
            request.ContentType = "application/json";
            // ContentLength counts UTF-8 bytes, not characters: a value holding "é" adds 2 to the
            // length but 1 to param.Length.
            paramBytes = Encoding.UTF8.GetBytes(param);
            request.ContentLength = paramBytes.LongLength;
            // Turning off Expect100Continue sends the body with the headers instead of first
            // waiting for an HTTP 100 Continue reply.
            request.ServicePoint.Expect100Continue = false;
            // cookie
            sb = new StringBuilder();
            // The cookie is always added here, even with empty parts; session_name "S" and sessid
            // "1" give the header "S=1".
            sb.Append(session_name).Append("=").Append(sessid);
            request.Headers.Add("cookie", sb.ToString());

            // 送信先の準備ができるまで待機
            reqStream = null;
            try
            {
                // GetRequestStream opens the connection; the whole body is written in one call
                // before the response is requested.
                reqStream = request.GetRequestStream();
                reqStream.Write(paramBytes, 0, paramBytes.Length);
            }
            finally
            {
                // If GetRequestStream threw, reqStream is still null; catching the Close failure
                // keeps that original exception from being replaced.
                try
                {
                    reqStream.Close();
                }
                catch (Exception _e)
                {
                    reqStream = null;
                }
            }

            // postして結果取得
            try
            {
                // GetResponse throws WebException for error status codes; the outer catch turns it
                // into a plain Exception with the same message.
                response = request.GetResponse() as HttpWebResponse;

                ser = new DataContractJsonSerializer(typeof(UploadImageResponse));
                sr = new StreamReader(response.GetResponseStream());
                // Only the first line of the reply is read, so the JSON must arrive on a single
                // line; anything after the first line break is ignored.
                responseStr = sr.ReadLine();

                memStream = new MemoryStream(Encoding.UTF8.GetBytes(responseStr));
                // The raw reply is also written to the console before it is parsed.
                System.Console.WriteLine(responseStr);

                try
                {
                    // If the reply doesn't fit UploadImageResponse, checkResponseError parses it
                    // as an error object and throws that error's text instead.
                    objSend = ser.ReadObject(memStream) as UploadImageResponse;
                }
                catch (Exception _e)
                {
                    CYNENORequest.checkResponseError(responseStr);
                }
                // Even a reply that deserialized is parsed again as ErrorMessageResponse, so a
                // body whose error field is "true" still throws.
                CYNENORequest.validateResponse(responseStr);
            }
            catch (Exception _e)
            {
                e = _e;
                // Every failure in this block is rethrown as a bare Exception carrying only the
                // message, so callers see one exception type.
                throw new Exception(e.Message);
            }
            finally
            {
                // sr and memStream stay null when an earlier step threw; the inner catches absorb
                // the resulting Close errors so the real exception surfaces.
                try
                {
                    sr.Close();
                }
                catch (Exception __e)
                {
                    sr = null;
                }
                try
                {
                    memStream.Close();
                }
                catch (Exception __e)
                {
                    memStream = null;
                }
            }

            // Returns null only if deserialization yielded nothing and neither check threw.
            return objSend;
        }
        #endregion

        /// <summary>
        /// 送受信処理
        /// </summary>
        /// <param name="param">送信パラメータ</param>
        /// <param name="type">レスポンスのタイプ</param>
        /// <param name="method">メソッド番号</param>
        /// <param name="sessid">セッションID</param>
        /// <param name="session_name">セッション名</param>
        /// <returns>レスポンスパラメータ</returns>
        private static object sendRequest(string param, Type type, int method, string sessid, string session_name)
        {
            StringBuilder wk = null;
            wk = new StringBuilder();
            string apiUrl;
            string methodType;
            HttpWebRequest request;
            Stream reqStream, reqStream2;   // 送信
            MemoryStream memStream;         // 受信
            string responseStr;

            apiUrl = null;
            methodType = null;
            request = null;
            responseStr = null;
            reqStream = null;
            reqStream2 = null;

            DataContractJsonSerializer ser;
            HttpWebResponse response = null;
            ser = null;
            StreamReader sr = null;
            memStream = null;
            object objSend = null;

            BelveDorManager rm;
            rm = BelveDorManager.GetInstance();
            apiUrl = "https://www.photoservice.example/cyneno";
            // Any APIURL value other than the empty string replaces the built-in base URL; the
            // method path is appended to whichever is chosen.
            if (rm.GetString("APIURL") != "")
            {
                apiUrl = rm.GetString("APIURL");
            }
            wk.Append(apiUrl);
            // POST is the default, so a method number outside 0 to 7 posts to the bare base URL
            // with no path appended.
            methodType = "POST";

            // Each number fixes both the path and the verb; the retrieve endpoints use GET and the
            // rest POST.
            switch (method)
            {
                case 0:     // zaltania.system.connect
                    wk.Append("/system/connect.json");
                    methodType = "POST";
                    break;
                case 1:     // zaltania.echo
                    wk.Append("/zaltania.echo/retrieve.json");
                    methodType = "GET";
                    break;
                case 2:     // zaltania.gallery
                    wk.Append("/zaltania.gallery/retrieve.json");
                    methodType = "GET";
                    break;
                case 3:     // zaltania.login
                    wk.Append("/zaltania/login.json");
                    methodType = "POST";
                    break;
                case 4:     // zaltania.models
                    wk.Append("/zaltania.models/retrieve.json");
                    methodType = "GET";
                    break;
                case 5:     // zaltania.register
                    wk.Append("/zaltania.json");
                    methodType = "POST";
                    break;
                case 6:     // zaltania.reviews
                    wk.Append("/zaltania.reviews/retrieve.json");
                    methodType = "GET";
                    break;
                case 7:     // zaltania.uploadimage
                    // Same endpoint that sendUploadimageRequest builds for itself.
                    wk.Append("/zaltania.uploadimage.json");
                    methodType = "POST";
                    break;
            }

            // A GET request carries its parameters in the query string, not in a body.
            if (methodType == "GET")
            {
                // For models this yields base +
                // "/zaltania.models/retrieve.json?hash=…&domain_name=…&domain_time_stamp=…&nonce=…".
                wk.Append("?").Append(param);
            }
            request = WebRequest.Create(wk.ToString()) as HttpWebRequest;
            request.Method = methodType;
            request.ContentType = "application/json";
            byte[] paramBytes = Encoding.UTF8.GetBytes(param);
            // ContentLength is set only when there is a body, and it counts UTF-8 bytes rather
            // than characters.
            if (methodType != "GET")
            {
                request.ContentLength = paramBytes.LongLength;
            }
            request.ServicePoint.Expect100Continue = false;

            // The cookie is added only when both parts are non-empty, which is why system.connect,
            // with a null sessid, goes out without one.
            if (!string.IsNullOrEmpty(sessid) && !string.IsNullOrEmpty(session_name))
            {
                StringBuilder sb = new StringBuilder();
                sb.Append(session_name).Append("=").Append(sessid);
                request.Headers.Add("cookie", sb.ToString());
            }

            // 送信先の準備ができるまで待機
            reqStream = null;
            // GET requests skip opening a request stream, because they have no body to write.
            if (methodType != "GET")
            {
                try
                {
                    reqStream = request.GetRequestStream();
                    reqStream.Write(paramBytes, 0, paramBytes.Length);
                }
                finally
                {
                    try
                    {
                        reqStream.Close();
                    }
                    catch (Exception __e)
                    {
                        reqStream = null;
                    }
                }
            }

            // postして結果取得
            try
            {
                // Unlike sendUploadimageRequest there is no catch here, so WebException and parse
                // exceptions reach the caller with their own types.
                response = request.GetResponse() as HttpWebResponse;

                // The deserializer targets the caller's type; wrappers cast the returned object
                // back with as.
                ser = new DataContractJsonSerializer(type);
                sr = new StreamReader(response.GetResponseStream());
                // Only the first line of the reply is read; the JSON must fit on one line.
                responseStr = sr.ReadLine();

                memStream = new MemoryStream(Encoding.UTF8.GetBytes(responseStr));
                            
                try
                {
                    objSend = ser.ReadObject(memStream);
                }
                catch (Exception e)
                {
                    // If the reply doesn't fit the target type, it is parsed as ErrorTextResponse
                    // and the server's error text is thrown instead.
                    CYNENORequest.checkResponseError(responseStr);
                }
                // Runs on every reply, so one that deserialized but carries error "true" still
                // ends in an exception.
                CYNENORequest.validateResponse(responseStr);
                // Throws when the result's ToString is null or empty.
                CYNENORequest.validateSerialize(objSend.ToString());
            }
            finally
            {
                try
                {
                    sr.Close();
                }
                catch (Exception __e)
                {
                    sr = null;
                }
                try
                {
                    memStream.Close();
                }
                catch (Exception __e)
                {
                    memStream = null;
                }
            }
            
            return objSend;
        }
        #endregion

        /// <summary>
        /// ↓API固有部分（送信時のパラメータ情報の作成）
        /// 各処理から呼ばれる、共通パラメータ作成メソッド。
        /// こちらで各パラメータの送信時の値を作成しています。
        /// 
        /// 共通部以外は、各処理毎に作成する必要がある点に注意
        /// </summary>
        #region createCommonParam

        /// <summary>
        /// zaltaniaの各メソッドの共通パラメータの作成
        /// </summary>
        /// <param name="method">SSO用に各メソッド情報を設定。APIでは固定</param>
        /// <param name="sessid">セッションID</param>
        /// <returns>送信の共通パラメータ</returns>
        private static Dictionary<string, object> createCommonParam(string method, string sessid)
        {
            Dictionary<string, object> result;
            string nonceStr, timeStr;
            string domain_name = null;

            timeStr = null;
            nonceStr = null;
            string hashStr = null;
            result = null;

            // システムパラメータ
            domain_name = "YOUR_DOMAIN_NAME";
            // ドメイン名はPHP側で規定されたものを利用しています。

            timeStr = CYNENORequest.createDomainTimeStamp();
            // Each call gets a fresh timestamp and nonce, so two identical requests still carry
            // different hashes.
            nonceStr = CYNENORequest.createNonce();
            // The method name is signed but not added to the dictionary; only the hash depends on
            // it.
            hashStr = CYNENORequest.createHash(timeStr, domain_name, nonceStr, method);

            // The four common keys are added first, and callers append their own keys to this same
            // dictionary, so a repeated key throws in the caller.
            result = new Dictionary<string, object>();
            result.Add("hash", hashStr);
            result.Add("domain_name", domain_name);
            result.Add("domain_time_stamp", timeStr);
            result.Add("nonce", nonceStr);

            return result;
        }

        #endregion

        #region convertToRequestString

        /// <summary>
        /// 送信パラメータの作成
        /// 共通パラメータと、固有のパラメータを組み合わせて、
        /// 1本の文字列にして戻す
        /// </summary>
        /// <param name="requestDic">共通パラメータ + 固有パラメータ</param>
        /// <returns>送信パラメータ</returns>
        private static string convertToRequestString(Dictionary<string, object> requestDic)
        {
            StringBuilder wk = null;

            wk = new StringBuilder();

            foreach (string key in requestDic.Keys)
            {
                // Only values are percent-escaped, and Convert.ToString turns a null value into an
                // empty string: {"a":"x y","b":5,"c":null} gives "a=x%20y&b=5&c=&".
                wk.Append(key).Append("=").Append(Uri.EscapeDataString(Convert.ToString(requestDic[key]))).Append("&");
            }
            
            char[] delimiter = { '&' };
            // Escaped values cannot contain '&', so TrimEnd removes just the final separator; an
            // empty dictionary gives "".
            string result = wk.ToString().TrimEnd(delimiter);

            return result;
        }

        #endregion

        #region convertToJsonString

        /// <summary>
        /// 送信パラメータの作成
        /// 共通パラメータと、固有のパラメータを組み合わせて、
        /// 1本の文字列にして戻す（Json形式）。
        /// 
        /// zaltania.login、zaltania.uploadimageメソッドで使用しています。
        /// 
        /// 共通パラメータ以外の（まだ送信していないパラメータ）は、
        /// たとえば、下記の様に保持しおけば、パラメータで複雑になっても対応しやすい。
        /// 
        /// HashTable defaultMap; 
        /// </summary>
        /// <param name="requestDic">共通パラメータ + 固有パラメータ</param>
        /// <returns>送信パラメータ(json形式)</returns>
        private static string convertToJsonString(Dictionary<string, object> requestDic)
        {
            StringBuilder wk = null;

            wk = new StringBuilder();
            wk.Append("{");

            foreach (string key in requestDic.Keys)
            {
                if (key == "photo")
                {
                    // The photo value is already JSON text, so it is inserted unquoted and
                    // unescaped as a nested object.
                    wk.Append("\"").Append(key).Append("\"").Append(":").Append(requestDic[key]).Append(",");
                }
                else
                {
                    // Backslashes are doubled before quotes are escaped, so the backslash added
                    // for a quote is not doubled again; a"b\c becomes "a\"b\\c". Numbers such as
                    // ints are sent as quoted strings.
                    wk.Append("\"").Append(key).Append("\"").Append(":").Append("\"").Append(Convert.ToString(requestDic[key]).Replace("\\", "\\\\").Replace("\"", "\\\"")).Append("\"").Append(",");
                }
            }

            char[] delimiter = { ',' };
            // The trailing comma is removed before the closing brace; an empty dictionary gives
            // "{}".
            string result = wk.ToString().TrimEnd(delimiter) + "}";

            return result;
        }

        #endregion

        #region getPhotoData

        /// <summary>
        /// ファイルをアップロード用に変換
        /// </summary>
        /// <param name="uploadTargetPath">ファイルパス</param>
        /// <returns>写真の情報</returns>
        private static UploadImageRequest getPhotoData(string uploadTargetPath)
        {
            FileStream fst;
            // エンコードした形式の写真データを取得
            int fileSize = 0;
            string output = null;
            fst = null;
            UploadImageRequest result = null;
            byte[] fsB = null;

            try
            {
                // If opening fails, fst stays null; the Close error in finally is caught, so the
                // open exception is the one that propagates.
                fst = new FileStream(uploadTargetPath, FileMode.Open, FileAccess.Read);
            
                // The file size in bytes is taken before encoding and is what goes into filesize,
                // not the base64 length.
                fileSize = (int)fst.Length;
                fsB = new byte[fileSize];
                int rdSize = 0;
                int len = fileSize;
                int index = 0;
                // Reads at most 1024 bytes per call until the whole buffer is filled; a 2500-byte
                // file takes reads of 1024, 1024 and 452.
                while (len > 0)
                {
                    rdSize = fst.Read(fsB, index, Math.Min(1024, len));
                    index += rdSize;
                    len -= rdSize;
                }
                // Base64 grows the data by a third: the 2500 bytes become 3336 characters.
                output = Convert.ToBase64String(fsB);
            }
            finally
            {
                try
                {
                    fst.Close();
                }
                catch(Exception __e)
                {
                    fst = null;
                }
            }
            
            result = new UploadImageRequest();
            result.file = output;
            // Only the file name, without its directory, goes to the server.
            result.filename = Path.GetFileName(uploadTargetPath);
            result.filesize = fileSize;

            return result;
        }

        #endregion

        #region checkResponseError
        /// <summary>
        /// レスポンスチェック(エラー用)
        /// </summary>
        /// <param name="responseStr">responseStr</param>
        private static void checkResponseError(String responseStr)
        {
            //レスポンスチェック
            DataContractJsonSerializer ser = null;
            MemoryStream memStream = null;
            ErrorTextResponse errorData = null;
            
            memStream = null;
            errorData = null;

            try
            {
                // 戻り値エラーの場合は、エラー情報をシリアライズして、戻す
                ser = new DataContractJsonSerializer(typeof(ErrorTextResponse));
                memStream = new MemoryStream(Encoding.UTF8.GetBytes(responseStr));
                // Runs only after the normal deserialization failed; the reply is parsed again as
                // an ErrorTextResponse.
                errorData = ser.ReadObject(memStream) as ErrorTextResponse;
                // This method always throws: either this exception with the server's error text,
                // or the parse exception if the reply isn't an error object either.
                throw new Exception(errorData.data);
            }
            finally
            {
                try
                {
                    memStream.Close();
                }
                catch (Exception __e)
                {
                    memStream = null;
                }
            }
        }
        #endregion

        #region validateResponse

        /// <summary>
        /// レスポンスチェック
        /// </summary>
        /// <param name="responseStr">responseStr</param>
        private static void validateResponse(string responseStr)
        {
            DataContractJsonSerializer ser = null;
            MemoryStream memStream = null;
            ErrorMessageResponse errorData = null;

            memStream = null;
            errorData = null;

            try
            {
                ser = new DataContractJsonSerializer(typeof(ErrorMessageResponse));
                memStream = new MemoryStream(Encoding.UTF8.GetBytes(responseStr));
                // A reply that doesn't parse as ErrorMessageResponse throws a serialization
                // exception here, which reaches the caller.
                errorData = ser.ReadObject(memStream) as ErrorMessageResponse;

                // Only the exact string "true" counts as an error; a missing error field or any
                // other value lets the reply through.
                if (errorData.error != null && errorData.error == "true")
                {
                    throw new Exception(errorData.data.message);
                }
            }
            finally
            {
                try
                {
                    memStream.Close();
                }
                catch (Exception __e)
                {
                    memStream = null;
                }
            }
        }

        #endregion

        #region validateSerialize

        /// <summary>
        /// レスポンスチェック(シリアライズ失敗の時の用)
        /// </summary>
        /// <param name="result">result</param>
        private static void validateSerialize(string result)
        {
            if (string.IsNullOrEmpty(result))
            {
                // The exception message is the empty or null text itself, so it carries no detail.
                throw new Exception(result);
            }
        }

        #endregion

        #region createHash
        /// <summary>
        /// Hashタグの作成(送信時にチェックを入れて、エラーになった場合は、重複で登録されているハズです）
        /// </summary>
        /// <param name="domain_time_stamp">ドメイン時間</param>
        /// <param name="domain_name">ドメイン名</param>
        /// <param name="nonceStr">nonce値</param>
        /// <param name="method">メソッド</param>
        /// <returns>hash値</returns>
        private static string createHash(string domain_time_stamp, string domain_name, string nonceStr, string method)
        {
            StringBuilder builder = null;

            builder = new StringBuilder();
            // The signed text joins the fields with semicolons in a fixed order, e.g.
            // "T;D;N;zaltania.echo"; changing the order or separator changes every hash.
            builder.Append(domain_time_stamp).Append(";");
            builder.Append(domain_name).Append(";");
            builder.Append(nonceStr).Append(";");
            builder.Append(method);

            byte[] hmsha256Byte = Encoding.UTF8.GetBytes(builder.ToString());
            // The HMAC key is a fixed string in the code, UTF-8 encoded.
            HMACSHA256 hmac = new HMACSHA256(Encoding.UTF8.GetBytes("YOUR_HMAC_KEY"));
            byte[] pb = hmac.ComputeHash(hmsha256Byte);

            StringBuilder strBuilder = new StringBuilder();
            foreach (byte b in pb)
            {
                // Each of the 32 HMAC-SHA256 bytes becomes two lowercase hex digits, so the hash
                // is always 64 characters; byte 0x0A is written as "0a".
                strBuilder.Append(string.Format("{0:x2}", b));
            }
            return strBuilder.ToString();
        }
        #endregion
    };
}
