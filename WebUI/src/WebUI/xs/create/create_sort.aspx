<%@ Page Language="C#" AutoEventWireup="true" Inherits="WebUI.xs.create.create_sort" %>
<!DOCTYPE html>
<html>
<head><title>生成小说栏目页</title></head>
<body>
<form id="form1" runat="server">
<h1><asp:Label ID="lab_PageTitle" runat="server" Text="生成小说栏目页" /></h1>
<p><asp:ListBox ID="lb_SortID" runat="server" SelectionMode="Multiple" Rows="10" /></p>
<p><asp:Button ID="but_Begin" runat="server" Text="开始生成" OnClick="but_Begin_Click" /> <asp:Label ID="lab_OK" runat="server" /></p>
</form>
</body>
</html>
