<%@ Page Language="C#" AutoEventWireup="true" Inherits="WebUI.install.setup1" %>
<!DOCTYPE html>
<html>
<head><title>安装 - 第一步：许可协议</title></head>
<body>
<form id="form1" runat="server">
<h1>安装 XN CMS</h1>
<p><asp:TextBox ID="txt_NR" runat="server" TextMode="MultiLine" ReadOnly="true" Rows="8" Columns="70" Text="许可协议：本软件按现状提供，不附带任何明示或暗示的担保。因使用本软件造成的任何损失，作者不承担责任。安装和使用本软件即表示您同意本协议。" /></p>
<p><asp:CheckBox ID="chk_OK" runat="server" Text="我同意以上协议" AutoPostBack="true" OnCheckedChanged="chk_OK_CheckedChanged" /></p>
<p><asp:Button ID="but_Next" runat="server" Text="下一步" Enabled="false" OnClick="but_Next_Click" /></p>
</form>
</body>
</html>
