/*
 * Drives the running site over HTTP. Each test uses its own HttpClient, whose CookieContainer
 * carries the session and login cookies between requests. Actions go as form posts to Api.ashx,
 * which answers with plain text such as "success" or an error message. Results are then checked in
 * the HTML of the pages. The tests rely on a seeded account demo/demo123 and on a good with id 1
 * costing 100 points. They also change the server's data, so orders, users and demo's points shift
 * with every run.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Text.RegularExpressions;
using PointManage.Code;
using Xunit;

namespace PointManage.Tests {
    // Needs the site as 002_PointManage/run-site.sh starts it.
    public class SiteTests {
        private static readonly Uri Site = new Uri("http://127.0.0.1:8080/");

        private static HttpClient NewClient(CookieContainer cookies) {
            return new HttpClient(new HttpClientHandler { CookieContainer = cookies }) { BaseAddress = Site };
        }

        private static string Get(HttpClient client, string path) {
            return client.GetStringAsync(path).Result;
        }

        /// <summary>
        /// Fields come as name, value pairs and must have an even count. For example,
        /// "method","login","username","demo" posts method=login&amp;username=demo.
        /// </summary>
        private static string Api(HttpClient client, params string[] fields) {
            var form = new Dictionary<string, string>();
            for(int i = 0; i < fields.Length; i += 2) {
                form[fields[i]] = fields[i + 1];
            }
            // Blocking on Result keeps the tests synchronous. The body is returned whatever the
            // status code is, so error texts can be compared directly.
            return client.PostAsync("Api.ashx", new FormUrlEncodedContent(form)).Result.Content.ReadAsStringAsync().Result;
        }

        /// <summary>
        /// A caller-supplied container lets a test inspect the cookies that the login set.
        /// </summary>
        private static HttpClient LogIn(string name, string password, CookieContainer cookies = null) {
            HttpClient client = NewClient(cookies ?? new CookieContainer());
            Assert.Equal("success", Api(client, "method", "login", "username", name, "userpass", password));
            return client;
        }

        private static string RegisterThroughLink(string recommend) {
            HttpClient client = NewClient(new CookieContainer());
            // Visiting the login page with recommend first is what ties the newly registered user
            // to that recommender, which the Customer test checks.
            Get(client, "Login.aspx?recommend=" + recommend);
            // Eight hex digits from a new Guid keep names unique across runs.
            string name = "新用户" + Guid.NewGuid().ToString("N").Substring(0, 8);
            Assert.Equal("success", Api(client, "method", "regist", "regName", name, "regPassone", "pw", "regPasstwo", "pw", "regRealname", "真名", "regAlipay", "a@b.c", "regTelnumber", "1"));
            return name;
        }

        [Fact]
        public void RegisteredUserLogsIn() {
            string name = RegisterThroughLink("demo");
            Assert.Contains(name, Get(LogIn(name, "pw"), "Default.aspx"));
        }

        [Fact]
        public void CookiesAloneRestoreTheSessionAndNoCookiesLeadToLogin() {
            var loggedIn = new CookieContainer();
            LogIn("demo", "demo123", loggedIn);
            // The token cookie must not be the bare MD5 of name plus password.
            Assert.NotEqual(new ServerImpl().GetMD5("demo" + "demo123"), loggedIn.GetCookies(Site)["token"].Value);
            var remembered = new CookieContainer();
            foreach(Cookie cookie in loggedIn.GetCookies(Site)) {
                // Leaving out the session cookie checks that the remaining cookies alone rebuild
                // the login.
                if(cookie.Name != "ASP.NET_SessionId") {
                    remembered.Add(cookie);
                }
            }
            Assert.Contains("帐号 demo", Get(NewClient(remembered), "Default.aspx"));
            // Without cookies the page redirects, and RequestUri after the redirect shows the
            // login page's path.
            Assert.Equal("/Login.aspx", NewClient(new CookieContainer()).GetAsync("Default.aspx").Result.RequestMessage.RequestUri.AbsolutePath);
        }

        [Fact]
        public void AddedOrderShowsOnDefault() {
            HttpClient client = LogIn("demo", "demo123");
            // Ticks give an id of about 18 digits, well over the 13-character minimum and
            // different on each run.
            string orderId = DateTime.Now.Ticks.ToString();
            Assert.Equal("success", Api(client, "method", "addOrder", "orderId", orderId));
            Assert.Contains("<td>" + orderId + "</td><td>待审核</td>", Get(client, "Default.aspx"));
        }

        [Fact]
        public void SeededUserRedeemsGoodAndPointsDrop() {
            HttpClient client = LogIn("demo", "demo123");
            // Reads the balance from the span with id "point" on the home page.
            Func<int> points = () => int.Parse(Regex.Match(Get(client, "Default.aspx"), "<span id=\"point\">(\\d+)</span>").Groups[1].Value);
            int before = points();
            Assert.Contains("所需积分 100", Get(client, "ConvertGood.aspx?id=1"));
            Assert.Equal("success", Api(client, "method", "convert", "goodId", "1", "remark", "备注"));
            Assert.Equal(before - 100, points());
        }

        [Fact]
        public void RecommendedUserShowsOnCustomerAndThroughQueryCustomer() {
            string name = RegisterThroughLink("demo");
            HttpClient client = LogIn("demo", "demo123");
            Assert.Contains("<td>" + name + "</td><td>真名</td>", Get(client, "Customer.aspx"));
            Assert.Contains("\"Recommend\":\"demo\"", Api(client, "method", "queryCustomer", "username", name));
            // demo did not recommend itself, so querying demo as its own customer gives the
            // refusal text.
            Assert.Equal("没有该客户", Api(client, "method", "queryCustomer", "username", "demo"));
        }

        [Fact]
        public void ShowDisplaysItsContentEncoded() {
            // The ampersand must come back HTML-encoded as &amp;.
            Assert.Contains("<p>订单 a&amp;b</p>", Get(NewClient(new CookieContainer()), "Show.aspx?content=" + Uri.EscapeDataString("订单 a&b")));
        }

        [Fact]
        public void ApiAnswersMissingAndUnknownMethod() {
            HttpClient client = NewClient(new CookieContainer());
            // A plain GET carries no method field at all.
            Assert.Equal("丢失参数，请重试！", Get(client, "Api.ashx"));
            Assert.Equal("函数无效，没有该方法！", Api(client, "method", "nosuch"));
        }
    }
}
