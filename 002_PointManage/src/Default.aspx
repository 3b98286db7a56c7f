<%@ Page Language="C#" Inherits="PointManage.Default" %>
<% if(!CheckLogin()) return;
   string name = LoginUser["UserName"].ToString();
   Dictionary<string, object> info = service.GetInfo(name); %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>我的积分</title><script src="site.js"></script></head>
<body>
<h2>我的帐号</h2>
帐号 <%: info["UserName"] %><br />
真实姓名 <%: info["UserReal"] %><br />
支付宝 <%: info["AlipayName"] %><br />
电话 <%: info["TelNumber"] %><br />
积分 <span id="point"><%: info["Point"] %></span><br />
推荐链接 <a href="Login.aspx?recommend=<%: HttpUtility.UrlEncode(name) %>"><%: new Uri(Request.Url, "Login.aspx?recommend=" + HttpUtility.UrlEncode(name)).AbsoluteUri %></a><br />
<a href="Customer.aspx">我的客户</a>
<h2>我的订单</h2>
<table>
<tr><th>订单号</th><th>状态</th><th>积分</th><th>时间</th></tr>
<% foreach(Dictionary<string, object> order in (ArrayList)service.FindOrder(name)["orders"]) { %>
<tr><td><%: order["OrderId"] %></td><td><%: order["State"] %></td><td><%: order["Point"] %></td><td><%: order["AddTime"] %></td></tr>
<% } %>
</table>
<form onsubmit="return post(this, function () { location.reload(); })">
<input type="hidden" name="method" value="addOrder" />
订单号 <input name="orderId" /> <button>添加订单</button>
</form>
<h2>兑换商品</h2>
<form action="ConvertGood.aspx">
商品编号 <input name="id" /> <button>兑换</button>
</form>
</body>
</html>
