// Stand-in for the points server, which is not in this repository: it answers ServerImpl's JSON calls (one JSON object
// in the request body, one JSON object back, failures as {"error": text}) over users, orders, goods and redemptions kept
// in memory and seeded from data.json. Listens on http://127.0.0.1:8090/ or on the prefix given as its argument.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Web.Script.Serialization;

namespace PointServer {
    class Program {
        static JavaScriptSerializer serializer = new JavaScriptSerializer();
        static List<Dictionary<string, object>> users, goods, orders = new List<Dictionary<string, object>>(), converts = new List<Dictionary<string, object>>();

        static void Main(string[] args) {
            var data = serializer.Deserialize<Dictionary<string, List<Dictionary<string, object>>>>(File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data.json")));
            users = data["users"];
            goods = data["goods"];
            HttpListener listener = new HttpListener();
            listener.Prefixes.Add(args.Length > 0 ? args[0] : "http://127.0.0.1:8090/");
            listener.Start();
            while(true) {
                HttpListenerContext context = listener.GetContext();
                object answer;
                try {
                    string body = new StreamReader(context.Request.InputStream, Encoding.UTF8).ReadToEnd();
                    answer = Answer(serializer.Deserialize<Dictionary<string, object>>(body));
                }
                catch(Exception ex) {
                    answer = new Dictionary<string, object> { { "error", ex.Message } };
                }
                byte[] bytes = Encoding.UTF8.GetBytes(serializer.Serialize(answer));
                context.Response.ContentType = "application/json; charset=utf-8";
                context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                context.Response.Close();
            }
        }

        static object Answer(Dictionary<string, object> request) {
            Func<string, string> get = key => request.ContainsKey(key) ? Convert.ToString(request[key]) : "";
            string username = get("username");
            switch(get("m")) {
                case "query":
                    return FindUser(username);
                case "regist":
                    if(users.Any(u => (string)u["UserName"] == username)) {
                        throw new Exception("帐号已存在");
                    }
                    var user = new Dictionary<string, object> { { "UserName", username }, { "PassWord", get("password") }, { "UserReal", get("userReal") }, { "AlipayName", get("alipayName") }, { "TelNumber", get("telNumber") }, { "Recommend", get("recommend") }, { "Point", 0 } };
                    users.Add(user);
                    return user;
                case "addOrder":
                    if(orders.Any(o => (string)o["OrderId"] == get("orderId"))) {
                        throw new Exception("订单号已存在");
                    }
                    var order = new Dictionary<string, object> { { "OrderId", get("orderId") }, { "UserName", username }, { "State", "待审核" }, { "Point", 0 }, { "AddTime", Now() } };
                    orders.Add(order);
                    return order;
                case "findOrder":
                    return new Dictionary<string, object> { { "orders", OrdersOf(username) } };
                case "getInfo":
                    return WithoutPassword(FindUser(username));
                case "findGood":
                    return FindGood(get("goodId"));
                case "convertGood":
                    var good = FindGood(get("goodId"));
                    var buyer = FindUser(username);
                    int left = Convert.ToInt32(buyer["Point"]) - Convert.ToInt32(good["Point"]);
                    if(left < 0) {
                        throw new Exception("积分不足");
                    }
                    buyer["Point"] = left;
                    converts.Add(new Dictionary<string, object> { { "GoodId", good["Id"] }, { "Name", good["Name"] }, { "Point", good["Point"] }, { "Remark", get("remark") }, { "UserName", username }, { "AddTime", Now() } });
                    return new Dictionary<string, object> { { "Point", left } };
                case "findCostomer":
                    return new Dictionary<string, object> { { "customers", users.Where(u => (string)u["Recommend"] == username).Select(WithoutPassword).ToList() } };
                case "queryCustomer":
                    string name = WebUtility.UrlDecode(get("recommend"));
                    var customer = users.FirstOrDefault(u => (string)u["UserName"] == name && (string)u["Recommend"] == username);
                    if(customer == null) {
                        throw new Exception("没有该客户");
                    }
                    var answer = WithoutPassword(customer);
                    answer["orders"] = OrdersOf(name);
                    return answer;
                default:
                    throw new Exception("方法无效");
            }
        }

        static Dictionary<string, object> FindUser(string username) {
            var user = users.FirstOrDefault(u => (string)u["UserName"] == username);
            if(user == null) {
                throw new Exception("帐号不存在");
            }
            return user;
        }

        static Dictionary<string, object> FindGood(string id) {
            var good = goods.FirstOrDefault(g => Convert.ToString(g["Id"]) == id);
            if(good == null) {
                throw new Exception("商品不存在");
            }
            return good;
        }

        static List<Dictionary<string, object>> OrdersOf(string username) {
            return orders.Where(o => (string)o["UserName"] == username).Reverse().ToList();
        }

        static Dictionary<string, object> WithoutPassword(Dictionary<string, object> user) {
            var copy = new Dictionary<string, object>(user);
            copy.Remove("PassWord");
            return copy;
        }

        static string Now() {
            return DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
        }
    }
}
