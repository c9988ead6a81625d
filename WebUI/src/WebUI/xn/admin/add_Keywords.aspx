<%@ Page Language="C#" AutoEventWireup="true" Inherits="WebUI.xn.admin.add_Keywords" %>
<!DOCTYPE html>
<html>
<head><title>添加关键字</title></head>
<body>
<form id="form1" runat="server">
<p>从标题中找出网站关键字，填入没有关键字的文章。</p>
<p><asp:CheckBox ID="CheckBox1" runat="server" Text="所有文章（已有关键字的也重填）" /></p>
<p><asp:Button ID="but_Begin" runat="server" Text="开始" OnClick="but_Begin_Click" /></p>
<p><asp:Label ID="lab_Count" runat="server" /></p>
</form>
</body>
</html>
