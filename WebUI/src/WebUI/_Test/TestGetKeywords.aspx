<%@ Page Language="C#" AutoEventWireup="true" Inherits="WebUI._Test._TestGetKeywords" %>
<!DOCTYPE html>
<html>
<head><title>关键词</title></head>
<body>
<form id="form1" runat="server">
<p><asp:TextBox ID="TextBox1" runat="server" TextMode="MultiLine" Rows="6" Columns="60" /></p>
<p><asp:Button ID="Button1" runat="server" Text="取关键词" OnClick="Button1_Click" /></p>
<p><asp:TextBox ID="TextBox2" runat="server" Columns="60" /></p>
</form>
</body>
</html>
