<%@ Page Language="C#" AutoEventWireup="true" Inherits="xn_guestbook_admin" %>
<!DOCTYPE html>
<html>
<head><title>留言管理</title></head>
<body>
<form id="form1" runat="server">
<asp:Literal ID="lit_CommentList" runat="server" />
<p><asp:Literal ID="lit_Pagination" runat="server" /></p>
</form>
</body>
</html>
