<%@ Page Language="C#" AutoEventWireup="true" Inherits="WebUI.xn.admin.del_NoPicurl" %>
<!DOCTYPE html>
<html>
<head><title>图片标记</title></head>
<body>
<form id="form1" runat="server">
<p>没有标题图（PicUrl为空）的文章取消图片新闻标记（ImgNews=0）。</p>
<p><asp:Button ID="but_Begin" runat="server" Text="开始" OnClick="but_Begin_Click" /></p>
<p><asp:Label ID="lab_Count" runat="server" /></p>
</form>
</body>
</html>
