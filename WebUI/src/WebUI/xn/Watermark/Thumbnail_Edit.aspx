<%@ Page Language="C#" AutoEventWireup="true" Inherits="WebUI.xn.Watermark.Thumbnail_Edit" %>
<!DOCTYPE html>
<html>
<head><title>缩略图设置</title></head>
<body>
<form id="form1" runat="server">
<h1>缩略图设置</h1>
<p>最大宽度（10-300）：<asp:TextBox ID="txt_Width" runat="server" /></p>
<p>最大高度（10-300）：<asp:TextBox ID="txt_Height" runat="server" /></p>
<p>生成方式：<asp:RadioButton ID="rad_Type0" runat="server" GroupName="Type" Text="拉伸到宽x高" />
 <asp:RadioButton ID="rad_Type1" runat="server" GroupName="Type" Text="定宽，高按比例" />
 <asp:RadioButton ID="rad_Type2" runat="server" GroupName="Type" Text="定高，宽按比例" />
 <asp:RadioButton ID="rad_Type3" runat="server" GroupName="Type" Text="居中裁切到宽x高" />
 <asp:RadioButton ID="rad_Type4" runat="server" GroupName="Type" Text="等比缩放到宽x高以内" /></p>
<p><asp:Button ID="but_Save" runat="server" Text="保存" OnClick="but_Save_Click" /></p>
</form>
</body>
</html>
