<%@ Page Language="C#" AutoEventWireup="true" ValidateRequest="false" Inherits="WebUI.xn.collect.collect_edit" %>
<!DOCTYPE html>
<html>
<head><title>采集项目</title></head>
<body>
<form id="form1" runat="server">
<asp:Panel ID="Panel_Basic" runat="server">
<h2>第一步：基本设置</h2>
<p>项目名称：<asp:TextBox ID="txt_ItemName" runat="server" /></p>
<p>所属栏目：<asp:DropDownList ID="ddl_SortID" runat="server" /></p>
<p>编码：<asp:RadioButton ID="Radio_gb2312" runat="server" GroupName="Charset" Text="gb2312" />
<asp:RadioButton ID="Radio_utf8" runat="server" GroupName="Charset" Text="utf-8" />
<asp:RadioButton ID="Radio_big5" runat="server" GroupName="Charset" Text="big5" /></p>
<p>列表页URL：<asp:TextBox ID="txt_ListUrl" runat="server" /></p>
<p>列表分页：<asp:RadioButton ID="Radio_NoPaing" runat="server" GroupName="ListPaing" Text="不分页" AutoPostBack="true" OnCheckedChanged="Radio_NoPaing_CheckedChanged" />
<asp:RadioButton ID="Radio_Paing" runat="server" GroupName="ListPaing" Text="批量分页" AutoPostBack="true" OnCheckedChanged="Radio_NoPaing_CheckedChanged" /></p>
<asp:Panel ID="Panel_Paing" runat="server">
<p>列表分页URL（含{$ID}）：<asp:TextBox ID="txt_ListPaingUrl" runat="server" /></p>
<p>ID范围：<asp:TextBox ID="txt_ListPaingIDLeft" runat="server" /> 到 <asp:TextBox ID="txt_ListPaingIDRight" runat="server" /></p>
</asp:Panel>
<p><asp:Button ID="but_Cancel" runat="server" Text="取消" OnClick="but_Cancel_Click" />
<asp:Button ID="but_SaveBasic" runat="server" Text="保存" OnClick="but_SaveBasic_Click" />
<asp:Button ID="but_NextList" runat="server" Text="下一步" OnClick="but_NextList_Click" /></p>
</asp:Panel>

<asp:Panel ID="Panel_List" runat="server" Visible="false">
<h2>第二步：列表设置</h2>
<p>列表开始代码：<asp:TextBox ID="txt_ListLeft" runat="server" TextMode="MultiLine" /></p>
<p>列表结束代码：<asp:TextBox ID="txt_ListRight" runat="server" TextMode="MultiLine" /></p>
<p>目标链接开始代码：<asp:TextBox ID="txt_PageUrlLeft" runat="server" TextMode="MultiLine" /></p>
<p>目标链接结束代码：<asp:TextBox ID="txt_PageUrlRight" runat="server" TextMode="MultiLine" /></p>
<p><asp:Button ID="but_LastBasic" runat="server" Text="上一步" OnClick="but_LastBasic_Click" />
<asp:Button ID="but_NextListTest" runat="server" Text="下一步" OnClick="but_NextListTest_Click" /></p>
</asp:Panel>

<asp:Panel ID="Panel_ListTest" runat="server" Visible="false">
<h2>第三步：列表测试</h2>
<p>列表页：<asp:Literal ID="Lit_ListUrl" runat="server" /></p>
<p><asp:ListBox ID="ListBox_AllPageUrl" runat="server" Rows="10" /></p>
<p><asp:Literal ID="Lit_PageUrlCount" runat="server" /></p>
<p><asp:Button ID="but_LastList" runat="server" Text="上一步" OnClick="but_LastList_Click" />
<asp:Button ID="but_NextArticle" runat="server" Text="下一步" OnClick="but_NextArticle_Click" /></p>
</asp:Panel>

<asp:Panel ID="Panel_Article" runat="server" Visible="false">
<h2>第四步：文章设置</h2>
<p>标题开始代码：<asp:TextBox ID="txt_TitleLeft" runat="server" TextMode="MultiLine" /> 结束代码：<asp:TextBox ID="txt_TitleRight" runat="server" TextMode="MultiLine" /></p>
<p>正文开始代码：<asp:TextBox ID="txt_ContentLeft" runat="server" TextMode="MultiLine" /> 结束代码：<asp:TextBox ID="txt_ContentRight" runat="server" TextMode="MultiLine" /></p>
<p>作者开始代码：<asp:TextBox ID="txt_AuthorLeft" runat="server" TextMode="MultiLine" /> 结束代码：<asp:TextBox ID="txt_AuthorRight" runat="server" TextMode="MultiLine" /></p>
<p>来源开始代码：<asp:TextBox ID="txt_SourceLeft" runat="server" TextMode="MultiLine" /> 结束代码：<asp:TextBox ID="txt_SourceRight" runat="server" TextMode="MultiLine" /></p>
<p>发表时间开始代码：<asp:TextBox ID="txt_AddTimeLeft" runat="server" TextMode="MultiLine" /> 结束代码：<asp:TextBox ID="txt_AddTimeRight" runat="server" TextMode="MultiLine" /></p>
<p>内容分页：<asp:RadioButton ID="Radio_NoPagePaing" runat="server" GroupName="PagePaing" Text="不分页" AutoPostBack="true" OnCheckedChanged="Radio_PagePaing_CheckedChanged" />
<asp:RadioButton ID="Radio_PagePaing" runat="server" GroupName="PagePaing" Text="分页" AutoPostBack="true" OnCheckedChanged="Radio_PagePaing_CheckedChanged" /></p>
<asp:Panel ID="Panel_PagePaing" runat="server">
<p>内容分页开始代码：<asp:TextBox ID="txt_PagePaingLeft" runat="server" TextMode="MultiLine" /> 结束代码：<asp:TextBox ID="txt_PagePaingRight" runat="server" TextMode="MultiLine" /></p>
<p>分页链接开始代码：<asp:TextBox ID="txt_PagePaingUrlLeft" runat="server" TextMode="MultiLine" /> 结束代码：<asp:TextBox ID="txt_PagePaingUrlRight" runat="server" TextMode="MultiLine" /></p>
</asp:Panel>
<p><asp:Button ID="but_LastListTest" runat="server" Text="上一步" OnClick="but_LastListTest_Click" />
<asp:Button ID="but_NextArticleTest" runat="server" Text="下一步" OnClick="but_NextArticleTest_Click" /></p>
</asp:Panel>

<asp:Panel ID="Panel_ArticleTest" runat="server" Visible="false">
<h2>第五步：文章测试</h2>
<p>内容页：<asp:Literal ID="Lit_PageUrl" runat="server" /></p>
<p>标题：<asp:TextBox ID="txt_Title" runat="server" /></p>
<p>正文：<asp:TextBox ID="txt_Content" runat="server" TextMode="MultiLine" /></p>
<p>作者：<asp:TextBox ID="txt_Author" runat="server" /></p>
<p>来源：<asp:TextBox ID="txt_Source" runat="server" /></p>
<p>发表时间：<asp:TextBox ID="txt_AddTime" runat="server" /></p>
<p><asp:Button ID="but_LastArticle" runat="server" Text="上一步" OnClick="but_LastArticle_Click" />
<asp:Button ID="but_NextFilter" runat="server" Text="下一步" OnClick="but_NextFilter_Click" /></p>
</asp:Panel>

<asp:Panel ID="Panel_Filter" runat="server" Visible="false">
<h2>第六步：内容过滤</h2>
<p>过滤A开始代码：<asp:TextBox ID="txt_FilterALeft" runat="server" TextMode="MultiLine" /> 结束代码：<asp:TextBox ID="txt_FilterARight" runat="server" TextMode="MultiLine" /></p>
<p>过滤B开始代码：<asp:TextBox ID="txt_FilterBLeft" runat="server" TextMode="MultiLine" /> 结束代码：<asp:TextBox ID="txt_FilterBRight" runat="server" TextMode="MultiLine" /></p>
<p>过滤C开始代码：<asp:TextBox ID="txt_FilterCLeft" runat="server" TextMode="MultiLine" /> 结束代码：<asp:TextBox ID="txt_FilterCRight" runat="server" TextMode="MultiLine" /></p>
<p><asp:Button ID="but_LastArticleTest" runat="server" Text="上一步" OnClick="but_LastArticleTest_Click" />
<asp:Button ID="but_NextContentGL" runat="server" Text="下一步" OnClick="but_NextContentGL_Click" /></p>
</asp:Panel>

<asp:Panel ID="Panel_ContentGL" runat="server" Visible="false">
<h2>第七步：过滤测试</h2>
<p>内容页：<asp:Literal ID="Lit_PageUrlGL" runat="server" /></p>
<p><asp:TextBox ID="txt_ContentGL" runat="server" TextMode="MultiLine" /></p>
<p><asp:Button ID="but_LastFilter" runat="server" Text="上一步" OnClick="but_LastFilter_Click" />
<asp:Button ID="but_NextGLHTML" runat="server" Text="下一步" OnClick="but_NextGLHTML_Click" /></p>
</asp:Panel>

<asp:Panel ID="Panel_GLHTML" runat="server" Visible="false">
<h2>第八步：过滤标记与选项</h2>
<p>过滤：<asp:CheckBox ID="chk_Iframe" runat="server" Text="Iframe" />
<asp:CheckBox ID="chk_Object" runat="server" Text="Object" />
<asp:CheckBox ID="chk_Applet" runat="server" Text="Applet" />
<asp:CheckBox ID="chk_Script" runat="server" Text="Script" />
<asp:CheckBox ID="chk_Div" runat="server" Text="Div" />
<asp:CheckBox ID="chk_Style" runat="server" Text="Style" />
<asp:CheckBox ID="chk_Class" runat="server" Text="Class" />
<asp:CheckBox ID="chk_Span" runat="server" Text="Span" />
<asp:CheckBox ID="chk_Table" runat="server" Text="Table" />
<asp:CheckBox ID="chk_Tr" runat="server" Text="Tr" />
<asp:CheckBox ID="chk_Td" runat="server" Text="Td" />
<asp:CheckBox ID="chk_Img" runat="server" Text="Img" />
<asp:CheckBox ID="chk_Font" runat="server" Text="Font" />
<asp:CheckBox ID="chk_A" runat="server" Text="A" />
<asp:CheckBox ID="chk_Html" runat="server" Text="全部Html" /></p>
<p>选项：<asp:CheckBox ID="chk_SaveBeyond" runat="server" Text="图片本地化" />
<asp:CheckBox ID="chk_Watermark" runat="server" Text="水印" />
<asp:CheckBox ID="chk_Thumbnail" runat="server" Text="缩略图" /></p>
<p>顺序：<asp:RadioButton ID="Radio_Asc" runat="server" GroupName="Order" Text="正序" />
<asp:RadioButton ID="Radio_Desc" runat="server" GroupName="Order" Text="倒序" /></p>
<p><asp:CheckBox ID="chk_IsHaveSameTitle" runat="server" Text="允许重复标题" /></p>
<p><asp:Button ID="but_LastContentGL" runat="server" Text="上一步" OnClick="but_LastContentGL_Click" />
<asp:Button ID="but_NextGLHTMLTest" runat="server" Text="下一步" OnClick="but_NextGLHTMLTest_Click" /></p>
</asp:Panel>

<asp:Panel ID="Panel_GLHTMLTest" runat="server" Visible="false">
<h2>第九步：过滤标记测试</h2>
<p><asp:Literal ID="Lit_PageUrlGLHTML" runat="server" /></p>
<p><asp:TextBox ID="txt_ContentGLHTML" runat="server" TextMode="MultiLine" /></p>
<p><asp:Button ID="but_LastGLHTML" runat="server" Text="上一步" OnClick="but_LastGLHTML_Click" />
<asp:Button ID="but_OK" runat="server" Text="完成" OnClick="but_OK_Click" /></p>
</asp:Panel>
</form>
</body>
</html>
