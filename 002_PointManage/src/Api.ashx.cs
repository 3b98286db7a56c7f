/*
 * Handles the site's AJAX calls. It reads a method name from the form body on POST or from the
 * query string otherwise, passes the call to a new ServerImpl, and replies in plain text. Login
 * stores the user dictionary in the session and sets UserName and token cookies, which
 * BaseDefault.CheckLogin later uses to rebuild the session. Every case except login and regist
 * needs that session entry. Each reply is "success", JSON for queryCustomer, or the message of
 * whatever exception was thrown.
 */
using System;
using System.Web;
using PointManage.Code;
using System.Web.SessionState;
using System.Web.Security;
using System.Collections.Generic;
namespace PointManage {
    public class Api : IHttpHandler, IRequiresSessionState {
        private IService service;
        public void ProcessRequest( HttpContext context ) {
            context.Response.ContentType = "text/plain";
            HttpRequest Request = context.Request;
            HttpResponse Response = context.Response;
            HttpSessionState Session = context.Session;
            try {
                // The value is read below from the same source, so a missing or empty name is
                // reported here with a message rather than failing on a null reference.
                if(string.IsNullOrEmpty(Request.HttpMethod == "POST" ? Request.Form["method"] : Request.QueryString["method"])) {
                    throw new Exception("丢失参数，请重试！");
                }
                string method = string.Empty;
                if(Request.HttpMethod == "POST") {
                    method = Request.Form["method"].ToString();
                }
                else {
                    method = Request.QueryString["method"].ToString();
                }
                // IsReusable is false, so each request gets its own handler and this field is
                // never shared between requests.
                service = new ServerImpl();
                switch(method) {
                    case "login":
                        // Field values are read from the form whatever the HTTP method, so a
                        // missing field throws and its message becomes the reply.
                        Dictionary<string, object> loginResult = service.LoginUser(Request.Form["username"].ToString(), Request.Form["userpass"].ToString());
                        Session["user"] = loginResult;
                        Response.Cookies.Add(new HttpCookie("UserName", HttpUtility.UrlEncode(loginResult["UserName"].ToString())));
                        // The token is GetToken over the stored user name followed by the stored
                        // password. CheckLogin recomputes it the same way, so the token stops
                        // matching if either value changes.
                        Response.Cookies.Add(new HttpCookie("token", service.GetToken(loginResult["UserName"].ToString()+loginResult["PassWord"].ToString())));
                        Response.Cookies["UserName"].Expires = DateTime.Now.AddDays(31);
                        Response.Cookies["token"].Expires = DateTime.Now.AddDays(31);
                        break;
                    case "regist":
                        // The referrer is the session value that BaseDefault.Page_Load copies from
                        // a recommend query parameter, or an empty string if there is none.
                        service.RegistUser(Request.Form["regName"].ToString(), Request.Form["regPassone"].ToString(), Request.Form["regPasstwo"].ToString(), Request.Form["regRealname"].ToString(), Request.Form["regAlipay"].ToString(), Request.Form["regTelnumber"].ToString(),(Session["recommend"]!=null)?Session["recommend"].ToString():"");
                        break;
                    case "addOrder":
                        if(Session["user"] == null) {
                            if(!string.IsNullOrEmpty(Request.QueryString["p"])) {
                                // The p query value is kept in the session before the login error
                                // is returned.
                                Session["p"] = Request.QueryString["p"].ToString();
                            }
                            throw new Exception("登录失效，请先登录！");
                        }
                        service.AddOrder((Session["user"]as Dictionary<string, object>)["UserName"].ToString(), Request.Form["orderId"].ToString());
                        break;
                    case "convert":
                        if(Session["user"] == null) {
                            throw new Exception("登录失效，请重新登录！");
                        }
                        Dictionary<string, object> convertUser = Session["user"] as Dictionary<string,object>;
                        service.ConvertGood(Request.Form["goodId"].ToString(), convertUser["UserName"].ToString(), Request.Form["remark"].ToString());
                        break;
                    case "queryCustomer":
                        if(Session["user"] == null) {
                            throw new Exception("登录失效，请重新登录！");
                        }
                        Dictionary<string, object> queryUser = Session["user"] as Dictionary<string, object>;
                        // The entered name, URL-encoded, is passed as the recommend argument and
                        // the session user as username.
                        Dictionary<string, object> dic = service.QueryCustomer(HttpUtility.UrlEncode(Request.Form["username"].ToString()), queryUser["UserName"].ToString());
                        context.Response.Write(service.serializer.Serialize(dic));
                        // Returns early so the JSON body is not followed by "success".
                        return;
                    default:
                        throw new Exception("函数无效，没有该方法！");
                }
                context.Response.Write("success");
            }
            catch(Exception ex) {
                context.Response.Write(ex.Message);
            }
        }

        public bool IsReusable {
            get {
                return false;
            }
        }
    }
}
