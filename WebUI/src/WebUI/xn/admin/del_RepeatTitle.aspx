<%@ Page Language="C#" AutoEventWireup="true" Inherits="WebUI.xn.admin.del_RepeatTitle" %>
<!DOCTYPE html>
<html>
<head><title>重复标题</title></head>
<body>
<form id="form1" runat="server">
<p>删除同一栏目中标题重复的文章，保留最后一篇（<a href="del_RepeatTitle.aspx?s=1">不分栏目</a>）。</p>
<p><asp:Button ID="but_Begin" runat="server" Text="开始" OnClick="but_Begin_Click" /></p>
<p><asp:Label ID="lab_Count" runat="server" /></p>
</form>
</body>
</html>
