<%@ Page Language="C#" AutoEventWireup="true" ValidateRequest="false" Inherits="WebUI.xn.article.article_edit" %>
<%@ Register TagPrefix="FCKeditorV2" Namespace="FredCK.FCKeditorV2" Assembly="WebUI" %>
<!DOCTYPE html>
<html>
<head runat="server"><title></title></head>
<body>
<form id="form1" runat="server">
<h1><asp:Label ID="lab_PageTitle" runat="server" /></h1>
<p>标题：<asp:TextBox ID="txt_Title" runat="server" /> 作者：<asp:TextBox ID="txt_Author" runat="server" /> <asp:CheckBox ID="chk_Hide" runat="server" Text="隐藏" /></p>
<p>栏目：<asp:DropDownList ID="ddl_SortID" runat="server" /> 文件路径：<asp:TextBox ID="txt_HtmlUrl" runat="server" /> <asp:CheckBox ID="chk_SortTop" runat="server" Text="栏目置顶" /></p>
<p>来源：<asp:TextBox ID="txt_Source" runat="server" /> 添加时间：<asp:TextBox ID="txt_AddTime" runat="server" /></p>
<p>缩略图：<asp:TextBox ID="txt_PicUrl" runat="server" /> <asp:FileUpload ID="ful_Pic" runat="server" /> <asp:Button ID="but_UpPic" runat="server" Text="上传图片" OnClick="but_UpPic_Click" />
 最大宽：<asp:TextBox ID="txt_PicMaxW" runat="server" Text="500" /> 最大高：<asp:TextBox ID="txt_PicMaxH" runat="server" Text="500" /></p>
<p>附件：<asp:FileUpload ID="ful_File" runat="server" /> <asp:Button ID="but_UpFile" runat="server" Text="上传附件" OnClick="but_UpFile_Click" /></p>
<p>关键字：<asp:TextBox ID="txt_Keywords" runat="server" /> <asp:CheckBox ID="chk_HaveWatermark" runat="server" Text="加水印" /> <asp:CheckBox ID="chk_HaveFormatImg" runat="server" Text="格式化图片" /></p>
<p>描述：</p>
<FCKeditorV2:FCKeditor ID="FCKeditor_Description" runat="server" />
<p>内容：</p>
<FCKeditorV2:FCKeditor ID="FCKeditor_Content" runat="server" />
<p>阅读模板：<asp:ListBox ID="lb_ReadTemplet" runat="server" SelectionMode="Single" /></p>
<p><asp:Button ID="but_Save" runat="server" OnClick="but_Save_Click" /></p>
</form>
</body>
</html>
