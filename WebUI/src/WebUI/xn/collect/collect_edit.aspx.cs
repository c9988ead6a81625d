/*
 * Runs a multi-step wizard that edits one collect item, a set of start/end marker pairs used to
 * cut list links, article fields and paginated content out of remote pages. Each step is a Panel,
 * and the buttons switch which Panel is visible. Page_Load rebuilds CjItem from the query-string
 * ID on every request but loads its stored values and fills the controls only on the first
 * request. Every navigation handler first calls GetForm to copy the controls into CjItem and then
 * SaveCollectItem, so each step is stored before the view changes. The test steps fetch pages
 * through Remote.GetHtmlCode and write their results into controls that later steps read: the list
 * box feeds the article test, txt_Content feeds the filter test, and txt_ContentGL feeds the
 * tag-removal test.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using CMS.Business.xn.collect;
using rallarix.fun;
using CMS.Business.comm;
using CMS.Config;
using System.Data.SqlClient;

namespace WebUI.xn.collect
{
    public partial class collect_edit : System.Web.UI.Page
    {
        /// <summary>
        /// Rebuilt on every request from ItemID. On postbacks its fields come only from GetForm,
        /// not from the store.
        /// </summary>
        private CollectItem CjItem;
        /// <summary>
        /// Shared between Page_Load and IsSonSort. Each use opens, closes and disposes its own
        /// instance, so no connection outlives a method.
        /// </summary>
        private SqlConnection conn;
        /// <summary>
        /// Holds the integer string from the query string, or "0" when the value is missing or not
        /// an integer; "0" marks an item that has not been saved yet.
        /// </summary>
        private string ItemID;
        /// <summary>
        /// Message buffer for the alerts. IsSonSort only sets it on failure, and TestBasic shows it
        /// afterwards, so the two must run in that order.
        /// </summary>
        private string info_Content;

        protected void Page_Load(object sender, EventArgs e)
        {
            // Must run before CollectItem is built, because the constructor takes ItemID.
            GetID();
            CjItem = new CollectItem(ItemID);
            // On postbacks the controls keep their posted and view-state values, so reloading the
            // item here would overwrite what the user typed.
            if (!Page.IsPostBack)
            {
                // Loads the stored values only on the first request; later requests rely on
                // GetForm to repopulate CjItem.
                CjItem.GetCollectItem();

                txt_ItemName.Text = CjItem.ItemName;
                // A connection is opened only to fill the category dropdown and preselect the
                // item's SortID; it is closed right after.
                conn = new SqlConnection(DB.ConnectionString);
                conn.Open();
                SortSet.SetSortSelect(ref ddl_SortID, CjItem.SortID, ref conn);
                conn.Close();
                conn.Dispose();

                // Runs after the dropdown is filled, since SetForm itself does not touch
                // ddl_SortID.
                SetForm();
            }
        }
        /// <summary>
        /// Writes without indentation: Mono puts the indentation between a multi-line box's opening
        /// tag and its text, and the browser would post it back as part of every marker.
        /// </summary>
        protected override HtmlTextWriter CreateHtmlTextWriter(System.IO.TextWriter tw)
        {
            return new HtmlTextWriter(tw, "");
        }
        /// <summary>
        /// Normalises ItemID in place. For example, "?ItemID=abc" or no parameter gives "0". The
        /// returned value is constant and callers ignore it.
        /// </summary>
        private int GetID()
        {
            ItemID = Request.QueryString["ItemID"];
            if (!TextSet.IsInteger(ItemID))
            {
                ItemID = "0";
            }
            return 0;
        }
        /// <summary>
        /// Inverse of GetForm: copies CjItem into the controls, using the same string codes for
        /// radios and checkboxes.
        /// </summary>
        private void SetForm()
        {
            // A new item cannot move on to the list step. Saving the basic step redirects with the
            // real ID, and this button then shows.
            if (ItemID == "0")
            {
                but_NextList.Visible = false;
            }
            else
            {
                but_NextList.Visible = true;
            }

            txt_ItemName.Text = CjItem.ItemName;

            // Compared case-insensitively. A charset other than the three listed leaves all three
            // radios at their markup defaults.
            switch (CjItem.Charset.ToLower())
            {
                case "gb2312":
                    Radio_gb2312.Checked = true;
                    break;
                case "utf-8":
                    Radio_utf8.Checked = true;
                    break;
                case "big5":
                    Radio_big5.Checked = true;
                    break;
            }

            txt_ListUrl.Text = CjItem.ListUrl;

            // "0" means the list has no pagination and "1" means paginated; the pagination panel
            // shows only for "1". Other values leave the controls as they are.
            switch (CjItem.ListPaingType)
            {
                case "0":
                    Radio_Paing.Checked = false;
                    Radio_NoPaing.Checked = true;
                    Panel_Paing.Visible = false;
                    break;
                case "1":
                    Radio_NoPaing.Checked = false;
                    Radio_Paing.Checked = true;
                    Panel_Paing.Visible = true;
                    break;
            }

            txt_ListPaingUrl.Text = CjItem.ListPaingUrl;
            txt_ListPaingIDLeft.Text = CjItem.ListPaingIDLeft;
            txt_ListPaingIDRight.Text = CjItem.ListPaingIDRight;

            //获取所有页面全部URL
            txt_ListLeft.Text = CjItem.ListLeft;
            txt_ListRight.Text = CjItem.ListRight;
            txt_PageUrlLeft.Text = CjItem.PageUrlLeft;
            txt_PageUrlRight.Text = CjItem.PageUrlRight;

            //获取文章
            txt_TitleLeft.Text = CjItem.TitleLeft;
            txt_TitleRight.Text = CjItem.TitleRight;
            txt_ContentLeft.Text = CjItem.ContentLeft;
            txt_ContentRight.Text = CjItem.ContentRight;
            txt_AuthorLeft.Text = CjItem.AuthorLeft;
            txt_AuthorRight.Text = CjItem.AuthorRight;
            txt_SourceLeft.Text = CjItem.SourceLeft;
            txt_SourceRight.Text = CjItem.SourceRight;
            txt_AddTimeLeft.Text = CjItem.AddTimeLeft;
            txt_AddTimeRight.Text = CjItem.AddTimeRight;
            switch (CjItem.PagePaingType)
            {
                case "0":
                    Radio_PagePaing.Checked = false;
                    Radio_NoPagePaing.Checked = true;
                    Panel_PagePaing.Visible = false;
                    break;
                case "1":
                    Radio_NoPagePaing.Checked = false;
                    Radio_PagePaing.Checked = true;
                    Panel_PagePaing.Visible = true;
                    break;
            }
            txt_PagePaingLeft.Text = CjItem.PagePaingLeft;
            txt_PagePaingRight.Text = CjItem.PagePaingRight;
            txt_PagePaingUrlLeft.Text = CjItem.PagePaingUrlLeft;
            txt_PagePaingUrlRight.Text = CjItem.PagePaingUrlRight;


            //GLHTML
            if (CjItem.IsHaveIframe == "0")
            {
                chk_Iframe.Checked = true;
            }
            else
            {
                chk_Iframe.Checked = false;
            }
            if (CjItem.IsHaveObject == "0")
            {
                chk_Object.Checked = true;
            }
            else
            {
                chk_Object.Checked = false;
            }
            if (CjItem.IsHaveScript == "0")
            {
                chk_Script.Checked = true;
            }
            else
            {
                chk_Script.Checked = false;
            }
            if (CjItem.IsHaveDiv == "0")
            {
                chk_Div.Checked = true;
            }
            else
            {
                chk_Div.Checked = false;
            }
            if (CjItem.IsHaveClass == "0")
            {
                chk_Class.Checked = true;
            }
            else
            {
                chk_Class.Checked = false;
            }
            if (CjItem.IsHaveStyle == "0")
            {
                chk_Style.Checked = true;
            }
            else
            {
                chk_Style.Checked = false;
            }
            if (CjItem.IsHaveSpan == "0")
            {
                chk_Span.Checked = true;
            }
            else
            {
                chk_Span.Checked = false;
            }
            if (CjItem.IsHaveSpan == "0")
            {
                chk_Span.Checked = true;
            }
            else
            {
                chk_Span.Checked = false;
            }
            if (CjItem.IsHaveImg == "0")
            {
                chk_Img.Checked = true;
            }
            else
            {
                chk_Img.Checked = false;
            }
            if (CjItem.IsHaveFont == "0")
            {
                chk_Font.Checked = true;
            }
            else
            {
                chk_Font.Checked = false;
            }
            if (CjItem.IsHaveA == "0")
            {
                chk_A.Checked = true;
            }
            else
            {
                chk_A.Checked = false;
            }
            if (CjItem.IsHaveTable == "0")
            {
                chk_Table.Checked = true;
            }
            else
            {
                chk_Table.Checked = false;
            }
            if (CjItem.IsHaveTr == "0")
            {
                chk_Tr.Checked = true;
            }
            else
            {
                chk_Tr.Checked = false;
            }
            if (CjItem.IsHaveTd == "0")
            {
                chk_Td.Checked = true;
            }
            else
            {
                chk_Td.Checked = false;
            }
            if (CjItem.IsHaveApplet == "0")
            {
                chk_Applet.Checked = true;
            }
            else
            {
                chk_Applet.Checked = false;
            }
            if (CjItem.IsHaveHtml == "0")
            {
                chk_Html.Checked = true;
            }
            else
            {
                chk_Html.Checked = false;
            }
            // These flags use the opposite polarity from the tag flags above: "1" means checked.
            if (CjItem.IsSaveBeyond == "0")
            {
                chk_SaveBeyond.Checked = false;
            }
            else
            {
                chk_SaveBeyond.Checked = true;
            }
            if (CjItem.IsThumbnail == "0")
            {
                chk_Thumbnail.Checked = false;
            }
            else
            {
                chk_Thumbnail.Checked = true;
            }
            if (CjItem.IsWatermark == "0")
            {
                chk_Watermark.Checked = false;
            }
            else
            {
                chk_Watermark.Checked = true;
            }
            // "0" selects ascending order; any other value selects descending.
            if (CjItem.IsDesc == "0")
            {
                Radio_Asc.Checked = true;
            }
            else
            {
                Radio_Desc.Checked = true;
            }
            if (CjItem.IsHaveSameTitle == "0")
            {
                chk_IsHaveSameTitle.Checked = false;
            }
            else
            {
                chk_IsHaveSameTitle.Checked = true;
            }

            //内容过滤替换代码
            txt_FilterALeft.Text = CjItem.FilterALeft;
            txt_FilterARight.Text = CjItem.FilterARight;
            txt_FilterBLeft.Text = CjItem.FilterBLeft;
            txt_FilterBRight.Text = CjItem.FilterBRight;
            txt_FilterCLeft.Text = CjItem.FilterCLeft;
            txt_FilterCRight.Text = CjItem.FilterCRight;
        }
        /// <summary>
        /// Copies every control back into CjItem without saving; callers follow it with
        /// SaveCollectItem. The return value is always 0.
        /// </summary>
        private int GetForm()
        {
            CjItem.ItemName = txt_ItemName.Text;
            CjItem.SortID = ddl_SortID.SelectedValue;

            // If no charset radio is checked, Charset keeps whatever value CjItem already holds.
            if (Radio_gb2312.Checked == true)
            {
                CjItem.Charset = "gb2312";
            }
            else if (Radio_utf8.Checked == true)
            {
                CjItem.Charset = "utf-8";
            }
            else if (Radio_big5.Checked == true)
            {
                CjItem.Charset = "big5";
            }

            CjItem.ListUrl = txt_ListUrl.Text;

            // Any state other than "no pagination" checked is stored as paginated ("1").
            if (Radio_NoPaing.Checked == true)
            {
                CjItem.ListPaingType = "0";
            }
            else
            {
                CjItem.ListPaingType = "1";
            }

            CjItem.ListPaingUrl = txt_ListPaingUrl.Text;
            CjItem.ListPaingIDLeft = txt_ListPaingIDLeft.Text;
            CjItem.ListPaingIDRight = txt_ListPaingIDRight.Text;

            //获取所有页面全部URL
            CjItem.ListLeft = txt_ListLeft.Text;
            CjItem.ListRight = txt_ListRight.Text;
            CjItem.PageUrlLeft = txt_PageUrlLeft.Text;
            CjItem.PageUrlRight = txt_PageUrlRight.Text;

            //获取文章
            CjItem.TitleLeft = txt_TitleLeft.Text;
            CjItem.TitleRight = txt_TitleRight.Text;
            CjItem.ContentLeft = txt_ContentLeft.Text;
            CjItem.ContentRight = txt_ContentRight.Text;
            CjItem.AuthorLeft = txt_AuthorLeft.Text;
            CjItem.AuthorRight = txt_AuthorRight.Text;
            CjItem.SourceLeft = txt_SourceLeft.Text;
            CjItem.SourceRight = txt_SourceRight.Text;
            CjItem.AddTimeLeft = txt_AddTimeLeft.Text;
            CjItem.AddTimeRight = txt_AddTimeRight.Text;

            // Unlike list pagination, this leaves PagePaingType unchanged when neither radio is
            // checked.
            if (Radio_NoPagePaing.Checked == true)
            {
                CjItem.PagePaingType = "0";
            }
            else if (Radio_PagePaing.Checked == true)
            {
                CjItem.PagePaingType = "1";
            }
            CjItem.PagePaingLeft = txt_PagePaingLeft.Text;
            CjItem.PagePaingRight = txt_PagePaingRight.Text;
            CjItem.PagePaingUrlLeft = txt_PagePaingUrlLeft.Text;
            CjItem.PagePaingUrlRight = txt_PagePaingUrlRight.Text;

            //GLHTML
            if (this.chk_Iframe.Checked == true)
            {
                CjItem.IsHaveIframe = "0";
            }
            else
            {
                CjItem.IsHaveIframe = "1";
            }
            if (this.chk_Object.Checked == true)
            {
                CjItem.IsHaveObject = "0";
            }
            else
            {
                CjItem.IsHaveObject = "1";
            }
            if (this.chk_Script.Checked == true)
            {
                CjItem.IsHaveScript = "0";
            }
            else
            {
                CjItem.IsHaveScript = "1";
            }
            if (this.chk_Div.Checked == true)
            {
                CjItem.IsHaveDiv = "0";
            }
            else
            {
                CjItem.IsHaveDiv = "1";
            }
            if (this.chk_Class.Checked == true)
            {
                CjItem.IsHaveClass = "0";
            }
            else
            {
                CjItem.IsHaveClass = "1";
            }
            if (this.chk_Style.Checked == true)
            {
                CjItem.IsHaveStyle = "0";
            }
            else
            {
                CjItem.IsHaveStyle = "1";
            }
            if (this.chk_Span.Checked == true)
            {
                CjItem.IsHaveSpan = "0";
            }
            else
            {
                CjItem.IsHaveSpan = "1";
            }
            if (this.chk_Span.Checked == true)
            {
                CjItem.IsHaveSpan = "0";
            }
            else
            {
                CjItem.IsHaveSpan = "1";
            }
            if (this.chk_Img.Checked == true)
            {
                CjItem.IsHaveImg = "0";
            }
            else
            {
                CjItem.IsHaveImg = "1";
            }
            if (this.chk_Font.Checked == true)
            {
                CjItem.IsHaveFont = "0";
            }
            else
            {
                CjItem.IsHaveFont = "1";
            }
            if (this.chk_A.Checked == true)
            {
                CjItem.IsHaveA = "0";
            }
            else
            {
                CjItem.IsHaveA = "1";
            }
            if (this.chk_Table.Checked == true)
            {
                CjItem.IsHaveTable = "0";
            }
            else
            {
                CjItem.IsHaveTable = "1";
            }
            if (this.chk_Tr.Checked == true)
            {
                CjItem.IsHaveTr = "0";
            }
            else
            {
                CjItem.IsHaveTr = "1";
            }
            if (this.chk_Td.Checked == true)
            {
                CjItem.IsHaveTd = "0";
            }
            else
            {
                CjItem.IsHaveTd = "1";
            }
            if (this.chk_Applet.Checked == true)
            {
                CjItem.IsHaveApplet = "0";
            }
            else
            {
                CjItem.IsHaveApplet = "1";
            }
            if (this.chk_Html.Checked == true)
            {
                CjItem.IsHaveHtml = "0";
            }
            else
            {
                CjItem.IsHaveHtml = "1";
            }
            // These options store "1" when checked, the reverse of the tag flags.
            if (chk_SaveBeyond.Checked == true)
            {
                CjItem.IsSaveBeyond = "1";
            }
            else
            {
                CjItem.IsSaveBeyond = "0";
            }
            if (chk_Thumbnail.Checked == true)
            {
                CjItem.IsThumbnail = "1";
            }
            else
            {
                CjItem.IsThumbnail = "0";
            }
            if (chk_Watermark.Checked == true)
            {
                CjItem.IsWatermark = "1";
            }
            else
            {
                CjItem.IsWatermark = "0";
            }
            if (Radio_Asc.Checked == true)
            {
                CjItem.IsDesc = "0";
            }
            else
            {
                CjItem.IsDesc = "1";
            }
            if (chk_IsHaveSameTitle.Checked == true)
            {
                CjItem.IsHaveSameTitle = "1";
            }
            else
            {
                CjItem.IsHaveSameTitle = "0";
            }

            //内容过滤替换代码
            CjItem.FilterALeft = txt_FilterALeft.Text;
            CjItem.FilterARight = txt_FilterARight.Text;
            CjItem.FilterBLeft = txt_FilterBLeft.Text;
            CjItem.FilterBRight = txt_FilterBRight.Text;
            CjItem.FilterCLeft = txt_FilterCLeft.Text;
            CjItem.FilterCRight = txt_FilterCRight.Text;
            return 0;
        }

        /// <summary>
        /// Shows the list-pagination fields only while the paginated option is chosen.
        /// </summary>
        protected void Radio_NoPaing_CheckedChanged(object sender, EventArgs e)
        {
            if (Radio_NoPaing.Checked == true)
            {
                Panel_Paing.Visible = false;
            }
            else
            {
                Panel_Paing.Visible = true;
            }
        }
        /// <summary>
        /// Saves before validating, so even invalid input is stored. A new item that passes
        /// validation is reloaded with its new id, which makes ItemID non-zero and shows the
        /// next-step button.
        /// </summary>
        protected void but_SaveBasic_Click(object sender, EventArgs e)
        {
            GetForm();
            CjItem.SaveCollectItem();
            if (TestBasic() == 0 && ItemID == "0")
            {
                // Builds the URL from the id the item holds after SaveCollectItem.
                Response.Redirect("collect_edit.aspx?ItemID=" + CjItem.id);
            }
        }
        /// <summary>
        /// Moves to the list step only when the basic settings pass TestBasic.
        /// </summary>
        protected void but_NextList_Click(object sender, EventArgs e)
        {
            GetForm();
            CjItem.SaveCollectItem();
            if (TestBasic() == 0)
            {
                Panel_Basic.Visible = false;
                Panel_List.Visible = true;
            }
        }

        /// <summary>
        /// Back buttons also save, so nothing typed on the current step is lost.
        /// </summary>
        protected void but_LastBasic_Click(object sender, EventArgs e)
        {
            GetForm();
            CjItem.SaveCollectItem();
            Panel_Basic.Visible = true;
            Panel_List.Visible = false;
        }

        /// <summary>
        /// The &amp;&amp; short-circuits, so the list page is fetched only after both list marker
        /// pairs pass TestList; the panel switches only if the fetch and cut succeed.
        /// </summary>
        protected void but_NextListTest_Click(object sender, EventArgs e)
        {
            GetForm();
            CjItem.SaveCollectItem();
            if (TestList() == 0 && GetAllUrlPageUrl() == 0)
            {
                Panel_ListTest.Visible = true;
                Panel_List.Visible = false;
            }
        }
        protected void but_LastList_Click(object sender, EventArgs e)
        {
            GetForm();
            CjItem.SaveCollectItem();
            Panel_List.Visible = true;
            Panel_ListTest.Visible = false;
        }

        /// <summary>
        /// Moves on without validation; the article markers are checked later by TestArticle.
        /// </summary>
        protected void but_NextArticle_Click(object sender, EventArgs e)
        {
            GetForm();
            CjItem.SaveCollectItem();
            Panel_Article.Visible = true;
            Panel_ListTest.Visible = false;
        }

        protected void but_LastListTest_Click(object sender, EventArgs e)
        {
            GetForm();
            CjItem.SaveCollectItem();
            Panel_ListTest.Visible = true;
            Panel_Article.Visible = false;
        }

        protected void Radio_PagePaing_CheckedChanged(object sender, EventArgs e)
        {
            if (Radio_NoPagePaing.Checked == true)
            {
                Panel_PagePaing.Visible = false;
            }
            else
            {
                Panel_PagePaing.Visible = true;
            }
        }

        /// <summary>
        /// Previews one article using the URL selected in ListBox_AllPageUrl. The list box was
        /// filled by GetAllUrlPageUrl in the list-test step and keeps its items through postbacks.
        /// </summary>
        protected void but_NextArticleTest_Click(object sender, EventArgs e)
        {
            GetForm();
            CjItem.SaveCollectItem();
            if (TestArticle() == 0)
            {
                // Fallback text shown when the list step produced no URLs; in that case nothing is
                // fetched.
                string PageUrl = "未能获取内容页URL";
                if (ListBox_AllPageUrl.Items.Count > 0)
                {
                    PageUrl = ListBox_AllPageUrl.SelectedValue;
                    // The return code is ignored. If the fetch fails, an alert is raised, but the
                    // panels still switch and the preview text boxes keep their old values.
                    GetArticle(PageUrl);
                    // The URL is encoded both as an attribute and as link text before it goes into
                    // the literal.
                    PageUrl = "<a href=\"" + HttpUtility.HtmlAttributeEncode(PageUrl) + "\"  target=\"_blank\">" + HttpUtility.HtmlEncode(PageUrl) + "</a>";
                }
                this.Lit_PageUrl.Text = PageUrl;
                Panel_Article.Visible = false;
                Panel_ArticleTest.Visible = true;
            }
        }

        protected void but_LastArticle_Click(object sender, EventArgs e)
        {
            GetForm();
            CjItem.SaveCollectItem();
            Panel_ArticleTest.Visible = false;
            Panel_Article.Visible = true;
        }

        /// <summary>
        /// Goes from the article preview straight to the tag-removal step, skipping the filter
        /// step.
        /// </summary>
        protected void but_NextOK_Click(object sender, EventArgs e)
        {
            Panel_ArticleTest.Visible = false;
            Panel_GLHTML.Visible = true;
            GetForm();
            CjItem.SaveCollectItem();
        }

        /// <summary>
        /// Goes back from the filter step to the article preview.
        /// </summary>
        protected void but_LastArticleTest_Click(object sender, EventArgs e)
        {
            Panel_Filter.Visible = false;
            Panel_ArticleTest.Visible = true;
            GetForm();
            CjItem.SaveCollectItem();
        }

        /// <summary>
        /// Leaves without calling GetForm or SaveCollectItem, so unsaved edits on the current step
        /// are dropped.
        /// </summary>
        protected void but_Cancel_Click(object sender, EventArgs e)
        {
            Response.Redirect("collect_list.aspx");
        }

        /// <summary>
        /// Each filter pair must be either fully empty or fully filled. Because &amp;&amp; binds
        /// tighter than ||, each test reads (start empty and end set) or (start set and end empty).
        /// For example, start "&lt;div&gt;" with an empty end returns 1.
        /// </summary>
        private int TestFilter()
        {
            if (CjItem.FilterALeft == "" && CjItem.FilterARight != ""
                || CjItem.FilterALeft != "" && CjItem.FilterARight == "")
            {
                info_Content = "可以选择不设置内容过滤代码A！但只要设置 内容过滤开始代码和结束代码就必须都要正确填写！";
                Info.Alert(info_Content, this.Page);
                return 1;
            }

            if (CjItem.FilterBLeft == "" && CjItem.FilterBRight != ""
                || CjItem.FilterBLeft != "" && CjItem.FilterBRight == "")
            {
                info_Content = "可以选择不设置内容过滤代码B！但只要设置 内容过滤开始代码和结束代码就必须都要正确填写！";
                Info.Alert(info_Content, this.Page);
                return 1;
            }

            if (CjItem.FilterCLeft == "" && CjItem.FilterCRight != ""
                || CjItem.FilterCLeft != "" && CjItem.FilterCRight == "")
            {
                info_Content = "可以选择不设置内容过滤代码C！但只要设置 内容过滤开始代码和结束代码就必须都要正确填写！";
                Info.Alert(info_Content, this.Page);
                return 1;
            }

            return 0;
        }

        /// <summary>
        /// Title and content markers are required and return 1 and 2. Author, source and time pairs
        /// are optional but must be complete. Content pagination markers are required only when
        /// PagePaingType is "1". Callers only compare the result with 0.
        /// </summary>
        private int TestArticle()
        {
            if (CjItem.TitleLeft == "" || CjItem.TitleRight == "")
            {
                info_Content = "标题开始代码和结束代码为必填项！";
                Info.Alert(info_Content, this.Page);
                return 1;
            }

            if (CjItem.ContentLeft == "" || CjItem.ContentRight == "")
            {
                info_Content = "正文开始代码和结束代码为必填项！";
                Info.Alert(info_Content, this.Page);
                return 2;
            }

            if (CjItem.AuthorLeft == "" && CjItem.AuthorRight != ""
                || CjItem.AuthorLeft != "" && CjItem.AuthorRight == "")
            {
                info_Content = "可以选择不设置作者代码！但只要设置 作者开始代码和结束代码就必须都要正确填写！";
                Info.Alert(info_Content, this.Page);
                return 1;
            }

            if (CjItem.SourceLeft == "" && CjItem.SourceRight != ""
                || CjItem.SourceLeft != "" && CjItem.SourceRight == "")
            {
                info_Content = "可以选择不设置来源代码！但只要设置 来源开始代码和结束代码就必须都要正确填写！";
                Info.Alert(info_Content, this.Page);
                return 1;
            }

            if (CjItem.AddTimeLeft == "" && CjItem.AddTimeRight != ""
                || CjItem.AddTimeLeft != "" && CjItem.AddTimeRight == "")
            {
                info_Content = "可以选择不设置发表时间代码，默认为采集时刻！但只要设置 发表时间开始代码和结束代码就必须都要正确填写！";
                Info.Alert(info_Content, this.Page);
                return 1;
            }

            if (CjItem.PagePaingType == "1")
            {
                if (CjItem.PagePaingLeft == "" || CjItem.PagePaingRight == "")
                {
                    info_Content = "内容分页开始代码和结束代码为必填项！";
                    Info.Alert(info_Content, this.Page);
                    return 1;
                }
                if (CjItem.PagePaingUrlLeft == "" || CjItem.PagePaingUrlRight == "")
                {
                    info_Content = "内容分页目标链接开始代码和结束代码为必填项！";
                    Info.Alert(info_Content, this.Page);
                    return 1;
                }
            }

            return 0;
        }

        /// <summary>
        /// Both the list-region pair and the link pair are required, because GetAllUrlPageUrl cuts
        /// with both.
        /// </summary>
        private int TestList()
        {
            if (CjItem.ListLeft == "" || CjItem.ListRight == "")
            {
                info_Content = "列表开始代码和结束代码为必填项！";
                Info.Alert(info_Content, this.Page);
                return 1;
            }
            if (CjItem.PageUrlLeft == "" || CjItem.PageUrlRight == "")
            {
                info_Content = "目标链接开始代码和结束代码为必填项！";
                Info.Alert(info_Content, this.Page);
                return 1;
            }

            return 0;
        }
        /// <summary>
        /// Checks the basic step in order: name length 1–100, a category with no children, list URL
        /// length 1–200, and, when the list is paginated, a pagination URL and ID bounds. The
        /// result is the code of the first failure, with 3 used for both URL checks.
        /// </summary>
        private int TestBasic()
        {
            if (CjItem.ItemName == "" || CjItem.ItemName.Length > 100)
            {
                info_Content = "采集项目名称为必填项，并且长度不要超过100字符！";
                Info.Alert(info_Content, this.Page);
                return 1;
            }
            // IsSonSort has already put its message into info_Content.
            if (!IsSonSort())
            {
                Info.Alert(info_Content, this.Page);
                return 2;
            }
            if (CjItem.ListUrl == "" || CjItem.ListUrl.Length > 200)
            {
                info_Content = "列表页URL为必填项，并且长度不要超过200字符！";
                Info.Alert(info_Content, this.Page);
                return 3;
            }
            if (CjItem.ListPaingType == "1")
            {
                // The pagination URL must contain the {$ID} placeholder, for example
                // "list_{$ID}.html". A URL without it, or longer than 200 characters, fails with
                // code 3.
                if (CjItem.ListPaingUrl == ""
                    || CjItem.ListPaingUrl.Length > 200
                    || CjItem.ListPaingUrl.IndexOf("{$ID}") < 0)
                {
                    info_Content = "列表分页URL为必填项，URL中必须包含“{$ID}”，并且长度不要超过200字符！";
                    Info.Alert(info_Content, this.Page);
                    return 3;
                }

                // Both bounds must pass TextSet.IsInteger; their relative order is not checked
                // here.
                if (!TextSet.IsInteger(CjItem.ListPaingIDLeft)
                    || !TextSet.IsInteger(CjItem.ListPaingIDRight))
                {
                    info_Content = "ID范围为必填项，允许数字前面加“0”，必须是正整数！";
                    Info.Alert(info_Content, this.Page);
                    return 4;
                }
            }

            return 0;
        }
        /// <summary>
        /// Looks up ChildCount for the selected category and accepts it only when the count is 0.
        /// If no row matches, ChildCount stays 0 and the category is accepted.
        /// </summary>
        private bool IsSonSort()
        {
            int ChildCount = 0;
            conn = new SqlConnection(DB.ConnectionString);
            conn.Open();
            SqlCommand cmd = new SqlCommand("select top 1 ChildCount from [xn_Sort] where ID=@ID", conn);
            // A null SortID is sent as DBNull instead of leaving the parameter without a value.
            cmd.Parameters.AddWithValue("@ID", (object)CjItem.SortID ?? DBNull.Value);
            SqlDataReader dr = cmd.ExecuteReader();
            if (dr.Read())
            {
                ChildCount = Convert.ToInt32(dr["ChildCount"]);
            }
            // The reader is closed before its connection, then everything is disposed in reverse
            // order of creation.
            dr.Close();
            dr.Dispose();
            cmd.Dispose();
            conn.Close();
            conn.Dispose();

            if (ChildCount != 0)
            {
                info_Content = "此栏目下包含子栏目，所属栏目必须为叶子栏目,请返回再次选择！";
                return false;
            }
            return true;
        }
        /// <summary>
        /// Fetches the list page in the item's charset, cuts out the list region, collects every
        /// link between the link markers, and fills ListBox_AllPageUrl. Returns 1 if the fetch is
        /// empty and 2 if the region is empty.
        /// </summary>
        private int GetAllUrlPageUrl()
        {
            string HtmlCode = Remote.GetHtmlCode(CjItem.ListUrl, CjItem.Charset);
            // XhtmlSet.ReplaceEnter is applied both to the page and to every marker, so both are
            // compared in the same form.
            HtmlCode = XhtmlSet.ReplaceEnter(HtmlCode);
            if (string.IsNullOrEmpty(HtmlCode))
            {
                info_Content = "获取整个列表页失败！请确定列表页URL正确，并且可以访问！";
                Info.Alert(info_Content, this.Page);
                return 1;
            }
            HtmlCode = TextSet.GetMidStr(
                HtmlCode
                , XhtmlSet.ReplaceEnter(CjItem.ListLeft)
                , XhtmlSet.ReplaceEnter(CjItem.ListRight)
                );
            if (string.IsNullOrEmpty(HtmlCode))
            {
                info_Content = "获取列表部分失败！请确定列表页开始代码和结束代码组合可以唯一匹配！";
                Info.Alert(info_Content, this.Page);
                return 2;
            }

            // The list page's own URL is passed along with the link markers.
            List<string> mylist = TextSet.GetAllMidUrlStr(
                HtmlCode
                , XhtmlSet.ReplaceEnter(CjItem.PageUrlLeft)
                , XhtmlSet.ReplaceEnter(CjItem.PageUrlRight)
                , CjItem.ListUrl
                );

            this.Lit_ListUrl.Text = "<a href=\""
                + HttpUtility.HtmlAttributeEncode(CjItem.ListUrl)
                + "\"  target=\"_blank\">" + HttpUtility.HtmlEncode(CjItem.ListUrl) + "</a>";

            // Cleared first so that running the test again does not add the same URLs twice.
            ListBox_AllPageUrl.Items.Clear();
            for (int i = 0; i < mylist.Count; i++)
            {
                ListBox_AllPageUrl.Items.Add(mylist[i].ToString());
            }
            this.Lit_PageUrlCount.Text = "共获取到<strong>" + mylist.Count + "</strong>条URL";
            // Preselects the first URL so that the article preview has a SelectedValue to fetch.
            if (mylist.Count > 0)
            {
                ListBox_AllPageUrl.SelectedIndex = 0;
            }
            return 0;
        }
        /// <summary>
        /// Fetches one content page and fills the preview boxes. The title and optional fields pass
        /// through HtmlCode2Text, while content keeps its markup for the filter and tag steps.
        /// Returns 1 when the fetch is empty.
        /// </summary>
        private int GetArticle(string PageUrl)
        {
            string HtmlCode = Remote.GetHtmlCode(PageUrl, CjItem.Charset);
            HtmlCode = XhtmlSet.ReplaceEnter(HtmlCode);
            if (HtmlCode == "")
            {
                info_Content = "获取目标内容页失败！请确定 内容页URL 正确，并且可以访问！";
                Info.Alert(info_Content, this.Page);
                return 1;
            }

            //获取标题
            string strTitle = TextSet.GetMidStr(
                HtmlCode
                , XhtmlSet.ReplaceEnter(CjItem.TitleLeft)
                , XhtmlSet.ReplaceEnter(CjItem.TitleRight)
                );
            // Only the title is converted here; strContent stays raw so the later steps can work
            // on its markup.
            strTitle = TextSet.HtmlCode2Text(strTitle);

            //获取内容
            string strContent = TextSet.GetMidStr(
                HtmlCode
                , XhtmlSet.ReplaceEnter(CjItem.ContentLeft)
                , XhtmlSet.ReplaceEnter(CjItem.ContentRight)
                );

            //获取作者
            string strAuthor;
            // Only the start marker is tested, because TestArticle has already made sure both
            // markers of a pair are set or both are empty.
            if (CjItem.AuthorLeft != "")
            {
                strAuthor = TextSet.GetMidStr(
                               HtmlCode
                               , XhtmlSet.ReplaceEnter(CjItem.AuthorLeft)
                               , XhtmlSet.ReplaceEnter(CjItem.AuthorRight)
                               );
                strAuthor = TextSet.HtmlCode2Text(strAuthor);
            }
            else
            {
                // This placeholder text appears only in the preview box.
                strAuthor = "未设置作者，系统默认为\"\"";
            }

            //获取来源
            string strSource;
            if (CjItem.SourceLeft != "")
            {
                strSource = TextSet.GetMidStr(
                                 HtmlCode
                                 , XhtmlSet.ReplaceEnter(CjItem.SourceLeft)
                                 , XhtmlSet.ReplaceEnter(CjItem.SourceRight)
                                 );
                strSource = TextSet.HtmlCode2Text(strSource);
            }
            else
            {
                strSource = "未设置来源，系统默认为\"\"";
            }

            //获取发表时间
            string strAddTime;
            if (CjItem.AddTimeLeft != "")
            {
                strAddTime = TextSet.GetMidStr(
                                 HtmlCode
                                 , XhtmlSet.ReplaceEnter(CjItem.AddTimeLeft)
                                 , XhtmlSet.ReplaceEnter(CjItem.AddTimeRight)
                                 );
                strAddTime = TextSet.HtmlCode2Text(strAddTime);
            }
            else
            {
                strAddTime = "未设置发表时间，系统默认为当前时刻";
            }

            //获取内容分页信息
            if (CjItem.PagePaingType == "1")
            {
                string strPageBetween = TextSet.GetMidStr(
                                            HtmlCode
                                            , XhtmlSet.ReplaceEnter(CjItem.PagePaingLeft)
                                            , XhtmlSet.ReplaceEnter(CjItem.PagePaingRight)
                                            );
                if (!string.IsNullOrEmpty(strPageBetween))
                {
                    List<string> mylist = TextSet.GetAllMidUrlStr(
                                          strPageBetween
                                          , XhtmlSet.ReplaceEnter(CjItem.PagePaingUrlLeft)
                                          , XhtmlSet.ReplaceEnter(CjItem.PagePaingUrlRight)
                                          , PageUrl
                                          );
                    string strTemp;
                    // Stops when a fetch returns nothing or the new link list is not longer than
                    // the old one. For example, 5 links growing to 9 continue from the 9th, while
                    // 9 followed by 9 or fewer stops the loop.
                    while (mylist.Count > 1)
                    {
                        strTemp = Remote.GetHtmlCode(mylist[mylist.Count - 1].ToString(), CjItem.Charset);
                        if (string.IsNullOrEmpty(strTemp))
                        {
                            break;
                        }

                        strTemp = XhtmlSet.ReplaceEnter(strTemp);
                        strPageBetween += TextSet.GetMidStr(strTemp
                                                     , XhtmlSet.ReplaceEnter(CjItem.PagePaingLeft)
                                                     , XhtmlSet.ReplaceEnter(CjItem.PagePaingRight));
                        List<string> tempmylist = TextSet.GetAllMidUrlStr(
                                                    strPageBetween
                                                    , XhtmlSet.ReplaceEnter(CjItem.PagePaingUrlLeft)
                                                    , XhtmlSet.ReplaceEnter(CjItem.PagePaingUrlRight)
                                                    , PageUrl
                                                    );
                        if (tempmylist.Count <= mylist.Count)
                        {
                            break;
                        }
                        mylist = tempmylist;
                    }

                    // Fetches every collected page link and appends its content region to
                    // strContent; pages where the content markers match nothing add nothing.
                    for (int i = 0; i < mylist.Count; i++)
                    {
                        strTemp = Remote.GetHtmlCode(mylist[i].ToString(), CjItem.Charset);
                        strTemp = XhtmlSet.ReplaceEnter(strTemp);
                        string temp = TextSet.GetMidStr(strTemp
                                                     , XhtmlSet.ReplaceEnter(CjItem.ContentLeft)
                                                     , XhtmlSet.ReplaceEnter(CjItem.ContentRight));
                        if (!string.IsNullOrEmpty(temp))
                        {
                            strContent += temp;
                        }
                    }
                }
            }

            // The preview boxes carry the result forward: ContentGLTest reads txt_Content and
            // ContentGLHTMLTest reads txt_Title.
            txt_Title.Text = strTitle;
            txt_Content.Text = strContent;
            txt_Author.Text = strAuthor;
            txt_Source.Text = strSource;
            txt_AddTime.Text = strAddTime;
            return 0;
        }
        protected void but_NextFilter_Click(object sender, EventArgs e)
        {
            GetForm();
            CjItem.SaveCollectItem();
            Panel_ArticleTest.Visible = false;
            Panel_Filter.Visible = true;
        }

        /// <summary>
        /// Validates the filter pairs, copies the article link into the filter preview and runs the
        /// filters. The view switches only when ContentGLTest returns 0.
        /// </summary>
        protected void but_NextContentGL_Click(object sender, EventArgs e)
        {
            GetForm();
            CjItem.SaveCollectItem();
            if (TestFilter() == 0)
            {
                Lit_PageUrlGL.Text = Lit_PageUrl.Text;
                if (ContentGLTest() == 0)
                {
                    Panel_Filter.Visible = false;
                    Panel_ContentGL.Visible = true;
                }
            }
        }
        /// <summary>
        /// Works on the posted value of txt_Content, so edits made in that box count. For each pair
        /// with a start marker, it finds each enclosed segment, rebuilds marker + segment + marker,
        /// and deletes every occurrence. For example, "a&lt;!--ad--&gt;x&lt;!--/ad--&gt;b" with
        /// those two markers becomes "ab".
        /// </summary>
        private int ContentGLTest()
        {
            string strHtml = txt_Content.Text;

            if (CjItem.FilterALeft != "")
            {
                List<string> myList = TextSet.GetAllMidStr(
                    strHtml
                    , XhtmlSet.ReplaceEnter(CjItem.FilterALeft)
                    , XhtmlSet.ReplaceEnter(CjItem.FilterARight)
                    , false
                    );
                for (int i = 0; i < myList.Count; i++)
                {
                    string temp = XhtmlSet.ReplaceEnter(CjItem.FilterALeft) + myList[i].ToString() + XhtmlSet.ReplaceEnter(CjItem.FilterARight);
                    strHtml = strHtml.Replace(temp, "");
                }
            }
            // Filter B runs on the output of filter A, and C on the output of B, so an earlier
            // filter can remove text a later one would have matched.
            if (CjItem.FilterBLeft != "")
            {
                List<string> myList = TextSet.GetAllMidStr(
                    strHtml
                    , XhtmlSet.ReplaceEnter(CjItem.FilterBLeft)
                    , XhtmlSet.ReplaceEnter(CjItem.FilterBRight)
                    , false
                    );
                for (int i = 0; i < myList.Count; i++)
                {
                    string temp = XhtmlSet.ReplaceEnter(CjItem.FilterBLeft) + myList[i].ToString() + XhtmlSet.ReplaceEnter(CjItem.FilterBRight);
                    strHtml = strHtml.Replace(temp, "");
                }
            }
            if (CjItem.FilterCLeft != "")
            {
                List<string> myList = TextSet.GetAllMidStr(
                    strHtml
                    , XhtmlSet.ReplaceEnter(CjItem.FilterCLeft)
                    , XhtmlSet.ReplaceEnter(CjItem.FilterCRight)
                    , false
                    );
                for (int i = 0; i < myList.Count; i++)
                {
                    string temp = XhtmlSet.ReplaceEnter(CjItem.FilterCLeft) + myList[i].ToString() + XhtmlSet.ReplaceEnter(CjItem.FilterCRight);
                    strHtml = strHtml.Replace(temp, "");
                }
            }
            txt_ContentGL.Text = strHtml;
            return 0;
        }

        /// <summary>
        /// Takes the filtered content from txt_ContentGL, strips tags according to the flags, then
        /// runs XhtmlSet.FormatXHTML with the previewed title. The return value is constant.
        /// </summary>
        private int ContentGLHTMLTest()
        {
            string strHtml = txt_ContentGL.Text;

            strHtml = RemoveTag(strHtml);
            strHtml = XhtmlSet.FormatXHTML(strHtml, txt_Title.Text);

            txt_ContentGLHTML.Text = strHtml;

            return 0;
        }

        /// <summary>
        /// When IsHaveHtml is "0", only RemoveHtmlTag runs and the single-tag flags are ignored.
        /// Otherwise each tag whose flag is "0" is removed, one after another, in this fixed order.
        /// </summary>
        private string RemoveTag(string HtmlCode)
        {
            if (CjItem.IsHaveHtml == "0")
            {
                HtmlCode = XhtmlSet.RemoveHtmlTag(HtmlCode);
            }
            else
            {
                if (CjItem.IsHaveIframe == "0")
                {
                    HtmlCode = XhtmlSet.RemoveIframeTag(HtmlCode);
                }
                if (CjItem.IsHaveObject == "0")
                {
                    HtmlCode = XhtmlSet.RemoveObjectTag(HtmlCode);
                }
                if (CjItem.IsHaveScript == "0")
                {
                    HtmlCode = XhtmlSet.RemoveScriptTag(HtmlCode);
                }
                if (CjItem.IsHaveDiv == "0")
                {
                    HtmlCode = XhtmlSet.RemoveDivTag(HtmlCode);
                }
                if (CjItem.IsHaveClass == "0")
                {
                    HtmlCode = XhtmlSet.RemoveClassTag(HtmlCode);
                }
                if (CjItem.IsHaveStyle == "0")
                {
                    HtmlCode = XhtmlSet.RemoveStyleTag(HtmlCode);
                }
                if (CjItem.IsHaveSpan == "0")
                {
                    HtmlCode = XhtmlSet.RemoveSpanTag(HtmlCode);
                }
                if (CjItem.IsHaveTable == "0")
                {
                    HtmlCode = XhtmlSet.RemoveTableTag(HtmlCode);
                }
                if (CjItem.IsHaveTr == "0")
                {
                    HtmlCode = XhtmlSet.RemoveTrTag(HtmlCode);
                }
                if (CjItem.IsHaveTd == "0")
                {
                    HtmlCode = XhtmlSet.RemoveTdTag(HtmlCode);
                }
                if (CjItem.IsHaveImg == "0")
                {
                    HtmlCode = XhtmlSet.RemoveImgTag(HtmlCode);
                }
                if (CjItem.IsHaveFont == "0")
                {
                    HtmlCode = XhtmlSet.RemoveFontTag(HtmlCode);
                }
                if (CjItem.IsHaveA == "0")
                {
                    HtmlCode = XhtmlSet.RemoveATag(HtmlCode);
                }
                if (CjItem.IsHaveApplet == "0")
                {
                    HtmlCode = XhtmlSet.RemoveAppletTag(HtmlCode);
                }
            }
            return HtmlCode;
        }
        /// <summary>
        /// Goes back from the filtered-content preview to the filter settings.
        /// </summary>
        protected void but_LastFilter_Click(object sender, EventArgs e)
        {
            GetForm();
            CjItem.SaveCollectItem();
            Panel_ContentGL.Visible = false;
            Panel_Filter.Visible = true;
        }

        /// <summary>
        /// Moves from the filtered preview to the tag-removal settings.
        /// </summary>
        protected void but_NextGLHTML_Click(object sender, EventArgs e)
        {
            GetForm();
            CjItem.SaveCollectItem();
            Panel_ContentGL.Visible = false;
            Panel_GLHTML.Visible = true;
        }

        protected void but_LastContentGL_Click(object sender, EventArgs e)
        {
            GetForm();
            CjItem.SaveCollectItem();
            Panel_GLHTML.Visible = false;
            Panel_ContentGL.Visible = true;
        }

        /// <summary>
        /// The tag-removal preview is built from the current flags, which GetForm has just copied
        /// in.
        /// </summary>
        protected void but_NextGLHTMLTest_Click(object sender, EventArgs e)
        {
            GetForm();
            CjItem.SaveCollectItem();
            if (ContentGLHTMLTest() == 0)
            {
                Panel_GLHTML.Visible = false;
                Panel_GLHTMLTest.Visible = true;
            }
        }

        /// <summary>
        /// Goes back from the tag-removal preview to its settings.
        /// </summary>
        protected void but_LastGLHTML_Click(object sender, EventArgs e)
        {
            GetForm();
            CjItem.SaveCollectItem();
            Panel_GLHTMLTest.Visible = false;
            Panel_GLHTML.Visible = true;
        }

        /// <summary>
        /// Saves whatever is on the current step without running any Test method, then returns to
        /// the list page.
        /// </summary>
        protected void but_OK_Click(object sender, EventArgs e)
        {
            GetForm();
            CjItem.SaveCollectItem();
            Response.Redirect("collect_list.aspx");
        }
    }
}
