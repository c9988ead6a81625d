<%@ Page Language="C#" AutoEventWireup="true" Inherits="WebUI.xn.admin.del_Picutre_NoPic" %>
<!DOCTYPE html>
<html>
<head><title>清理图片</title></head>
<body>
<form id="form1" runat="server">
<p>选择栏目：<br /><asp:ListBox ID="lb_SortID" runat="server" SelectionMode="Multiple" Rows="10" /></p>
<p><asp:CheckBox ID="chk_WithSon" runat="server" Text="包括下级栏目" /></p>
<p>坏图大小（字节）：<asp:TextBox ID="txt_DelBadSize" runat="server" Text="0" /></p>
<p>删除所选栏目中没有图片或没有一张好图的文章；其余文章的图片去掉坏图和远程图片。</p>
<p><asp:Button ID="but_Begin" runat="server" Text="开始" OnClick="but_Begin_Click" /></p>
<p><asp:Label ID="lab_OK" runat="server" /></p>
</form>
</body>
</html>
