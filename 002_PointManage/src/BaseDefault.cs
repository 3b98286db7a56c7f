/*
 * Base page for the site. It remembers a referrer passed in the query string and provides
 * CheckLogin, which restores a login from the session or from the UserName and token cookies that
 * Api sets on login.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Web.Script.Serialization;
using PointManage.Code;
using System.Collections.Generic;
namespace PointManage {
    public class BaseDefault : System.Web.UI.Page {
        protected IService service = new ServerImpl();
        protected Dictionary<string, object> LoginUser;
        protected void Page_Load(object sender, EventArgs e) {
            if(!string.IsNullOrEmpty(Request.QueryString["recommend"])) {
                Session["recommend"] = Request.QueryString["recommend"].ToString();
            }
        }
        /// <summary>
        /// Returns true and sets LoginUser when the session holds a user. It also succeeds when the
        /// token cookie equals GetToken of the name plus password returned by QueryUser, and then
        /// refills the session. Otherwise it redirects and returns false; the redirect does not end
        /// the response, so callers must stop on false.
        /// </summary>
        protected bool CheckLogin() {
            try {
                object user = Session["user"];
                if(user == null) {
                    HttpCookie cookie_token = Request.Cookies["token"];
                    if(cookie_token == null) {
                        Response.Redirect("Login.aspx", false);
                        return false;
                    }
                    String username = HttpUtility.UrlDecode(Request.Cookies["UserName"].Value);
                    Dictionary<string, object> dic = service.QueryUser(username);
                    if((service.GetToken(dic["UserName"].ToString() + dic["PassWord"].ToString()) == cookie_token.Value)) {
                        Session["user"] = dic;
                        user = dic;
                    }
                    else {
                        Response.Redirect("Login.aspx", false);
                        return false;
                    }
                }
                LoginUser = user as Dictionary<string, object>;
                return true;
            }
            catch(Exception ex) {
                // An unknown account goes back to the login page. Any other error, including a
                // missing UserName cookie, goes to Show.aspx with the message in the content
                // parameter.
                if(ex.Message.Contains("帐号不存在")) {
                    Response.Redirect("Login.aspx", false);
                    return false;
                }
                else {
                    Response.Redirect("Show.aspx?content=" + HttpUtility.UrlEncode(ex.Message), false);

                    return false;
                }
            }

        }
    }
}
