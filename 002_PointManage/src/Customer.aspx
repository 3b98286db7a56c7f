<%@ Page Language="C#" Inherits="PointManage.Customer" %>
<% if(!CheckLogin()) return; %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>我的客户</title><script src="site.js"></script></head>
<body>
<h2>我的客户</h2>
<table>
<tr><th>帐号</th><th>真实姓名</th><th>积分</th></tr>
<% foreach(Dictionary<string, object> customer in service.FindCustomer(LoginUser["UserName"].ToString())) { %>
<tr><td><%: customer["UserName"] %></td><td><%: customer["UserReal"] %></td><td><%: customer["Point"] %></td></tr>
<% } %>
</table>
<form onsubmit="send(this).then(show); return false;">
<input type="hidden" name="method" value="queryCustomer" />
客户帐号 <input name="username" /> <button>查询</button>
</form>
<pre id="result"></pre>
<script>
function show(text) {
    try {
        var customer = JSON.parse(text);
        text = "";
        for (var key in customer) text += key + ": " + JSON.stringify(customer[key]) + "\n";
    } catch (e) { }
    document.getElementById("result").textContent = text;
}
</script>
</body>
</html>
