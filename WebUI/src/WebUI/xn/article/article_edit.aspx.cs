/*
 * Lets a logged-in user add a new article to xn_Article or edit an existing one, then generates
 * the article's static HTML page. On first load, init reads SortID and ArticleID from the query
 * string; an ArticleID of "0" means add mode, and any other value loads that row into the form. On
 * save, GetForm copies the controls into the fields. SetTitle, IsSonSort, SetContent and
 * SetHtmlUrl then check those fields against the database over the shared conn. After that,
 * content images are rehosted, thumbnailed and optionally watermarked before the insert or update
 * runs and the page is rendered. ViewState carries ImgNews and, in edit mode, the old HtmlUrl from
 * the first load to the postback.
 */
using System;
using System.Data.SqlClient;
using System.Web;
using rallarix.fun;
using CMS.Config;
using CMS.Business.comm;
using FredCK.FCKeditorV2;

namespace WebUI.xn.article
{
	/// <summary>
	/// 添加、修改文章
	/// </summary>
	public class article_edit : System.Web.UI.Page
	{
		/// <summary>
		/// Shared connection opened by init and but_Save_Click; SetTitle, IsSonSort, SetHtmlUrl and
		/// GetArticle run their commands on it, so it must be open before they are called.
		/// </summary>
		private SqlConnection conn;
		
		private string ConnectionString;
		
		/// <summary>
		/// Both are compared with "0" to choose add or edit mode. SortID is later overwritten by
		/// the stored row in GetArticle and by the dropdown in GetForm.
		/// </summary>
		private string SortID, ArticleID;
		
		/// <summary>
		/// Filled by GetForm on save or by GetArticle on first load. Title, Source, Author and
		/// Keywords hold HTML-encoded text, which is decoded again when put back into the text
		/// boxes.
		/// </summary>
		private string HtmlUrl, ArticleTitle, Content, Author, Source, PicUrl, ImgNews, Keywords, Description, ReadTemplet, AddTime;
		
		private bool Hide, SortTop;
		
		/// <summary>
		/// Resolved in Page_Load; uploads and images rehosted from the content are saved under this
		/// path.
		/// </summary>
		private string BeyondPicPath;
		
		/// <summary>
		/// Messages shown by Info.Alert or Info.GoToInfoPage; after a successful save, info_Content
		/// holds a message followed by "url|label" link pairs, all joined by "|".
		/// </summary>
		private string info_Title, info_Content;

		protected System.Web.UI.HtmlControls.HtmlForm form1;
		protected System.Web.UI.WebControls.Label lab_PageTitle;
		protected System.Web.UI.WebControls.Label Label2;
		protected System.Web.UI.WebControls.TextBox txt_Title;
		protected System.Web.UI.WebControls.Label Label3;
		protected System.Web.UI.WebControls.TextBox txt_Author;
		protected System.Web.UI.WebControls.CheckBox chk_Hide;
		protected System.Web.UI.WebControls.Label Label4;
		protected System.Web.UI.WebControls.DropDownList ddl_SortID;
		protected System.Web.UI.WebControls.TextBox txt_HtmlUrl;
		protected System.Web.UI.WebControls.CheckBox chk_SortTop;
		protected System.Web.UI.WebControls.Label Label5;
		protected System.Web.UI.WebControls.TextBox txt_Source;
		protected System.Web.UI.WebControls.TextBox txt_AddTime;
		protected System.Web.UI.WebControls.Label Label18;
		protected System.Web.UI.WebControls.Label Label6;
		protected System.Web.UI.WebControls.TextBox txt_PicUrl;
		protected System.Web.UI.WebControls.FileUpload ful_Pic;
		protected System.Web.UI.WebControls.Button but_UpPic;
		protected System.Web.UI.WebControls.Label Label13;
		protected System.Web.UI.WebControls.TextBox txt_PicMaxW;
		protected System.Web.UI.WebControls.Label Label14;
		protected System.Web.UI.WebControls.Label Label15;
		protected System.Web.UI.WebControls.TextBox txt_PicMaxH;
		protected System.Web.UI.WebControls.Label Label16;
		protected System.Web.UI.WebControls.FileUpload ful_File;
		protected System.Web.UI.WebControls.Button but_UpFile;
		protected System.Web.UI.WebControls.Label Label9;
		protected System.Web.UI.WebControls.TextBox txt_Keywords;
		protected System.Web.UI.WebControls.Label Label1;
		protected System.Web.UI.WebControls.CheckBox chk_HaveWatermark;
		protected System.Web.UI.WebControls.CheckBox chk_HaveFormatImg;
		protected System.Web.UI.WebControls.Label Label10;
		protected FCKeditor FCKeditor_Description;
		protected System.Web.UI.WebControls.Label Label17;
		protected FCKeditor FCKeditor_Content;
		protected System.Web.UI.WebControls.Label Label11;
		protected System.Web.UI.WebControls.ListBox lb_ReadTemplet;
		protected System.Web.UI.WebControls.Button but_Save;

		#region//属性
		public article_edit() {
			// The connection string is read once per page instance and reused by every connection
			// the page opens.
			ConnectionString = DB.ConnectionString;
		}
		#endregion

		#region//页面事件
		protected void Page_Load(object sender, System.EventArgs e)
		{
			// A user id of "0" means nobody is logged in, so the user is sent to the login page
			// before any database work.
			if( UserID.GetUserID() == "0" )
				Response.Redirect("../login.aspx");
			// init returns non-zero only when edit mode finds no article; info_Content then
			// already holds the not-found message.
			if( init() != 0 )
				Info.GoToInfoPage(info_Title,info_Content);
			// Set after init; click handlers run after Page_Load, so they see the resolved path.
			BeyondPicPath = this.ResolveUrl(Img.BeyondPicPath);
		}
		protected void but_Save_Click(object sender, System.EventArgs e)
		{
			GetForm();
			conn = new SqlConnection(ConnectionString);
			conn.Open();
			// The checks short-circuit, so only the first failing check's message reaches
			// info_Content. SetHtmlUrl runs last because it also normalises or generates HtmlUrl.
			if( ( SetTitle() != 0 ) || ( !IsSonSort() ) || ( SetContent() != 0 ) || ( SetHtmlUrl() != 0 ) ){//参数合法性检测
				conn.Close();
				conn.Dispose();
				Info.Alert(info_Content,this.Page);
				return;
			}
			Content		= ImageSet.SaveBeyondImg(Content, BeyondPicPath);	//转存图片
			// AllPicUrls is a comma-separated list of the content's images; it is stored in
			// AllPicUrl and drives watermarking and image formatting below.
			string AllPicUrls	= ImageSet.GetAllPicUrl(Content);	//获取内容中的所有图片
			if((PicUrl == "") && (AllPicUrls != ""))//如果标注栏目图为空且内容图不为空
			{
				// For "a.jpg,b.jpg" the index is 5, so PicUrl becomes "a.jpg"; a single URL has no
				// comma (index -1) and is used whole.
				int index = AllPicUrls.IndexOf(',');
				if(index >0 )
					PicUrl	= AllPicUrls.Substring(0, index);//此时临时用第一张图
				else
					PicUrl	= AllPicUrls;
				// GetResizeImg returns a 160x160 thumbnail URL and sets ImgNews through ref. An
				// empty URL or ImgNews "0" aborts the save before anything is written.
				PicUrl	= ImageSet.GetResizeImg(PicUrl, 160, 160, ref ImgNews);
				if((PicUrl == "") || (ImgNews == "0"))//如果图片生成缩略图失败
				{
					conn.Close();
					conn.Dispose();
					info_Content = "缩略图生成失败";
					Info.GoToInfoPage(info_Title,info_Content);
					return;
				}
			}
			if(PicUrl == "")	ImgNews = "0";				//没有任何图片则认为不是图新闻
			if(this.chk_HaveWatermark.Checked && (AllPicUrls != ""))//如果选择加水印且内容图不为空
			{
				string[] strColl = AllPicUrls.Split(',');
				for(int i=0; i<strColl.Length; i++)
				{
					strColl[i]	= FileSet.GetMapPath(strColl[i]);
					// WatermarkType 1 stamps an image and 2 stamps text; any other value leaves
					// the files unchanged.
					switch(Img.WatermarkType)
					{
						case(1):
							ImageSet.AddImageSignPic(strColl[i], Img.WatermarkPath, Img.WatermarkStatus, Img.WatermarkTransparency, 100);
							break;
						case (2):
							ImageSet.AddImageSignText(strColl[i], Img.WatermarkText, Img.WatermarkTextSize);
							break;
					}
				}
			}
			if(this.chk_HaveFormatImg.Checked && AllPicUrls!="")
				Content		= rallarix.fun.XhtmlSet.FormatImg(Content,this.Title);	
			SqlCommand			comm	= null;
			SqlDataReader		sdr		= null;
			string strSql;
			// ArticleID "0" selects the insert, and any other value updates that id; both
			// statements use the same parameter set.
			strSql		= ( ArticleID == "0" ) ? "insert into [xn_Article] (HtmlUrl, Title, Content, SortID, Hide, ImgNews, Author, Source, SortTop, PicUrl, AllPicUrl, Keywords, Description, AddUser, UpdateTime, ReadTemplet, AddTime) values (@HtmlUrl, @Title, @Content, @SortID, @Hide, @ImgNews, @Author, @Source, @SortTop, @PicUrl, @AllPicUrl, @Keywords, @Description, @AddUser, @UpdateTime, @ReadTemplet, @AddTime)" : "update [xn_Article] set HtmlUrl=@HtmlUrl, Title=@Title, Content=@Content, SortID=@SortID, Hide=@Hide, ImgNews=@ImgNews, Author=@Author, Source=@Source, SortTop=@SortTop, PicUrl=@PicUrl, AllPicUrl=@AllPicUrl, Keywords=@Keywords, Description=@Description, AddUser=@AddUser, UpdateTime=@UpdateTime, ReadTemplet=@ReadTemplet, AddTime=@AddTime where id=" + ArticleID;
			comm		= new SqlCommand(strSql,conn);
			comm.Parameters.AddWithValue("@HtmlUrl",HtmlUrl);
			comm.Parameters.AddWithValue("@Title",ArticleTitle);
			comm.Parameters.AddWithValue("@Content",Content);
			comm.Parameters.AddWithValue("@SortID",SortID);
			comm.Parameters.AddWithValue("@Hide",Hide);
			comm.Parameters.AddWithValue("@ImgNews",ImgNews);
			comm.Parameters.AddWithValue("@Author",Author);
			comm.Parameters.AddWithValue("@Source",Source);
			comm.Parameters.AddWithValue("@SortTop",SortTop);
			comm.Parameters.AddWithValue("@PicUrl",PicUrl);
			comm.Parameters.AddWithValue("@AllPicUrl",AllPicUrls);
			comm.Parameters.AddWithValue("@Keywords",Keywords);
			comm.Parameters.AddWithValue("@Description",Description);
			// The user name is looked up over a separate connection and is rewritten on every
			// update, not only on insert.
			comm.Parameters.AddWithValue("@AddUser",GetUserNameByID(UserID.GetUserID()));
			comm.Parameters.AddWithValue("@UpdateTime",DateTime.Now);
			comm.Parameters.AddWithValue("@ReadTemplet",ReadTemplet);
			comm.Parameters.AddWithValue("@AddTime",AddTime);
			comm.ExecuteNonQuery();
			// The command is reused, so @SortID stays bound; this stamps the category's UpdateTime
			// after each save.
			comm.CommandText			= "Update [xn_Sort] Set UpdateTime=getdate() Where id=@SortID";
			comm.ExecuteNonQuery();
			if(ArticleID == "0" ) {
				// The insert does not return the new id, so the highest id in the category is read
				// back and used for the links and page generation.
				comm.CommandText		= "select top 1 id from [xn_Article] where SortID=@SortID order by id desc";
				sdr						= comm.ExecuteReader();
				if(sdr.Read()) {
					ArticleID			= sdr["id"].ToString();
				}
				sdr.Close();
				info_Title				= "成功添加《" + ArticleTitle + "》";
				info_Content			= "成功添加";
				info_Content			= info_Content + "|article/article_edit.aspx?SortID=" + SortID + "|继续添加";
				info_Content			= info_Content + "|article/article_edit.aspx?ArticleID=" + ArticleID + "|返回修改本文";
				info_Content			= info_Content + "|article/article_list.aspx?SortID=" + SortID + "|返回本类文章列表";
			}
			else {
				info_Title				= "成功修改《" + ArticleTitle + "》";
				info_Content			= "成功修改";
				info_Content			= info_Content + "|article/article_edit.aspx?SortID=" + SortID + "|添加新文章";
				info_Content			= info_Content + "|article/article_edit.aspx?ArticleID=" + ArticleID + "|再次修改本文";
				info_Content			= info_Content + "|article/article_list.aspx?SortID=" + SortID + "|返回本类文章列表";
				// The file generated from the HtmlUrl loaded at first display is deleted before
				// regeneration, because HtmlUrl may have been edited.
				FileSet.DeleteFile(this.ViewState["HtmlUrl"].ToString());
			}
			// When no read template is selected, the category's ReadTemplet is used.
			if(ReadTemplet == "") {
				strSql					= "select top 1 ReadTemplet from [xn_Sort] where id=@SortID";
				comm.CommandText		= strSql;
				sdr						= comm.ExecuteReader();
				if(sdr.Read()) {
					ReadTemplet			= sdr["ReadTemplet"].ToString();
				}
				sdr.Close();
			}
			comm.Dispose();
			CMS.Business.xn.create.read rd = new CMS.Business.xn.create.read();
            string strTemplet = rallarix.fun.FileSet.GetTextFile(ReadTemplet, CMS.Config.Web.GetCharset());
			// The template text is read with the site charset. rd.Do receives the still-open conn,
			// so conn is closed only after the page is generated.
			rd.Do(ArticleID, strTemplet, ref conn, this.Page);                       //生成文章页
			conn.Close();
			conn.Dispose();
			Info.GoToInfoPage(info_Title,info_Content);
		}
		#endregion

		#region//页面公共函数

		/// <summary>
		/// 获取关键词
		/// </summary>
		/// <param name="s">表单上的关键词</param>
		/// <returns></returns>
		private string GetKeywords(string s) {
			// Full-width commas become ASCII commas and one trailing comma is dropped, so "a，b,"
			// becomes "a,b"; null or empty input gives "".
			if( ( s == null ) || ( s == "" ) )
				return "";
			s		= s.Replace('，',',');			//换掉中文逗号
			if(s[s.Length-1] == ',')				//去掉结尾的逗号
				s	= s.Substring(0,s.Length-1);
			return s;
		}
		

		/// <summary>
		/// 只加载1次的部分
		/// </summary>
		/// <returns>加载情况，0成功，1失败</returns>
		


		private int init() {
			// GetID runs on every request, so the save postback also has ArticleID. The rest runs
			// only on first load, because on postback the controls are restored from view state.
			GetID();
			if (!Page.IsPostBack) {
				// 绑定编辑器工具栏
				FCKeditor_Description.ToolbarSet	= "xn_DescriptionBar";
				FCKeditor_Content.ToolbarSet		= "xn_Toolbar";
				//------------------------------
				conn		= new SqlConnection(ConnectionString);
				conn.Open();
				if(SetAddOrEdit() != 0 ) {
					conn.Close();
					conn.Dispose();
					return 1;
				}
				// Fills the category dropdown and the "read" template list, preselecting the
				// current SortID and ReadTemplet.
				SortSet.SetSortSelect(ref ddl_SortID, SortID, ref conn);
				SortSet.SetTempletList(ref lb_ReadTemplet, ReadTemplet, "read");
				conn.Close();
				conn.Dispose();
			}
			return 0;
		}
		

		
		/// <summary>
		/// 获取参数
		/// </summary>
		/// <returns></returns>
		private int GetID() {
			SortID				= QueryStringSet.GetInt("SortID");
			ArticleID			= QueryStringSet.GetInt("ArticleID");
			return 0;			
		}
		
		/// <summary>
		/// 获取表单上的信息
		/// </summary>
		/// <returns></returns>
		private int GetForm() {
			HtmlUrl				= txt_HtmlUrl.Text.Trim();
			// Plain-text fields are HTML-encoded here; the two editor values are kept as raw HTML.
			ArticleTitle		= HttpUtility.HtmlEncode(txt_Title.Text.Trim());
			Content				= FCKeditor_Content.Value;
			Description			= FCKeditor_Description.Value;
			Hide				= chk_Hide.Checked;
			Source				= HttpUtility.HtmlEncode(txt_Source.Text.Trim());
			Author				= HttpUtility.HtmlEncode(txt_Author.Text.Trim());
			SortTop				= chk_SortTop.Checked;
			PicUrl				= txt_PicUrl.Text.Trim();
			Keywords			= HttpUtility.HtmlEncode(GetKeywords(txt_Keywords.Text.Trim()));
			SortID				= ddl_SortID.SelectedValue;
			ReadTemplet			= lb_ReadTemplet.SelectedValue;
			// ImgNews was put in ViewState at first load or by a picture upload.
			ImgNews				= this.ViewState["ImgNews"].ToString();
			AddTime				= this.txt_AddTime.Text.Trim();
			// An empty or unparseable time falls back to the current time in default format; a
			// parseable one is normalised to "yyyy-MM-dd HH:mm:ss".
			if(AddTime=="")
				AddTime			= System.DateTime.Now.ToString();
			else
			{
				try{
					AddTime		= System.DateTime.Parse(AddTime).ToString("yyyy-MM-dd HH:mm:ss");
				}catch{
					AddTime		= System.DateTime.Now.ToString();
				}
			}
			return 0;
		}
		
		/// <summary>
		/// 检验Content
		/// </summary>
		/// <returns></returns>
		private int SetContent() {
			if( ( Content == null ) || ( Content == "") ) {
				info_Content	= "文章内容不可为空！";
				return 1;
			}

			return 0;
		}
		
		/// <summary>
		/// 检验ArticleTitle
		/// </summary>
		/// <returns></returns>
		private int SetTitle() {
			// Returns 1 for an empty title and 2 when another article in the same category has
			// this title. The comparison uses the HTML-encoded title, as it is stored, and
			// excludes this article's own id.
			int reCode			= 0;
			if( ( ArticleTitle == null ) || ( ArticleTitle == "" ) ) {
				info_Content		= "文章题目不可为空！";
				return 1;
			}
			SqlCommand comm		= new SqlCommand("select top 1 id from [xn_Article] where id<>@id and SortID=@SortID and Title=@Title", conn);
			comm.Parameters.AddWithValue("@id",				ArticleID);
			comm.Parameters.AddWithValue("@SortID",			SortID);
			comm.Parameters.AddWithValue("@Title",			ArticleTitle);
			SqlDataReader sdr	= comm.ExecuteReader();
			if(sdr.Read()) {
				reCode			= 2;
				info_Content	= "此栏目下已经存在相似文章标题,请仔细校对！";		
			}
			sdr.Close();
			sdr.Dispose();
			comm.Dispose();
			return reCode;
		}
		
		/// <summary>
		/// 检验增加文章的栏目是不是大类
		/// </summary>
		/// <returns></returns>
		private bool IsSonSort() {
			// If no category row is found, ChildCount stays 0 and ParentID stays -1, so the
			// ParentID check rejects it. A category that has children is rejected before that.
			int ChildCount		= 0;
			int ParentID		= -1;
			string strSql		= "select top 1 ChildCount, ParentID from [xn_Sort] where ID=@SortID";
			SqlCommand comm		= new SqlCommand(strSql, conn);
			comm.Parameters.AddWithValue("@SortID",			SortID);
			SqlDataReader sdr	= comm.ExecuteReader();
			if(sdr.Read()) {
				ChildCount		= Convert.ToInt32(sdr["ChildCount"]);
				ParentID		= Convert.ToInt32(sdr["ParentID"]);
			}
			sdr.Close();
			sdr.Dispose();
			comm.Dispose();
			if(ChildCount != 0) {
				info_Content	= "此栏目下包含子栏目，不允许在大类下添加文章,请返回再次选择！";
				return false;
			}
			if(ParentID == -1) {
				info_Content	= "尚未设置栏目,根栏目下不可以直接添加文章！";
				return false;
			}
			return true;
		}
		
		/// <summary>
		/// 检验并得到HtmlUrl
		/// </summary>
		/// <returns></returns>
		private int SetHtmlUrl() {
			// Returns 0 on success, 2 when the extension is not html, and 1 when another article
			// already uses the path.
			int reCode			= 0;
			SqlCommand comm		= new SqlCommand();
			comm.Connection		= conn;
			SqlDataReader sdr	= null;
			if(HtmlUrl != "") {//如果写入了html文件名
				// The extension is lower-cased, so "x.HTML" passes but "x.htm" fails.
				if(FileSet.GetFileExt(HtmlUrl).ToLower() != "html" ) {
					reCode			= 2;
					info_Content	= "自定义文件路径必须为完整路径！如“~/beyond/chaoyue.html”";
				}
				else {
					// Full-width tilde and slashes become ASCII, backslashes become "/", and
					// spaces, dashes, quotes, commas, asterisks, full stops and semicolons are
					// removed; "//" is collapsed in a single pass.
					HtmlUrl			= HtmlUrl.Replace("～","~");
					HtmlUrl			= HtmlUrl.Replace("\\","/");
					HtmlUrl			= HtmlUrl.Replace("／","/");
					HtmlUrl			= HtmlUrl.Replace("－","");
					HtmlUrl			= HtmlUrl.Replace(" ","");
					HtmlUrl			= HtmlUrl.Replace("　","");
					HtmlUrl			= HtmlUrl.Replace("//","/");
					HtmlUrl			= HtmlUrl.Replace("'","");
					HtmlUrl			= HtmlUrl.Replace("‘","");//半角单引号和中文状态下的全角单引号
					HtmlUrl			= HtmlUrl.Replace(",","");
					HtmlUrl			= HtmlUrl.Replace("，","");
					HtmlUrl			= HtmlUrl.Replace("*","");
					HtmlUrl			= HtmlUrl.Replace("。","");
					HtmlUrl			= HtmlUrl.Replace(";","");
					HtmlUrl			= HtmlUrl.Replace("；","");
					// A path not starting with "/" or "~" gets "~/" prepended, so "news\a 1.html"
					// becomes "news/a1.html" and then "~/news/a1.html".
					if( (HtmlUrl[0] != '/') && (HtmlUrl[0] != '~') && (HtmlUrl[1] != '/') ) 
						HtmlUrl		= "~/" + HtmlUrl;
					comm.CommandText = "select top 1 id from [xn_Article] where id<>@ArticleID and HtmlUrl=@HtmlUrl";
					comm.Parameters.AddWithValue("@ArticleID",			ArticleID);
					comm.Parameters.AddWithValue("@HtmlUrl",			HtmlUrl);
					sdr				= comm.ExecuteReader();
					if(sdr.Read()) {
						reCode		= 1;
						info_Content	= "此文件名已经存在,请修改文件名！";
					}
					sdr.Close();
				}
			}
			else {//如果没有写入html文件名
				comm.CommandText	= "select top 1 Folder from [xn_Sort] where id=@SortID";
				comm.Parameters.AddWithValue("@SortID",			SortID);
				sdr					= comm.ExecuteReader();
				string s			= "";
				if(sdr.Read())
					s				= sdr["Folder"].ToString();
				sdr.Close();
				// The generated name is the category Folder, "/", the day of the year,
				// Rand.IntAndChar(3) and ".html"; a missing category gives an empty folder, so the
				// path starts with "/".
				HtmlUrl				= s + "/" + DateTime.Today.DayOfYear + Rand.IntAndChar(3) + ".html";
			}
			if(sdr != null)
				sdr.Dispose();
			comm.Dispose();
			return reCode;
		}

		/// <summary>
		/// 获取单篇文章信息
		/// </summary>
		/// <returns></returns>
		private int GetArticle() {
			// Loads the row into the fields and, when found, into the controls, decoding the
			// encoded text; a missing row sets info_Content and returns 1.
			string sql			= "select HtmlUrl, Title, Content, SortID, Hide, ImgNews, Author, Source, SortTop, PicUrl, Keywords, Description, ReadTemplet, AddTime from [xn_Article] where id=" + ArticleID;
			bool ArticleHave 	= false;
			SqlCommand comm		= new SqlCommand(sql,conn);
			SqlDataReader sdr	= comm.ExecuteReader();
			if( sdr.Read() ){
				HtmlUrl				= sdr["HtmlUrl"].ToString();
				ArticleTitle		= sdr["Title"].ToString();
				Content				= sdr["Content"].ToString();
				SortID				= sdr["SortID"].ToString();
				Hide				= Convert.ToBoolean(sdr["Hide"]);
				Source				= Convert.ToString(sdr["Source"]);
				ImgNews				= sdr["ImgNews"].ToString();
				Author				= Convert.ToString(sdr["Author"]);
				SortTop				= Convert.ToBoolean(sdr["SortTop"]);
				PicUrl				= Convert.ToString(sdr["PicUrl"]);
				Keywords			= Convert.ToString(sdr["Keywords"]);
				Description			= Convert.ToString(sdr["Description"]);
				ReadTemplet			= sdr["ReadTemplet"].ToString();
				this.AddTime		= sdr["AddTime"].ToString();
				ArticleHave			= true;
			}
			else
				ArticleHave 		= false;
			sdr.Close();
			sdr.Dispose();
			comm.Dispose();
			if(ArticleHave) {
				this.txt_HtmlUrl.Text				= HtmlUrl;
				this.txt_Title.Text					= HttpUtility.HtmlDecode(ArticleTitle);
				FCKeditor_Content.Value				= Content;
				this.txt_Source.Text				= HttpUtility.HtmlDecode(Source);
				this.txt_Author.Text				= HttpUtility.HtmlDecode(Author);
				this.txt_PicUrl.Text				= PicUrl;
				this.txt_Keywords.Text				= HttpUtility.HtmlDecode(Keywords);
				FCKeditor_Description.Value			= Description;
				if(Hide == true)
					this.chk_Hide.Checked			= true;
				else	
					this.chk_Hide.Checked			= false;
				if(SortTop == true)
					this.chk_SortTop.Checked		= true;
				else
					this.chk_SortTop.Checked		= false;
				// Kept in ViewState so a later save keeps the image-news flag when no new image is
				// supplied.
				this.ViewState["ImgNews"]			= ImgNews;
				this.txt_AddTime.Text				= AddTime;
			}
			else {
				info_Content	="ID号为 " + ArticleID + " 的文章不存在！";
				return 1;
			}
			return 0;
		}
		
		/// <summary>
		/// 识别添加还是修改
		/// </summary>
		/// <returns></returns>
		private int SetAddOrEdit() {
			// Add mode starts with ImgNews "0" and watermarking checked. Edit mode loads the
			// article and keeps its HtmlUrl in ViewState so the save can delete the old page.
			if( ArticleID == "0" ) {
				this.Page.Title						= "添加文章";
				but_Save.Text						= "确认添加";
				this.ViewState["ImgNews"]			= "0";
                chk_HaveWatermark.Checked           = true;
			}
			else {
				if( GetArticle() != 0 )
					return 1;
				this.Page.Title						= "修改[" + ArticleTitle + "]";
				but_Save.Text						= "保存修改";
				this.ViewState["HtmlUrl"]			= HtmlUrl;
			}
			lab_PageTitle.Text						= this.Page.Title;
			return 0;
		}
		
		/// <summary>
		/// 新闻图片上传
		/// </summary>
		protected void but_UpPic_Click(object sender, System.EventArgs e)
		{
			// Only the listed image extensions are accepted, and the file is saved under
			// BeyondPicPath.
			string url = FileUpload.GetUploadFileURLAutoFileName( ref this.ful_Pic,"gif|png|jpg|jpeg|bmp", BeyondPicPath);
			if(url=="")	//没有选择文件
			{
				Info.Alert("请先选择本地图片!", this.Page);
				return;
			}
			string absPath = FileSet.GetMapPath(url);						//得原图绝对路径
			
			string maxW = this.txt_PicMaxW.Text.Trim();						//读取表单：标准图片最大宽度
			string maxH = this.txt_PicMaxH.Text.Trim();						//读取表单：标准图片最大高度	
			// Sizes default to 500; a non-integer entry keeps the default and values below 1 are
			// raised to 1.
			int resizeW = 500;	int resizeH = 500;
			if(TextSet.IsInteger(maxW))
			{
				resizeW = int.Parse(maxW);
				if(resizeW<1)	resizeW = 1;
			}
			if(TextSet.IsInteger(maxH))
			{
				resizeH = int.Parse(maxH);
				if(resizeH<1)	resizeH = 1;
			}
			
			try
			{
				// The thumbnail is written over the uploaded file itself, so the original is
				// replaced by the resized image.
				ImageSet.MakeThumbnail(absPath, absPath, resizeW, resizeH, 4, false);		//生成标准图片	（等比列缩放）		
				this.FCKeditor_Content.Value = this.FCKeditor_Content.Value + "<img src=\"" + url + "\" alt=\"" + HttpUtility.HtmlEncode(this.txt_Title.Text.Trim()) + "\" />";//图片路径加入编辑器 
				// The new image is appended to the editor and becomes the cover thumbnail; ImgNews
				// goes to ViewState so the next save sees it.
				this.txt_PicUrl.Text = ImageSet.GetResizeImg(url,160,160,ref ImgNews);	
				this.ViewState["ImgNews"]			= ImgNews;
			}
			catch{
				Info.Alert("图片上传失败!", this.Page);
			}
		}
		#endregion
		
		/// <summary>
		/// 附件文件上传
		/// </summary>
		protected void but_UpFile_Click(object sender, System.EventArgs e)
		{
			string url = FileUpload.GetUploadFileURLAutoFileName( ref this.ful_File,
				"gif|png|jpg|jpeg|bmp|rar|zip|doc|xls|ppt|mdb|pdf",
				BeyondPicPath);
			if(url=="")	//没有选择文件
			{
				Info.Alert("请先选择本地文件!", this.Page);
				return;
			}
			// The link text is rebuilt as name "." extension from the uploaded URL.
			this.FCKeditor_Content.Value = this.FCKeditor_Content.Value + 
				"<a href=\"" + url + "\" target=\"_blank\">" +
				FileSet.GetFileName(url)+"."+FileSet.GetFileExt(url)+"</a>";

		}
        /// <summary>
        /// Uses its own connection rather than conn and returns null when no user row matches.
        /// </summary>
        public string GetUserNameByID(string UserID)
        {
            string uName = null;
            string sSelect = "select top 1 UserName from [xn_User] where ID=@ID";
            SqlConnection sConn = new SqlConnection(ConnectionString);
            SqlCommand sComm = new SqlCommand(sSelect, sConn);
            sComm.Parameters.AddWithValue("@ID", UserID);
            sConn.Open();
            SqlDataReader sdr = sComm.ExecuteReader();
            if (sdr.Read())
            {
                uName = sdr["UserName"].ToString();
            }
            sdr.Close();
            sdr.Dispose();
            sComm.Dispose();
            sConn.Close();
            sConn.Dispose();
            return uName;
        }
	}
}
