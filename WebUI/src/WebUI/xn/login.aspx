<%@ Page Language="C#" AutoEventWireup="true" Inherits="WebUI.xn.Login" %>
<!DOCTYPE html>
<html>
<head runat="server"><title></title></head>
<body>
<form id="form1" runat="server">
<p>用户名：<asp:TextBox ID="txt_UserName" runat="server" /></p>
<p>密　码：<asp:TextBox ID="txt_Password" runat="server" TextMode="Password" /></p>
<p>验证码：<asp:TextBox ID="txt_CheckCode" runat="server" /> <img src="CheckCode.aspx" alt="验证码" onclick="this.src='CheckCode.aspx?'+Math.random()" /></p>
<p><asp:Button ID="ibut_Login" runat="server" Text="登陆" OnClick="ibut_Login_Click" /></p>
</form>
</body>
</html>
