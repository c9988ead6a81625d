<%@ Page Language="C#" AutoEventWireup="true" Inherits="WebUI.install.setup2" %>
<!DOCTYPE html>
<html>
<head><title>安装 - 第二步：数据库</title></head>
<body>
<form id="form1" runat="server">
<p>数据库服务器：<asp:TextBox ID="txt_DbServer" runat="server" /></p>
<p>数据库名：<asp:TextBox ID="txt_DbName" runat="server" /></p>
<p>用户名：<asp:TextBox ID="txt_DbUser" runat="server" /></p>
<p>密码：<asp:TextBox ID="txt_DbKey" runat="server" TextMode="Password" /></p>
<p><asp:Button ID="but_Previous" runat="server" Text="上一步" OnClick="but_Previous_Click" /> <asp:Button ID="but_Next" runat="server" Text="下一步" OnClick="but_Next_Click" /></p>
</form>
</body>
</html>
