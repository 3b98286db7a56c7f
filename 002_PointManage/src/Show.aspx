<%@ Page Language="C#" Inherits="PointManage.Show" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>提示</title></head>
<body>
<form id="form1" runat="server">
<p><%: Request.QueryString["content"] %></p>
<a href="Default.aspx">返回</a>
</form>
</body>
</html>
