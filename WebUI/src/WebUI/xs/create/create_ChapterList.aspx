<%@ Page Language="C#" AutoEventWireup="true" Inherits="WebUI.xs.create.create_ChapterList" %>
<!DOCTYPE html>
<html>
<head><title>生成小说章节目录页</title></head>
<body>
<form id="form1" runat="server">
<h1><asp:Label ID="lab_PageTitle" runat="server" Text="生成小说章节目录页" /></h1>
<p><asp:TextBox ID="txt_Min" runat="server" /> - <asp:TextBox ID="txt_Max" runat="server" /></p>
<p><asp:Button ID="but_Begin" runat="server" Text="开始生成" OnClick="but_Begin_Click" /> <asp:Label ID="lab_OK" runat="server" /></p>
</form>
</body>
</html>
