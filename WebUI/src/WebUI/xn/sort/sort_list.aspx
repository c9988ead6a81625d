<%@ Page Language="C#" AutoEventWireup="true" Inherits="xn_sort_list" %>
<!DOCTYPE html>
<html>
<head runat="server"><title>栏目管理</title></head>
<body>
<form id="form1" runat="server">
<h1><asp:Label ID="lab_PageTitle" runat="server" /></h1>
<p><asp:Literal ID="lit_Navigation" runat="server" /></p>
<table>
<tr><th>ID</th><th>栏目名称</th><th>文件夹</th><th>操作</th><th>更新时间</th></tr>
<asp:Literal ID="Lit_SortList" runat="server" />
</table>
</form>
</body>
</html>
