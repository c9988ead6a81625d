<%@ Page Language="C#" AutoEventWireup="true" ValidateRequest="false" Inherits="xn_guestbook_hf" %>
<!DOCTYPE html>
<html>
<head><title>回复</title></head>
<body>
<form id="form1" runat="server">
<h1><asp:Label ID="lab_PageTitle" runat="server" /></h1>
<asp:Literal ID="lit_CommentList" runat="server" />
<p><asp:TextBox ID="txt_Content" runat="server" TextMode="MultiLine" Rows="6" Columns="60" /></p>
<p><asp:Button ID="but_Save" runat="server" Text="保存" OnClick="but_Save_Click" /></p>
</form>
</body>
</html>
