<%@ Page Language="C#" AutoEventWireup="true" Inherits="WebUI.xn.comm_info" %>
<!DOCTYPE html>
<html>
<head runat="server"><title></title></head>
<body>
<form id="form1" runat="server">
<h1><asp:Label ID="lab_PageTitle" runat="server" /></h1>
<asp:Literal ID="lit_ShuoMing" runat="server" />
</form>
</body>
</html>
