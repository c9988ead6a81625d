<%@ Page Language="C#" AutoEventWireup="true" Inherits="WebUI.xn.user.user_list" %>
<!DOCTYPE html>
<html>
<head><title>用户管理</title>
<script type="text/javascript">
function del() {
    var ids = [], boxes = document.getElementsByName("chk_ID");
    for (var i = 0; i < boxes.length; i++) if (boxes[i].checked) ids.push(boxes[i].value);
    if (ids.length > 0 && window.confirm("确定要删除选中的用户么？"))
        document.forms[0].action = document.getElementById("txt_ThisUrl").value + "&DelUserIDS=" + ids.join(",");
}
</script>
</head>
<body>
<form id="form1" runat="server">
<h1><asp:Label ID="lab_PageTitle" runat="server" Text="用户管理" /></h1>
<p>用户名：<asp:TextBox ID="txt_UserName" runat="server" /> <asp:Button ID="but_Find" runat="server" Text="查找" OnClick="but_Find_Click" /> <asp:Button ID="but_AddUser" runat="server" Text="添加用户" OnClick="but_AddUser_Click" /></p>
<table>
<tr><th>选择</th><th>ID</th><th>用户名</th><th>操作</th><th>最后登陆时间</th><th>最后登陆IP</th><th>登陆次数</th><th>添加时间</th></tr>
<asp:Literal ID="lit_UserList" runat="server" />
</table>
<asp:TextBox ID="txt_ThisUrl" runat="server" style="display:none" />
<p><asp:Button ID="but_DEL" runat="server" Text="删除选中用户" /></p>
</form>
</body>
</html>
