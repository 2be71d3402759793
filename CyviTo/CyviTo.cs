/*
 * A client for a server reached over HTTP: it requests a session with three query values, uploads
 * a file as a multipart POST tagged with that session, and passes a session-bearing URL to
 * Process.Start. The sessionID field is the shared state: GetSession fills it from the server's
 * reply, and UploadFile and AccessNetPrintService append it to their URLs. UploadFile refuses to
 * run until sessionID is non-empty, so GetSession, or the SessionID setter, must come first.
 * Failures the code detects itself return -1 or false and leave a text in ErrorMessage, while
 * network and parse errors are thrown to the caller.
 */
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Diagnostics;
using System.Text.RegularExpressions;
using System.Collections.Generic;

namespace CyviTo
{
    public class CyviTo
    {
        /// <summary>
        /// Empty until GetSession parses a reply or a caller assigns SessionID; UploadFile checks
        /// its length before doing anything else.
        /// </summary>
        private string sessionID = "";
        /// <summary>
        /// Written only on paths that return -1 or false and never cleared on success, so it can
        /// still hold a message from an earlier call.
        /// </summary>
        private string errorMessage = "";

        private static string RESULT = "Result=";
        private static string SESSION = "Session=";

        public CyviTo()
        {
        }

        /// <summary>
        /// Returns the number after "Result=" on the first response line, or -1 with errorMessage
        /// set when an argument is empty or that line has no leading "Result=".
        /// </summary>
        public int GetSession(string url , string app , string cg , string gd)
        {
            HttpWebResponse httpResp = null;

            try
            {
                // 引数の必須チェック
                if( ( url == null || url.Length < 1 ) ||
                    ( app == null || app.Length < 1 ) ||
                    ( cg  == null || cg.Length  < 1 ) ||
                    ( gd  == null || gd.Length  < 1 ) )
                {
                    this.errorMessage = Strings.URL_ERROR;
                    return -1;
                }

                List<String> resList = new List<String>();
                
                // サーバURLの生成
                Uri serverQryUrl = new Uri(url + Resources.QAPP + Uri.EscapeDataString(app) + Resources.QCG + Uri.EscapeDataString(cg) + Resources.QGD + Uri.EscapeDataString(gd));

                // サーバⅠ／Ｆを実行
                HttpWebRequest httpReq = (HttpWebRequest)WebRequest.Create(serverQryUrl);
                // HttpWebRequest takes the timeout in milliseconds, and int.Parse throws if the
                // resource text is not an integer.
                httpReq.Timeout = int.Parse(Resources.TIMEOUT);
                httpResp = (HttpWebResponse)httpReq.GetResponse();

                // レスポンスを取得
                using (StreamReader sr = new StreamReader(
                                         httpResp.GetResponseStream() , Encoding.UTF8))
                {
                    // ReadLine returns null only at the end of the stream, so every line is
                    // collected before parsing, however the answer arrives.
                    string line;
                    while ((line = sr.ReadLine()) != null)
                    {
                        resList.Add(line);
                    }
                }

                // resList[0]にResult , resList[1]にSessionが入っている

                // resList[0]には "Result=0"のような形式の文字列が入っている
                if(resList.Count > 0 && resList[0].Length > 0 && resList[0].IndexOf(RESULT) == 0)
                {
                    // Only the "Session=" text is removed; everything else on the second line,
                    // including any leading or trailing characters, becomes the stored session id.
                    // A response of the Result line alone leaves no index 1 and throws.
                    sessionID = Regex.Replace( resList[1] , SESSION , "" );

                    // Regex.Replace removes every "Result=" and the remainder is parsed, so
                    // "Result=0" becomes "0" and returns 0, while a non-numeric remainder makes
                    // int.Parse throw.
                    return int.Parse(Regex.Replace(resList[0], RESULT, ""));
                }
                
                this.errorMessage = Strings.OTHER_ERROR;
                return -1;
            }
            catch (WebException e)
            {
                throw e;
            }
            catch (Exception e)
            {
                throw e;
            }
            finally
            {
                // Runs in finally so the response is closed after a return and after an exception
                // alike.
                if (httpResp != null) httpResp.Close(); 
            }
        }

        /// <summary>
        /// Returns the server's result code, or -1 when the path, the stored session or the URL is
        /// empty, checked in that order.
        /// </summary>
        public int UploadFile(string postFile ,string url)
        {
            HttpWebResponse httpResp = null;

            if(postFile.Length < 1)
            {
                this.errorMessage = Strings.FILENAME_ERROR;
                return -1;
            }

            if(sessionID.Length < 1)
            {
                this.errorMessage = Strings.SESSION_ERROR;
                return -1;
            }

            if(url == null || url.Length < 1)
            {
                this.errorMessage = Strings.UPLOAD_ERROR;
                return -1;
            }

            try
            {
                // 本来は、ユニークな値が必要ですが、今回は、Environment.TickCountを使い簡易に対処
                string boundary = System.Environment.TickCount.ToString(); 

                // サーバURLの生成
                Uri serverUrl = new Uri(url + Resources.QSESSION + sessionID);

                // HTTPリクエスト処理
                string fileName = Path.GetFileName(postFile);
                HttpWebRequest httpReq = (HttpWebRequest)WebRequest.Create(serverUrl);
                httpReq.Method = "POST";
                httpReq.Timeout = int.Parse(Resources.TIMEOUT);
                httpReq.ContentType = "multipart/form-data; boundary=" + boundary;
                string header = ""; 
                // Path.GetFileName keeps only the last segment, so a path such as C:\data\a.pdf is
                // sent with filename "a.pdf" in the part named upfile.
                header = "--" + boundary + "\r\n"
                       + "Content-Disposition: form-data; name=\"upfile\"; filename=\"" + fileName + "\"" + "\r\n"
                       + "Content-Type: application/octet-stream" + "\r\n"
                       + "Content-Transfer-Encoding: binary" + "\r\n" + "\r\n";                 
                byte[] headerBytes = Encoding.UTF8.GetBytes(header);
                string footer = "\r\n" + "--" + boundary + "--" + "\r\n";
                byte[] footerBytes = Encoding.UTF8.GetBytes(footer);
                using (FileStream fs = new FileStream(postFile, FileMode.Open, FileAccess.Read))
                {
                    // Must equal the exact bytes written below: for example a 150-byte header, a
                    // 1000-byte file and a 20-byte footer give 1170.
                    httpReq.ContentLength = headerBytes.Length + fs.Length + footerBytes.Length;
                    using (Stream reqStream = httpReq.GetRequestStream())
                    {
                        reqStream.Write(headerBytes, 0, headerBytes.Length);
                        // A 16 MiB buffer; each pass writes only readSize bytes so a short last
                        // read is not padded, and a read of 0 ends the loop.
                        byte[] buffer = new byte[16777216];
                        int readSize = 0;
                        while (true)
                        {
                            readSize = fs.Read(buffer, 0, buffer.Length);
                            if (readSize == 0) break;
                            reqStream.Write(buffer, 0, readSize);
                        }
                        // The closing delimiter is the boundary followed by "--", which ends the
                        // multipart body.
                        reqStream.Write(footerBytes, 0, footerBytes.Length);
                    }
                }

                // サーバからのレスポンス処理
                httpResp = (HttpWebResponse)httpReq.GetResponse();
                string resStr = "";
                using (StreamReader sr = new StreamReader(httpResp.GetResponseStream(), Encoding.UTF8))
                {
                    // The whole body is read at once, so a reply of "Result=0\r\n" leaves "0\r\n",
                    // which int.Parse accepts because surrounding white space is allowed.
                    resStr = sr.ReadToEnd();
                }

                // resStrには "Result=0"のような形式の文字列が入っている
                if(resStr.Length > 0 && resStr.IndexOf(RESULT) == 0)
                {
                    return int.Parse(Regex.Replace(resStr, RESULT, ""));
                }
                
                this.errorMessage = Strings.OTHER_ERROR;
                return -1;
            }
            catch (WebException e)
            {
                throw e;
            }
            catch (Exception e)
            {
                throw e;
            }
            finally
            {
                if (httpResp != null) httpResp.Close();
            }
        }

        /// <summary>
        /// Returns false only for an empty URL; it does not check sessionID, so with no session the
        /// URL ends in the session parameter with nothing after it.
        /// </summary>
        public bool AccessNetPrintService(string url)
        {
            if(url == null || url.Length < 1)
            {
                this.errorMessage = Strings.VIEW_ERROR;
                return false;
            }

             // セッション付きのURL
            Process.Start(url + Resources.QSESSION + sessionID);

            return true;
        }

        public string ErrorMessage
        {
            get { return errorMessage; }
            set { errorMessage = value; }
        }

        /// <summary>
        /// The setter lets a caller supply a session id from elsewhere and call UploadFile without
        /// GetSession.
        /// </summary>
        public string SessionID
        {
            get { return sessionID; }
            set { sessionID = value; }
        }
    }
}
