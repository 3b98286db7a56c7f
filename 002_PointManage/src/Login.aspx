<%@ Page Language="C#" Inherits="PointManage.Login" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>登录</title><script src="site.js"></script></head>
<body>
<h2>登录</h2>
<form onsubmit="return post(this, function () { location.href = 'Default.aspx'; })">
<input type="hidden" name="method" value="login" />
帐号 <input name="username" /> 密码 <input name="userpass" type="password" />
<button>登录</button>
</form>
<h2>注册</h2>
<form onsubmit="return post(this, function () { alert('注册成功，请登录！'); })">
<input type="hidden" name="method" value="regist" />
帐号 <input name="regName" /><br />
密码 <input name="regPassone" type="password" /><br />
确认密码 <input name="regPasstwo" type="password" /><br />
真实姓名 <input name="regRealname" /><br />
支付宝 <input name="regAlipay" /><br />
电话 <input name="regTelnumber" /><br />
<% if(Session["recommend"] != null) { %>推荐人 <%: Session["recommend"] %><br /><% } %>
<button>注册</button>
</form>
</body>
</html>
