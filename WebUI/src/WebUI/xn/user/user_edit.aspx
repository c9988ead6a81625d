<%@ Page Language="C#" AutoEventWireup="true" Inherits="WebUI.xn.user.user_edit" %>
<!DOCTYPE html>
<html>
<head runat="server"><title></title></head>
<body>
<form id="form1" runat="server">
<h1><asp:Label ID="lab_PageTitle" runat="server" /></h1>
<p><asp:Label ID="Label2" runat="server" Text="用户名：" /><asp:TextBox ID="txt_UserName" runat="server" /></p>
<p><asp:Label ID="Label4" runat="server" Text="密　码：" /><asp:TextBox ID="txt_Password" runat="server" TextMode="Password" /> <asp:Label ID="lab_PasswordInfo" runat="server" /></p>
<p><asp:Label ID="Label5" runat="server" Text="重复密码：" /><asp:TextBox ID="txt_Password2" runat="server" TextMode="Password" /></p>
<p><asp:Label ID="Label1" runat="server" Text="权　限：" /></p>
<p>
<asp:CheckBox ID="chk_User_Add" runat="server" Text="添加用户" />
<asp:CheckBox ID="chk_User_Edit" runat="server" Text="修改用户" />
<asp:CheckBox ID="chk_User_Del" runat="server" Text="删除用户" />
<asp:CheckBox ID="chk_UserSelf_Edit" runat="server" Text="修改自己" />
<asp:CheckBox ID="chk_Sort_Add" runat="server" Text="添加栏目" />
<asp:CheckBox ID="chk_Sort_Edit" runat="server" Text="修改栏目" />
<asp:CheckBox ID="chk_Sort_Del" runat="server" Text="删除栏目" />
<asp:CheckBox ID="chk_Sort_Unite" runat="server" Text="合并栏目" />
<asp:CheckBox ID="chk_One_Admin" runat="server" Text="单页管理" />
<asp:CheckBox ID="chk_Article_Add" runat="server" Text="添加文章" />
<asp:CheckBox ID="chk_Article_Edit" runat="server" Text="修改文章" />
<asp:CheckBox ID="chk_Article_Del" runat="server" Text="删除文章" />
<asp:CheckBox ID="chk_ArticleSelf_Edit" runat="server" Text="修改自己的文章" />
<asp:CheckBox ID="chk_ArticleSelf_Del" runat="server" Text="删除自己的文章" />
<asp:CheckBox ID="chk_GuestBook_Admin" runat="server" Text="留言管理" />
<asp:CheckBox ID="chk_Comment_Admin" runat="server" Text="评论管理" />
<asp:CheckBox ID="chk_Link_Admin" runat="server" Text="链接管理" />
<asp:CheckBox ID="chk_Collect_Admin" runat="server" Text="采集管理" />
<asp:CheckBox ID="chk_Create_Admin" runat="server" Text="生成管理" />
<asp:CheckBox ID="chk_Watermark_Admin" runat="server" Text="水印管理" />
</p>
<p><asp:Button ID="but_Save" runat="server" OnClick="but_Save_Click" /></p>
</form>
</body>
</html>
