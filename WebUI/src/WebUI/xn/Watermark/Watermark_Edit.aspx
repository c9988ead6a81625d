<%@ Page Language="C#" AutoEventWireup="true" Inherits="xn_Watermark_Watermark_Edit" %>
<!DOCTYPE html>
<html>
<head><title>水印设置</title></head>
<body>
<form id="form1" runat="server">
<h1>水印设置</h1>
<p>水印图片：<asp:Literal ID="lit_Img" runat="server" /></p>
<p>上传水印图片（gif）：<asp:FileUpload ID="ful_Pic" runat="server" /> <asp:Button ID="but_UpPic" runat="server" Text="上传" OnClick="but_UpPic_Click" /></p>
<p>水印位置（1-9）：<asp:TextBox ID="txt_wz" runat="server" /></p>
<p>水印透明度（1-10）：<asp:TextBox ID="txt_tmd" runat="server" /></p>
<p>水印文字：<asp:TextBox ID="txt_SYWZ" runat="server" /></p>
<p>水印文字字体大小（6-50）：<asp:TextBox ID="txt_WZDX" runat="server" /></p>
<p>水印类型：<asp:RadioButton ID="rad_Type0" runat="server" GroupName="Type" Text="不加水印" /> <asp:RadioButton ID="rad_Type1" runat="server" GroupName="Type" Text="图片水印" /> <asp:RadioButton ID="rad_Type2" runat="server" GroupName="Type" Text="文字水印" /></p>
<p><asp:Button ID="but_Save" runat="server" Text="保存" OnClick="but_Save_Click" /></p>
</form>
</body>
</html>
