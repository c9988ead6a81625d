<%@ Page Language="C#" AutoEventWireup="true" Inherits="WebUI.xn.article.article_read" %>
<!DOCTYPE html>
<html>
<head runat="server"><title></title></head>
<body>
<h1><asp:Label ID="lab_PageTitle" runat="server" /></h1>
<p>栏目：<asp:Literal ID="lit_Sort" runat="server" /> 作者：<asp:Literal ID="lit_Author" runat="server" /> 来源：<asp:Literal ID="lit_Source" runat="server" /></p>
<p>缩略图：<asp:Literal ID="lit_PicUrl" runat="server" /></p>
<p>关键字：<asp:Literal ID="lit_Keywords" runat="server" /></p>
<p>描述：<asp:Literal ID="lit_Description" runat="server" /></p>
<p>添加时间：<asp:Literal ID="lit_AddTime" runat="server" /> 更新时间：<asp:Literal ID="lit_UpdateTime" runat="server" /> 采集来源：<asp:Literal ID="lit_CollectUrl" runat="server" /></p>
<div><asp:Literal ID="lit_Content" runat="server" /></div>
</body>
</html>
