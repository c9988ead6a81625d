<%@ Page Language="C#" AutoEventWireup="true" ValidateRequest="false" Inherits="WebUI.xs._Test" %>
<!DOCTYPE html>
<html>
<head><title>登陆</title></head>
<body>
<form id="form1" runat="server">
<p><asp:Button ID="Button1" runat="server" Text="登陆" OnClick="Button1_Click" /></p>
<p><asp:TextBox ID="TextBox1" runat="server" TextMode="MultiLine" Rows="20" Columns="100" /></p>
</form>
</body>
</html>
