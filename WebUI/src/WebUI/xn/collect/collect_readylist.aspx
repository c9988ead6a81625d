<%@ Page Language="C#" AutoEventWireup="true" Inherits="WebUI.xn.collect.collect_readylist" %>
<!DOCTYPE html>
<html>
<head><title>开始采集</title></head>
<body>
<form id="form1" runat="server">
<h1><asp:Label ID="lab_PageTitle" runat="server" Text="开始采集" /></h1>
<table>
<tr><th>ID</th><th>项目名称</th><th>操作</th><th>所属栏目</th><th>修改时间</th></tr>
<asp:Literal ID="Lit_ItemList" runat="server" />
</table>
</form>
</body>
</html>
