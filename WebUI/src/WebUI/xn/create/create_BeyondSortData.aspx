<%@ Page Language="C#" AutoEventWireup="true" Inherits="WebUI.xn.create.create_BeyondSortData" %>
<!DOCTYPE html>
<html>
<head><meta http-equiv="Content-Type" content="text/html; charset=utf-8" /><title>导出栏目数据</title></head>
<body>
<form id="form1" runat="server">
<h3><asp:Label ID="lab_PageTitle" runat="server" Text="导出栏目数据" /></h3>
<p><asp:Button ID="but_Begin" runat="server" Text="开始生成" OnClick="but_Begin_Click" /></p>
<p><asp:Literal ID="JinDu" runat="server" /></p>
</form>
</body>
</html>
