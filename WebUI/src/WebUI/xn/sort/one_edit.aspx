<%@ Page Language="C#" AutoEventWireup="true" Inherits="one_edit" %>
<!DOCTYPE html>
<html>
<head runat="server"><title></title></head>
<body>
<form id="form1" runat="server">
<h1><asp:Label ID="lab_PageTitle" runat="server" /></h1>
<p><a href="one_list.aspx">独立页面管理</a></p>
<p><asp:Label ID="Label2" runat="server" Text="页面名称：" /><asp:TextBox ID="txt_Caption" runat="server" /> <asp:Label ID="Label11" runat="server" Text="*" /></p>
<p><asp:Label ID="Label7" runat="server" Text="标题：" /><asp:TextBox ID="txt_Title" runat="server" /></p>
<p><asp:Label ID="Label5" runat="server" Text="文件路径：" /><asp:TextBox ID="txt_HtmlUrl" runat="server" /> <asp:Label ID="Label9" runat="server" Text="如 ~/beyond/chaoyue.html" /></p>
<p><asp:Label ID="Label1" runat="server" Text="关键词：" /><asp:TextBox ID="txt_Keywords" runat="server" /></p>
<p><asp:Label ID="Label10" runat="server" Text="描述：" /><asp:TextBox ID="txt_Description" runat="server" TextMode="MultiLine" /></p>
<p><asp:Label ID="Label12" runat="server" Text="模板：" /><asp:ListBox ID="lb_OneTemplet" runat="server" /> <asp:Label ID="Label8" runat="server" Text="one*.html" /></p>
<p><asp:Button ID="but_Save" runat="server" OnClick="but_Save_Click" /></p>
</form>
</body>
</html>
