<%@ Page Language="C#" AutoEventWireup="true" Inherits="xn_sort_one_list" %>
<!DOCTYPE html>
<html>
<head runat="server"><title>独立页面管理</title></head>
<body>
<form id="form1" runat="server">
<h1><asp:Label ID="lab_PageTitle" runat="server" Text="独立页面管理" /></h1>
<p><a href="one_edit.aspx?edit=0">添加独立页面</a></p>
<table>
<tr><th>ID</th><th>名称</th><th>页面</th><th>模板</th><th>操作</th><th>更新时间</th></tr>
<asp:Literal ID="Lit_SortList" runat="server" />
</table>
</form>
</body>
</html>
