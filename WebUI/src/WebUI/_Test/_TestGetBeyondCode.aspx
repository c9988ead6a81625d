<%@ Page Language="C#" AutoEventWireup="true" Inherits="WebUI._Test._TestGetBeyondCode" %>
<!DOCTYPE html>
<html>
<head><title>远程文件</title></head>
<body>
<form id="form1" runat="server">
<p><asp:TextBox ID="TextBox1" runat="server" /> <asp:Button ID="Button1" runat="server" Text="下载10次" OnClick="Button1_Click" /></p>
<p><asp:TextBox ID="TextBox2" runat="server" /> <asp:Button ID="Button2" runat="server" Text="空循环" OnClick="Button2_Click" /></p>
<p><asp:Button ID="Button3" runat="server" Text="取页面和图片" OnClick="Button3_Click" /></p>
</form>
</body>
</html>
