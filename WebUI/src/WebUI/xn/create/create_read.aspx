<%@ Page Language="C#" AutoEventWireup="true" Inherits="WebUI.xn.create.create_read" %>
<!DOCTYPE html>
<html>
<head><meta http-equiv="Content-Type" content="text/html; charset=utf-8" /><title>生成文章</title></head>
<body>
<form id="form1" runat="server">
<h3><asp:Label ID="lab_PageTitle" runat="server" Text="生成文章" /></h3>
<p><asp:Label ID="Label4" runat="server" Text="栏目：" /><asp:DropDownList ID="ddl_SortID" runat="server" /></p>
<p>每批 <input id="OneCount" value="20" size="4" /> 篇，排序字段 <input id="OrderBy" value="ID" size="10" />
<select id="IsOrderASC"><option value="1">升序</option><option value="0">降序</option></select></p>
<p><input type="button" value="生成所选栏目" onclick="Begin(document.getElementById('ddl_SortID').value)" />
<input type="button" value="生成全部栏目" onclick="Begin(0)" /></p>
<div id="JinDu"></div>
</form>
<script type="text/javascript">
// Asks readdo.aspx for one batch after another; it answers "CreateCount,NowPage,OneCount,MaxPage".
var SortID, OneCount, OrderBy, IsOrderASC;
function Begin(id) {
    SortID = id;
    OneCount = document.getElementById('OneCount').value;
    OrderBy = document.getElementById('OrderBy').value;
    IsOrderASC = document.getElementById('IsOrderASC').value;
    document.getElementById('JinDu').innerHTML = '';
    Batch(0, 1);
}
function Batch(CreateCount, NowPage) {
    var x = new XMLHttpRequest();
    x.open('GET', 'readdo.aspx?SortID=' + SortID + '&CreateCount=' + CreateCount + '&NowPage=' + NowPage +
        '&OneCount=' + encodeURIComponent(OneCount) + '&OrderBy=' + encodeURIComponent(OrderBy) +
        '&IsOrderASC=' + IsOrderASC + '&r=' + Math.random(), true);
    x.onreadystatechange = function () {
        if (x.readyState != 4) return;
        var jd = document.getElementById('JinDu');
        var a = x.responseText.split(',');
        if (x.status != 200 || a.length != 4) { jd.innerHTML += '出错：' + x.status + '<br />'; return; }
        var n = parseInt(a[1], 10), one = parseInt(a[2], 10), max = parseInt(a[3], 10);
        jd.innerHTML += '第 ' + n + ' / ' + max + ' 批完成（每批 ' + one + ' 篇）<br />';
        if (n < max) Batch(parseInt(a[0], 10) + one, n + 1);
        else jd.innerHTML += '<strong>全部生成完毕</strong>';
    };
    x.send(null);
}
</script>
</body>
</html>
