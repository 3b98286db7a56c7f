<%@ Page Language="C#" Inherits="PointManage.ConvertGood" %>
<% if(!CheckLogin()) return;
   Dictionary<string, object> good = service.FindGood(Request.QueryString["id"]); %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>兑换商品</title><script src="site.js"></script></head>
<body>
<h2>兑换商品</h2>
商品 <%: good["Name"] %><br />
所需积分 <%: good["Point"] %>
<form onsubmit="return post(this, function () { location.href = 'Default.aspx'; })">
<input type="hidden" name="method" value="convert" />
<input type="hidden" name="goodId" value="<%: good["Id"] %>" />
备注 <input name="remark" /> <button>兑换</button>
</form>
</body>
</html>
