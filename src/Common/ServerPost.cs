/*
 * Sends an encrypted JSON request to a server and returns the typed result. Post wraps the code
 * and data in a Request/Head/Data envelope, serializes it, and encrypts it with Rijndael (ECB,
 * PKCS7) under Key, producing base64. It then POSTs that text to Url plus "newseeserver.aspx",
 * decrypts the reply with the same Key, and checks Response.Data.NWRespCode. On "0000" it
 * deserializes Response.Data.Record into T; any other code throws with NWErrMsg. Key is shared
 * state that both directions need, so both ends must hold the same value.
 */
using System;
using System.Configuration;
using System.IO;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace ObteLix.O2O.Common
{
    public class ServerPost
    {
        private string url;
        public string Url
        {
            get { return url; }
            set { url = value; }
        }

        /// <summary>
        /// Sent unchanged in the head of every request; changing any of these three fields changes
        /// what the server receives.
        /// </summary>
        public string NWGUID = "201109090001";
        public int NWVersion = 1;
        public string NWExID = "2015";
        /// <summary>
        /// Read once per instance from app settings; if ServerPostKey is missing, Key is null and
        /// Encrypt throws when it turns the key into bytes.
        /// </summary>
        public string Key = ConfigurationManager.AppSettings["ServerPostKey"]; //32位密钥，取自配置 ServerPostKey，和服务器端密钥保持一致

        public ServerPost(string url)
        {
            this.Url = url;
        }

        /// <summary>
        /// Returns default(T) when DoHttpPost yields null, which happens for a response whose
        /// status is not OK. It throws when the server replies with a code other than "0000".
        /// </summary>
        public T Post<T>(string code, object data)
        {
            //获取请求包的Json字符串
            var json = GetPostJson(code, data);
            //获取服务器请求回的Json结果
            var rep = ServerPost.ServerHelper.DoHttpPost(json, Url + "newseeserver.aspx");
            // For reference types this is null, and for value types such as int it is 0, so
            // callers cannot tell an empty reply from a real zero.
            var t = default(T);
            if (rep != null)
            {
                //解析获取的Json结果
                t = GetPostData<T>(rep);
            }
            return t;
        }

        /// <summary>
        /// 获取请求包的Json字符串
        /// </summary>
        /// <param name="code"></param>
        /// <param name="data"></param>
        /// <returns></returns>
        protected string GetPostJson(string code, object data)
        {
           //序列化顺序不可以改变
            var result = new
            {
                Request = new
                {
                    Head = new
                    {
                        NWVersion = NWVersion,
                        NWGUID = NWGUID,
                        NWCode = code,
                        NWExID = NWExID
                    },
                    Data = data
                }
            };

            // Json.NET writes anonymous-type properties in declaration order, which is the order
            // the server expects.
            var json =  JsonConvert.SerializeObject(result);
            //使用密钥进行加密，密钥需要和服务器端约定
            return ServerPost.ServerHelper.Encrypt(json, Key);


        }

        /// <summary>
        /// 解析获取的Json结果
        /// </summary>
        protected T GetPostData<T>(string json)
        {
            // The reply is base64 ciphertext, so it must be decrypted before parsing. Line breaks
            // are removed from the decrypted text before it is parsed.
            json = ServerPost.ServerHelper.Decrypt(json, Key);
            JObject jsonResult = JObject.Parse(json.Replace("\r\n", ""));
            // If the path is missing, SelectToken returns null and the ToString call throws a
            // NullReferenceException.
            var code = jsonResult.SelectToken(@"Response.Data.NWRespCode").ToString();
            if (code == "0000")
            {
                // Turns the Record token back into JSON text so that Json.NET can bind it to T,
                // whether T is an object or a list.
                var recordData = jsonResult.SelectToken(@"Response.Data.Record").ToString();
                return JsonConvert.DeserializeObject<T>(recordData);
            }
            else
            {
                // The server's message becomes the text of a plain Exception, so callers can only
                // tell failures apart by that text.
                var msg = jsonResult.SelectToken(@"Response.Data.NWErrMsg").ToString();
                throw new Exception(msg);
            }
        }

        private class ServerHelper
        {
            /// <summary>
            /// 创建http请求，获取请求返回的Json字符串
            /// </summary>
            public static string DoHttpPost(string json, string url)
            {
                // Stays null unless the status is OK, and Post treats null as "no result".
                string result = null;


                byte[] bytes = Encoding.UTF8.GetBytes(json);
                var req = (HttpWebRequest)WebRequest.Create(url);
                req.Method = "POST";
                // ContentLength has to be set before the request stream is opened, and it must
                // equal the number of bytes written.
                req.ContentLength = bytes.Length;
                req.ContentType = "text/xml";

                using (var reqStream = req.GetRequestStream())
                {
                    reqStream.Write(bytes, 0, bytes.Length);
                }

                // GetResponse throws a WebException for error statuses such as 404 or 500, so this
                // check only filters the remaining non-OK statuses.
                using (var rep = (HttpWebResponse)req.GetResponse())
                {
                    if (rep.StatusCode == HttpStatusCode.OK)
                    {
                        using (var ps = rep.GetResponseStream())
                        {
                            // With no encoding given, StreamReader reads the body as UTF-8, which
                            // suits the base64 text it expects.
                            using (var reader = new StreamReader(ps))
                            {
                                result = reader.ReadToEnd();
                            }
                        }
                    }
                }
                return result;
            }

            /// <summary>
            /// 使用32位密钥对字符串进行加密
            /// </summary>
            public static string Encrypt(string toEncrypt, string key)
            {
                // The key must be 16, 24 or 32 bytes in UTF-8; any other length makes setting
                // rDel.Key throw a CryptographicException.
                byte[] keyArray = UTF8Encoding.UTF8.GetBytes(key);
                byte[] toEncryptArray = UTF8Encoding.UTF8.GetBytes(toEncrypt);
                RijndaelManaged rDel = new RijndaelManaged();
                rDel.Key = keyArray;
                // ECB mode uses no IV, so both sides need only the shared key to decrypt each
                // other's data.
                rDel.Mode = CipherMode.ECB;
                // PKCS7 pads to 16-byte blocks: 20 bytes of JSON become 32 bytes of ciphertext,
                // which becomes 44 base64 characters.
                rDel.Padding = PaddingMode.PKCS7;
                ICryptoTransform cTransform = rDel.CreateEncryptor();
                byte[] resultArray = cTransform.TransformFinalBlock(toEncryptArray, 0, toEncryptArray.Length);
                return Convert.ToBase64String(resultArray, 0, resultArray.Length);
            }

            /// <summary>
            /// 使用32位密钥对字符串进行解密
            /// </summary>
            public static string Decrypt(string toDecrypt, string key)
            {
                byte[] keyArray = UTF8Encoding.UTF8.GetBytes(key);
                // Throws a FormatException if the reply is not valid base64, for example an HTML
                // error page.
                byte[] toDecryptArray = Convert.FromBase64String(toDecrypt);
                RijndaelManaged rDel = new RijndaelManaged();
                rDel.Key = keyArray;
                rDel.Mode = CipherMode.ECB;
                rDel.Padding = PaddingMode.PKCS7;
                ICryptoTransform cTransform = rDel.CreateDecryptor();
                // With a wrong key, removing the padding usually fails and throws a
                // CryptographicException instead of returning garbage.
                byte[] resultArray = cTransform.TransformFinalBlock(toDecryptArray, 0, toDecryptArray.Length);
                return UTF8Encoding.UTF8.GetString(resultArray);
            }
        
        }
    }
}
