<%@ Page Language="C#" AutoEventWireup="true" Inherits="WebUI.xn.collect.collect_list" %>
<!DOCTYPE html>
<html>
<head><title>采集项目</title>
<script type="text/javascript">
function del() {
    var ids = [], c = document.getElementsByName("chk_ID");
    for (var i = 0; i < c.length; i++) { if (c[i].checked) { ids.push(c[i].value); } }
    window.event.preventDefault();
    if (ids.length > 0 && window.confirm("你确定要删除选中的采集项目么？")) {
        window.location.href = document.getElementById("txt_ThisUrl").value + "&ItemID=" + ids.join(",");
    }
}
</script>
</head>
<body>
<form id="form1" runat="server">
<h1><asp:Label ID="lab_PageTitle" runat="server" Text="采集项目" /></h1>
<table>
<tr><th>选择</th><th>ID</th><th>项目名称</th><th>操作</th><th>所属栏目</th><th>IsOK</th><th>修改时间</th></tr>
<asp:Literal ID="Lit_ItemList" runat="server" />
</table>
<asp:TextBox ID="txt_ThisUrl" runat="server" style="display:none" />
<asp:Button ID="but_DEL" runat="server" Text="删除选中" />
</form>
</body>
</html>
