<%@ Page Language="C#" AutoEventWireup="true" Inherits="xn_sort_sort_unite" %>
<!DOCTYPE html>
<html>
<head runat="server"><title>栏目合并</title></head>
<body>
<form id="form1" runat="server">
<h1><asp:Label ID="lab_PageTitle" runat="server" Text="栏目合并" /></h1>
<p>A 栏目：<asp:DropDownList ID="ddl_SortIDA" runat="server" /> 的文章全部转移到 B 栏目：<asp:DropDownList ID="ddl_SortIDB" runat="server" /></p>
<p><asp:Button ID="but_QRHBOnly" runat="server" Text="丢掉保险" OnClick="but_QRHBOnly_Click" />
<asp:Button ID="but_UniteOnly" runat="server" Text="只转移文章" Enabled="false" OnClick="but_UniteOnly_Click" /></p>
<p><asp:Button ID="but_QRHBAndDelA" runat="server" Text="丢掉保险" OnClick="but_QRHBAndDelA_Click" />
<asp:Button ID="but_UniteAndDelA" runat="server" Text="转移文章并删除 A 栏目" Enabled="false" OnClick="but_UniteAndDelA_Click" /></p>
</form>
</body>
</html>
