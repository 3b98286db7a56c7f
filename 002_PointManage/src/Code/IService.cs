/*
 * Declares the operations the pages and handler call: hashing and token helpers, plus account,
 * order, goods and customer calls whose results come from the server's reply.
 */
using System.Collections.Generic;
using System.Web.Script.Serialization;
using System.Collections;

namespace PointManage.Code {
    public interface IService {
        #region 从传入数据处获取 MD5
        string GetMD5(string str);
        #endregion
        #region 生成登录凭证（以服务端密钥计算的 HMAC）
        /// <summary>
        /// Callers compare its result with a stored cookie, so the same input must give the same
        /// output while the application runs.
        /// </summary>
        string GetToken(string str);
        #endregion
        #region 根据 username 获取用户信息
        Dictionary<string, object> QueryUser(string username);
        #endregion
        #region 用户登录
        Dictionary<string, object> LoginUser(string username, string password);
        #endregion
        #region 注册
        Dictionary<string, object> RegistUser(string username, string passone, string passtwo, string realname, string alipay, string telNumber, string recommend);
        #endregion
        #region 添加订单
        Dictionary<string, object> AddOrder(string username, string orderId);
        #endregion
        #region 查订单
        Dictionary<string, object> FindOrder(string username);
        #endregion
        #region 获取用户信息
        Dictionary<string, object> GetInfo(string username);
        #endregion
        #region 获取兑换商品信息
        Dictionary<string, object> FindGood(string id);
        #endregion
        #region 兑换商品
        Dictionary<string, object> ConvertGood(string id, string username, string remark);
        #endregion
        #region 查询客户
        ArrayList FindCustomer(string username);
        #endregion
        #region 查询客户
        Dictionary<string, object> QueryCustomer(string recommend, string username);
        #endregion
        /// <summary>
        /// Exposed so callers such as Api can serialize replies in the same format the service
        /// uses.
        /// </summary>
        JavaScriptSerializer serializer {
            get; set;
        }
    }
}
