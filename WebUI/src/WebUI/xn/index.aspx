<%@ Page Language="C#" AutoEventWireup="true" Inherits="WebUI.xn.index" %>
<!DOCTYPE html>
<html>
<head runat="server"><title></title></head>
<body>
<form id="form1" runat="server">
<ul>
<li><a href="user/user_list.aspx">用户管理</a></li>
<li><a href="sort/sort_list.aspx">栏目管理</a> | <a href="sort/one_list.aspx">单页管理</a> | <a href="sort/sort_unite.aspx">栏目合并</a></li>
<li><a href="article/article_edit.aspx">添加文章</a></li>
<li><a href="collect/collect_list.aspx">采集项目</a> | <a href="collect/collect_edit.aspx">添加采集</a> | <a href="collect/collect_readylist.aspx">开始采集</a></li>
<li><a href="create/article_index.aspx">生成首页</a> | <a href="create/create_read.aspx">生成文章</a> | <a href="create/create_one.aspx">生成单页</a> | <a href="create/create_hot.aspx">生成排行</a> | <a href="create/create_BeyondSortData.aspx">导出栏目</a></li>
<li><a href="comment_admin.aspx">评论管理</a> | <a href="guestbook_admin.aspx">留言管理</a></li>
<li><a href="admin/add_Keywords.aspx">关键字</a> | <a href="admin/del_NoPicurl.aspx">图片标记</a> | <a href="admin/del_Picutre_NoPic.aspx">清理图片</a> | <a href="admin/del_RepeatTitle.aspx">重复标题</a> | <a href="admin/update_PicUrl.aspx?id=100">更新缩略图</a></li>
<li><a href="Watermark/Watermark_Edit.aspx">水印设置</a> | <a href="Watermark/Thumbnail_Edit.aspx">缩略图设置</a></li>
<li><a href="LoginOut.aspx">退出</a></li>
</ul>
</form>
</body>
</html>
