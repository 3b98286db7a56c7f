/*
 * Implements IService by turning each call into a JSON key-value message, posting it to the URL in
 * the webUrl app setting, and returning the decoded reply. Every server call goes through
 * PostData, which turns an error field in the reply into an exception that Api and BaseDefault
 * show to the user. Some checks run locally before posting: registration needs a name and matching
 * passwords, and order numbers need at least 13 characters. Tokens are HMAC-SHA256 values under a
 * key drawn at random once per process.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Net;
using System.Web.Script.Serialization;
using System.Configuration;
using System.IO;
using System.Security.Cryptography;
using System.Collections;

namespace PointManage.Code {
    public class ServerImpl: IService {
        public JavaScriptSerializer serializer {
            get; set;
        }
        public ServerImpl() {
            serializer = new JavaScriptSerializer();
        }
        #region 从传入数据处获取 MD5
        /// <summary>
        /// Hashes the UTF-16 bytes of the input and returns the 16-byte digest as 32 lowercase hex
        /// characters, two per byte from the x2 format.
        /// </summary>
        public string GetMD5(string myString) {
            MD5 md5 = new MD5CryptoServiceProvider();
            byte[] fromData = System.Text.Encoding.Unicode.GetBytes(myString);
            byte[] targetData = md5.ComputeHash(fromData);
            string byte2String = null;
            for(int i = 0; i < targetData.Length; i++) {
                byte2String += targetData[i].ToString("x2");
            }
            return byte2String;
        }
        #endregion
        #region 生成登录凭证（以服务端密钥计算的 HMAC）
        /// <summary>
        /// The static constructor fills this key before any instance exists, and it is kept only in
        /// memory. A restart draws a new key, so every earlier token cookie stops matching and
        /// users are sent back to login.
        /// </summary>
        private static readonly byte[] tokenKey = new byte[32];
        static ServerImpl() {
            new RNGCryptoServiceProvider().GetBytes(tokenKey);
        }
        public string GetToken(string myString) {
            using(HMACSHA256 hmac = new HMACSHA256(tokenKey)) {
                // BitConverter writes uppercase hex pairs joined by dashes; removing the dashes
                // leaves 64 characters for the 32-byte MAC.
                return BitConverter.ToString(hmac.ComputeHash(System.Text.Encoding.Unicode.GetBytes(myString))).Replace("-", "");
            }
        }
        #endregion
        #region 根据 username 获取用户信息
        public Dictionary<string, object> QueryUser(string username) {
            return PostData("m", "query", "username", username);
        }
        #endregion
        #region 注册
        public Dictionary<string, object> RegistUser(string username, string passone, string passtwo, string realname, string alipay, string telNumber, string recommend) {
            if(string.IsNullOrEmpty(username) || string.IsNullOrEmpty(passone) || string.IsNullOrEmpty(passtwo)) {
                throw new Exception("对不起，帐号信息不完整！");
            }
            if(passone != passtwo) {
                throw new Exception("两次密码不正确，请重新输入！");
            }
            return PostData("m", "regist", "username", username, "password", passone, "userReal", realname, "alipayName", alipay, "telNumber", telNumber, "recommend", recommend);
        }
        #endregion
        #region 用户登录
        public Dictionary<string, object> LoginUser(string username, string password) {
            Dictionary<string, object> user = QueryUser(username);
            // Compares the exact string with the PassWord value returned by QueryUser; a reply
            // without that key throws a KeyNotFoundException.
            if(user["PassWord"].ToString() != password) {
                throw new Exception("用户名 或 密码错误，请查证！");
            }
            return user;
        }
        #endregion
        #region 发送POST数据
        /// <summary>
        /// Takes alternating names and values. For example, ("m", "query", "username", "bob")
        /// becomes {"m":"query","username":"bob"}, and a repeated name keeps its last value.
        /// </summary>
        public Dictionary<string, object> PostData(params object[] keys) {
            // An odd count would leave the last name without a value and read past the end at
            // keys[i + 1].
            if(keys.Length == 0 || keys.Length % 2 != 0) {
                throw new Exception("POST 数据异常，请重试！");
            }
            Dictionary<string, object> postDic = new Dictionary <string,object>();
            for(int i = 0; i < keys.Length;i++,i++) {
                postDic[keys[i].ToString()] = keys[i + 1];
            }
            String webUrl = ConfigurationManager.AppSettings["webUrl"].ToString();
            // The body is the JSON text itself in UTF-8, sent with the form content type.
            byte[] byteData = System.Text.Encoding.UTF8.GetBytes(serializer.Serialize(postDic));
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(new Uri(webUrl));
            request.Method = "POST";
            request.ContentType = "application/x-www-form-urlencoded";
            request.ContentLength = byteData.Length;
            Stream newStream = request.GetRequestStream();
            newStream.Write(byteData, 0, byteData.Length);
            newStream.Close();
            string result;
            using(HttpWebResponse response = (HttpWebResponse)request.GetResponse())
            using(StreamReader sr = new StreamReader(response.GetResponseStream(), System.Text.Encoding.UTF8)) {
                result = sr.ReadToEnd();
            }
            newStream.Close();
            // Trimming removes whitespace around the body; a reply that decodes to null is
            // rejected.
            Dictionary<string, object> dic = serializer.Deserialize<Dictionary<string, object>>(result.Trim());
            if(dic == null) {
                throw new Exception("参数不正确，服务器未能响应数据！");
            }
            // The server reports failures in an error field, and that text becomes the exception
            // message.
            if(dic.ContainsKey("error")) {
                throw new Exception(dic["error"].ToString());
            }
            return dic;
        }
        #endregion
        #region 添加订单
        public Dictionary<string, object> AddOrder(string username, string orderId) {
            // Short order numbers are rejected before any request is made; a null orderId throws a
            // NullReferenceException here.
            if(orderId.Length < 13) {
                throw new Exception("订单号不正确，请重新输入！");
            }
            return PostData("m", "addOrder", "username", username, "orderId", orderId);
        }
        #endregion
        #region 查订单
        public Dictionary<string, object> FindOrder(string username) {
            return PostData("m", "findOrder", "username", username);
        }
        #endregion
        #region 获取用户信息
        public Dictionary<string, object> GetInfo(string username) {
            return PostData("m", "getInfo", "username", username);
        }
        #endregion
        #region 获取兑换商品信息
        public Dictionary<string, object> FindGood(string id) {
            return PostData("m", "findGood", "goodId", id);
        }
        #endregion
        #region 兑换商品
        public Dictionary<string, object> ConvertGood(string id, string username, string remark) {
            return PostData("m", "convertGood", "goodId", id, "username", username, "remark", remark);
        }
        #endregion

        #region 查询客户
        public ArrayList FindCustomer(string username) {
            Dictionary<string, object> dic = PostData("m", "findCostomer", "username", username);
            // The indexer throws when customers is absent; a value of another type gives null.
            return dic["customers"] as ArrayList;
        }
        #endregion
        #region 查询客户

        public Dictionary<string, object> QueryCustomer(string recommend,string username ) {
                return PostData("m", "queryCustomer", "recommend", recommend, "username", username);
        }
        #endregion
    }
}
