<%@ Page Language="C#" AutoEventWireup="true" Inherits="sort_edit" %>
<!DOCTYPE html>
<html>
<head runat="server"><title></title></head>
<body>
<form id="form1" runat="server">
<h1><asp:Label ID="lab_PageTitle" runat="server" /></h1>
<p><asp:Literal ID="lit_Navigation" runat="server" /></p>
<p><asp:Label ID="Label2" runat="server" Text="栏目名称：" /><asp:TextBox ID="txt_Caption" runat="server" /> <asp:Label ID="Label11" runat="server" Text="*" /></p>
<p><asp:Label ID="Label4" runat="server" Text="父栏目：" /><asp:DropDownList ID="ddl_ParentID" runat="server" /></p>
<p><asp:Label ID="Label7" runat="server" Text="标题：" /><asp:TextBox ID="txt_Title" runat="server" /></p>
<p><asp:Label ID="Label5" runat="server" Text="文件夹：" /><asp:TextBox ID="txt_Folder" runat="server" /> <asp:Label ID="Label9" runat="server" Text="如 ~/news，空则取栏目名称的拼音首字母" /></p>
<p><asp:Label ID="Label1" runat="server" Text="关键词：" /><asp:TextBox ID="txt_Keywords" runat="server" /></p>
<p><asp:Label ID="Label10" runat="server" Text="描述：" /><asp:TextBox ID="txt_Description" runat="server" TextMode="MultiLine" /></p>
<p><asp:Label ID="Label12" runat="server" Text="栏目模板：" /><asp:ListBox ID="lb_SortTemplet" runat="server" /></p>
<p><asp:Label ID="Label8" runat="server" Text="内容页模板：" /><asp:ListBox ID="lb_ReadTemplet" runat="server" /></p>
<p><asp:Label ID="Label3" runat="server" Text="排序：" /><asp:TextBox ID="txt_Pew" runat="server" /> <asp:Label ID="Label6" runat="server" Text="数字" /></p>
<p><asp:Button ID="but_Save" runat="server" OnClick="but_Save_Click" /></p>
</form>
</body>
</html>
