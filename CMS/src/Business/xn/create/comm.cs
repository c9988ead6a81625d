/*
 * Turns template labels into HTML fragments while static pages are generated. Encode and Decode
 * swap markup characters for placeholder tokens and back, and GetXNLabel decodes a label and
 * splits it into a function name and arguments. GetSortArtList and GetAboutArtList check which
 * {#...#} placeholders the loop template uses and build one article query with only the needed
 * filters and join. They run it on the caller's open connection, fill one copy of the loop
 * template per row and wrap the result in the outer template parts. GetXHTX instead writes a
 * script file and an HTML file under the image folder, fills numbered placeholders with titles,
 * links and thumbnails, and returns a script tag that loads the script file.
 */
using System;
using System.Data.SqlClient;
using System.IO;
using rallarix.fun;
using CMS.Config;

namespace CMS.Business.xn.create
{
	public static class comm
	{
		public static string Encode(string bq) //防止标签直接输出
		{
			if(bq!=null)
			{
				// For example, "<a href=\"x\">" becomes "*1*a href=*3*x*3**2*". Decode turns any
				// existing token such as *1* into its character, so the pair round-trips only for
				// input without these tokens.
				bq=bq.Replace("<","*1*");
				bq=bq.Replace(">","*2*");
				bq=bq.Replace("\"","*3*");
				bq=bq.Replace("&","*4*");
			}
			return bq;
		}
		public static string Decode(string bq) //和Encode相反
		{
			if(bq!=null)
			{
				bq=bq.Replace("*1*","<");
				bq=bq.Replace("*2*",">");
				bq=bq.Replace("*3*","\"");
				bq=bq.Replace("*4*","&");
			}
			return bq;
		}
		public static System.Collections.Generic.List<string> GetXNLabel(string bq) //取得参数,$函数(xx,yy ,kk)$ 去除左右标签符后返回["函数","xx",yy","kk"]
		{
			// A null bq throws at Trim. "f(a, b )" gives ["f","a","b"], and a label without "("
			// comes back as a single item.
			bq = Decode(bq.Trim());//先解码
			System.Collections.Generic.List<string> pm = new System.Collections.Generic.List<string>();
			int ia = bq.IndexOf('(');
			if (ia < 0)//表示没参数
			{
				pm.Add(bq);
			}
			else
			{
				pm.Add(bq.Substring(0, ia).Trim());//函数名
				bq = bq.Substring(ia + 1);//参数
				// TrimEnd removes every trailing ")" and Split cuts at every comma, so an argument
				// cannot itself hold a comma or end in ")". "f()" yields ["f", ""].
				bq=bq.TrimEnd(')');//去掉末尾的")"
				string[] onepm = bq.Split(',');//参数拆分
				foreach (string val in onepm)//去除参数左右空格
				{
					pm.Add(val.Trim());
				}
			}
			return pm;
		}

        /// <summary>
		/// 取栏目文章列表
		/// </summary>
		/// <param name="SortID">栏目ID,0=所有栏目</param>
		/// <param name="count">取草文章数量</param>
		/// <param name="Where">查询条件</param>
		///<param name="Order">排序方法</param>
		///<param name="ImgNews">图片 1=带图片栏目 2=推荐栏目 3=图文栏目  4=带图片文章</param>
		///<param name="ContentLength">内容长度</param>
		///<param name="TempBigL">大模板左部分</param>
		///<param name="TempBigR">大模板右部分</param>
		///<param name="TempXHT">循环模板</param>
		///<param name="conn">数据库连接</param>
		///<returns></returns>
		public static string GetSortArtList(int SortID,int count, string Where, string Order, string ImgNews, int ContentLength, string TempBigL, string TempBigR, string TempXHT, ref SqlConnection conn, System.Web.UI.Page page)
		{
			System.Text.StringBuilder TempXHTArr = new System.Text.StringBuilder(); //存储临时循环模板
			string ArticleUrl = "";
			string ArticleTitle = "";
			string ArticleContent = "";
			string ArticleDate = "";
			string ArticleEditTime = "";
            string SortCaption = "";
			string SortFolder = "";
			string PicUrl="";
            string Description = "";

            string WebIndexUrl = CMS.Config.Web.WebIndexUrl;
            string ImgIndexUrl = CMS.Config.Img.ImgIndexUrl;

			
			
			bool issj=false; //是否要提取时间
			// Each flag is set only when the loop template contains the matching placeholder. It
			// decides both which columns are read and which replacements run for each row.
			if(TempXHT.IndexOf("{#UpdateTime#}")>-1 || TempXHT.IndexOf("{#AddTime#}")>-1) issj=true;
			bool issc=false; //是否要提取栏目
			if(TempXHT.IndexOf("{#Caption#}")>-1) issc=true;
			bool isImg=false; //是否要提取图片
			// The ImgNews filter is applied only when the template shows a picture. "4" selects
			// ImgNews>0, and any other value gives an exact match such as " and ImgNews=1".
			if(TempXHT.IndexOf("{#PicUrl#}")>-1)
			{
				isImg=true;
				if(ImgNews=="4")
					ImgNews=" and ImgNews>0" ; //图片文章
				else 
					ImgNews=" and ImgNews="+ImgNews;
			}
			else ImgNews="";//不要图片

			bool isContent=false; //是否要提取内容
			if(TempXHT.IndexOf("{#Content#}")>-1) isContent=true;
            bool isDescription = false; //是否要提取内容
            if (TempXHT.IndexOf("{#Description#}") > -1) isDescription = true;

			string myWhere="";
			if(SortID >0)//取所有子栏目
			{
				// The first character of the GetMySort result is dropped. A remaining list with a
				// comma becomes an IN clause, and a single id becomes an equality.
				myWhere=CMS.Business.comm.SortSet.GetMySort(SortID.ToString()).Substring(1); //去掉多余的,号
				if(myWhere.IndexOf(',')>0) myWhere=" and xn_Article.SortID in ("+myWhere+")";
				else myWhere=" and xn_Article.SortID="+myWhere;
			}

			// A bare column such as "AddTime desc" becomes "xn_Article.AddTime desc". Text
			// containing "(" or "." is left as it is.
			if(Order.IndexOf("(")<0 && Order.IndexOf(".")<0) Order="xn_Article."+Order;//排序字段加"xn_Article."
            //取得条数和查询条件
			string CommandString = "select top " + count.ToString() + " xn_Article.Title, xn_Article.HtmlUrl, xn_Article.PicUrl, xn_Article.AddTime, xn_Article.UpdateTime, xn_Article.Content, xn_Article.Description";
			
			if(issc)
				CommandString+=", xn_Sort.Caption, xn_Sort.Folder";
			CommandString+=" from [xn_Article]";
		
			// The category table is listed only when captions are needed, together with the join
			// condition added below.
			if(issc)
				CommandString+=", [xn_Sort]";
			
			CommandString=CommandString+" where xn_Article.Hide=0"+myWhere+ImgNews;
			if(Where!="") //有参数Where 
			{
				// A Where without "." gets the article table prefix, so "Hits>5" becomes
				// "xn_Article.Hits>5".
				if(Where.IndexOf(".")<0) Where="xn_Article."+Where; //字段名处理
				CommandString=CommandString+" and "+Where;
			}

			if(issc) //连接 xn_Sort
				CommandString+=" and xn_Sort.id=xn_Article.SortID";

			CommandString=CommandString+" order by " +Order;

			SqlCommand comm = new SqlCommand(CommandString,conn);
			SqlDataReader reader=comm.ExecuteReader();
			int i;
			string ps;


			// At most count rows are read; fewer rows end the loop early.
			for(i=0;i<count;i++)
			{
				if(!reader.Read()) break;//不够条数直接退出

				ArticleTitle=reader["Title"].ToString(); //标题
				ArticleUrl=page.ResolveUrl(reader["HtmlUrl"].ToString());//文章地址
				
				if(issj)
				{
					DateTime nDateTime=Convert.ToDateTime(reader["UpdateTime"]);
					ArticleEditTime=nDateTime.ToString("yyyy-MM-dd"); //格式化显示
					// Dates are formatted as yyyy-MM-dd, so the time of day is not shown.
					ArticleDate=(Convert.ToDateTime(reader["AddTime"])).ToString("yyyy-MM-dd");
				}

				if(isContent)
				{
					ArticleContent=reader["Content"].ToString(); //内容
					ArticleContent=TextSet.HtmlCode2Text(ArticleContent,ContentLength);
				}

				if(issc)
				{
					SortCaption=reader["Caption"].ToString();
					SortFolder=page.ResolveUrl(reader["Folder"].ToString());
				}

				if(isImg)
					PicUrl=reader["PicUrl"].ToString();
                if (isDescription)
                    Description = reader["Description"].ToString();

				// Each row starts from a fresh copy of the loop template. {#Folder#} is filled
				// only when {#Caption#} is also present, since both depend on the category join.
				ps=TempXHT; //临时模板
				ps= ps.Replace("{#Title#}",ArticleTitle);
				if(issj)
				{
					ps=ps.Replace("{#UpdateTime#}",ArticleEditTime);
					ps=ps.Replace("{#AddTime#}",ArticleDate);
				}
					
				// Resolved article and category paths are prefixed with the site root URL, and
				// pictures with the image root URL.
				ps=ps.Replace("{#HtmlUrl#}",WebIndexUrl+ArticleUrl);

				if(issc)
				{
					ps=ps.Replace("{#Caption#}",SortCaption);
					ps=ps.Replace("{#Folder#}",WebIndexUrl + SortFolder);
				}
				if(isImg)
					ps=ps.Replace("{#PicUrl#}",ImgIndexUrl + PicUrl);
				if(isContent)
					ps=ps.Replace("{#Content#}",ArticleContent);
                if (isDescription)
                    ps = ps.Replace("{#Description#}", Description);

				TempXHTArr.Append(ps);//循环模板叠加
			}
			
			reader.Close();
			reader.Dispose();
			comm.Dispose();

			string ss=TempXHTArr.ToString();
			// An empty result returns "" without the outer template parts, so an empty list leaves
			// no wrapper markup.
			if(ss!="")  //如果有数据加上最大头模板
				ss=TempBigL+ss+TempBigR;

			return ss;
		}
		/// <summary>
		/// 取得无缝滚动字符串
		/// </summary>
		/// <param name="SortID">栏目ID,0=所有栏目</param>
		/// <param name="count">取草文章数量</param>
		/// <param name="Where">查询条件</param>
		///<param name="Order">排序方法</param>
		///<param name="ImgNews">图片 1=带图片栏目 4=带图片文章</param>
		///<param name="templetName">模板文件名(不用带路径)</param>
		///<param name="iframeW">iframeW宽</param>
		///<param name="iframeH">高</param>
		///<param name="imgW">图片宽</param>
		///<param name="imgH">高</param>
		/// <param name="conn"></param>
		/// <param name="page"></param>
		///<returns></returns>
        public static string GetXHTX(int SortID, int count, string Where, string Order, string ImgNews, string templetName, int iframeW, int iframeH, int imgW, int imgH, ref SqlConnection conn, System.Web.UI.Page page)
		{
			string Charset = CMS.Config.Web.GetCharset();
            
			string beyondImgPath = page.ResolveUrl(CMS.Config.Img.BeyondPicPath);
			string beyondTxPath=beyondImgPath+"/tx";
			FileSet.CreateDirectory(beyondTxPath);
			// Keeps the template name up to and including its last dot, so "roll.htm" gives
			// ".../tx/roll." and the files become "roll.js" and "roll.html". A name without a dot
			// gives ".../tx/js" and ".../tx/html".
			beyondTxPath = beyondTxPath+ "/" + templetName.Substring(0,templetName.LastIndexOf('.')+1);

			// The script writes an iframe sized iframeW by iframeH that loads the generated HTML
			// file.
			string jsContent="document.writeln('<iframe frameborder=\"0\" width=\"" + iframeW + "\" height=\"" + iframeH + "\" scrolling=\"No\" src=\"" + beyondTxPath + "html\"></iframe>');";
			FileSet.WriteTextFile(beyondTxPath + "js",jsContent,Charset);

			string html=FileSet.GetTextFile(CMS.Config.Img.TempletPath+"/" + templetName,Charset);
			

			string ArticleTitle = "";
			string ArticleUrl = "";
			string ImgUrl="";
			// Unlike GetSortArtList, the picture filter is always applied here.
			if(ImgNews=="4") ImgNews="ImgNews>0" ; //图片文章
			else ImgNews="ImgNews=" + ImgNews;
			

			string myWhere="";
			if(SortID >0)//取所有子栏目
			{
				myWhere=CMS.Business.comm.SortSet.GetMySort(SortID.ToString()).Substring(1); //去掉多余的,号
				if(myWhere.IndexOf(',')>0) myWhere=" and SortID in ("+myWhere+")";
				else myWhere=" and SortID="+myWhere;
			}
			else myWhere="";

			if(Order.IndexOf("(")<0 && Order.IndexOf(".")<0) Order="xn_Article."+Order;//排序字段加"xn_Article."

			//取得条数和查询条件
			string CommandString = "Select Top " + count.ToString() + " id, Title, HtmlUrl, PicUrl From [xn_Article] Where Hide=0 and " + ImgNews + myWhere;
			if(Where!="") //有参数Where 
				CommandString=CommandString+" and "+Where;
			CommandString=CommandString+" Order By "+Order;

			SqlCommand comm = new SqlCommand(CommandString,conn);
			SqlDataReader reader=comm.ExecuteReader();

			int i;

			// i starts at 1, so the first row fills {$Title1$}, {$HtmlUrl1$} and {$PicUrl1$}.
			// Numbered placeholders past the last row stay in the HTML.
			for(i=1;i<count+1;i++)
			{
				if(!reader.Read()) break;//不够条数直接退出

				ArticleTitle=reader["Title"].ToString(); //标题
				ArticleUrl =page.ResolveUrl(reader["HtmlUrl"].ToString());//文章地址
				ImgUrl=reader["PicUrl"].ToString();

                //生成符合比例的缩略图，*_i.jpg
                ImgUrl = ImageSet.GetImageUrlFromThumbnail(ImgUrl);
                // The thumbnail name adds "_i" before the extension, so "/up/a.jpg" gives
                // "/up/a_i.jpg". MakeThumbnail runs only when File.Exists reports no file at that
                // path.
                string to = ImgUrl.Insert(ImgUrl.LastIndexOf('.'), "_i");
                if (!File.Exists(to))
                {
                    ImageSet.MakeThumbnail(FileSet.GetMapPath(ImgUrl), FileSet.GetMapPath(to), imgW, imgH, 3);
                }

				html=html.Replace("{$Title"+i.ToString()+"$}",ArticleTitle);
					
			    html=html.Replace("{$HtmlUrl"+i.ToString()+"$}",CMS.Config.Web.WebIndexUrl+ArticleUrl);
					
                html = html.Replace("{$PicUrl" + i.ToString() + "$}", CMS.Config.Img.ImgIndexUrl + to);
			}
			
			reader.Close();
			reader.Dispose();
			comm.Dispose();

			// The HTML file is written after all rows are filled. The returned tag loads the
			// script file, which embeds this HTML through the iframe.
			FileSet.WriteTextFile(beyondTxPath + "html",html,Charset);
			jsContent="<script src=\"" + beyondTxPath + "js\" type=\"text/javascript\"></script>";

			return jsContent;
		}
		/// <summary>
		/// 链接 文章
		/// </summary>
		/// <param name="SortID">栏目ID,0=所有栏目</param>
		/// <param name="count">取草文章数量</param>
		/// <param name="Where">查询条件</param>
		///<param name="Order">排序方法</param>
		///<param name="ImgNews">图片 1=带图片栏目 2=推荐栏目 3=图文栏目  4=带图片文章</param>
		///<param name="ContentLength">内容长度</param>
		///<param name="TempBigL">大模板左部分</param>
		///<param name="TempBigR">大模板右部分</param>
		///<param name="TempXHT">循环模板</param>
		///<param name="conn">数据库连接</param>
		///<returns></returns>
		public static string GetAboutArtList(int SortID,int count, string Where, string Order, string ImgNews, int ContentLength, string TempBigL, string TempBigR, string TempXHT,string AriticleID,string Keywords, ref SqlConnection conn, System.Web.UI.Page page)
		{
			// Follows the same steps as GetSortArtList and adds a keyword filter before the ORDER
			// BY.
			System.Text.StringBuilder TempXHTArr = new System.Text.StringBuilder(); //存储临时循环模板
			string ArticleUrl = "";
			string ArticleTitle = "";
			string ArticleContent = "";
			string ArticleDate = "";
			string ArticleEditTime = "";
            string SortCaption = "";
			string SortFolder = "";
			string PicUrl="";
            string Description = "";

            string WebIndexUrl = CMS.Config.Web.WebIndexUrl;
            string ImgIndexUrl = CMS.Config.Img.ImgIndexUrl;
			
			bool issj=false; //是否要提取时间
			if(TempXHT.IndexOf("{#UpdateTime#}")>-1 || TempXHT.IndexOf("{#AddTime#}")>-1) issj=true;
			bool issc=false; //是否要提取栏目
			if(TempXHT.IndexOf("{#Caption#}")>-1) issc=true;
			bool isImg=false; //是否要提取图片
			if(TempXHT.IndexOf("{#PicUrl#}")>-1)
			{
				isImg=true;
				if(ImgNews=="4")
					ImgNews=" and ImgNews>0" ; //图片文章
				else 
					ImgNews=" and ImgNews="+ImgNews;
			}
			else ImgNews="";//不要图片

			bool isContent=false; //是否要提取内容
			if(TempXHT.IndexOf("{#Content#}")>-1) isContent=true;
            bool isDescription = false; //是否要提取内容
            if (TempXHT.IndexOf("{#Description#}") > -1) isDescription = true;

			string myWhere="";
			if(SortID >0)//取所有子栏目
			{
				myWhere=CMS.Business.comm.SortSet.GetMySort(SortID.ToString()).Substring(1); //去掉多余的,号
				if(myWhere.IndexOf(',')>0) myWhere=" and xn_Article.SortID in ("+myWhere+")";
				else myWhere=" and xn_Article.SortID="+myWhere;
			}

            if (Order.IndexOf("(") < 0 && Order.IndexOf(".") < 0) Order = "xn_Article." + Order;//排序字段加"xn_Article."
			//取得条数和查询条件
			string CommandString = "select top " + count.ToString() + " xn_Article.Title, xn_Article.HtmlUrl, xn_Article.PicUrl, xn_Article.AddTime, xn_Article.UpdateTime, xn_Article.Content, xn_Article.Description";
			
			if(issc)
				CommandString+=", xn_Sort.Caption, xn_Sort.Folder";
			CommandString+=" from [xn_Article]";
		
			if(issc)
				CommandString+=", [xn_Sort]";
			
			CommandString=CommandString+" where xn_Article.Hide=0"+myWhere+ImgNews;

            if (Where != "") //有参数Where 
            {
                if (Where.IndexOf(".") < 0) Where = "xn_Article." + Where; //字段名处理
                CommandString = CommandString + " and " + Where;
            }
			if(issc) //连接 xn_Sort
				CommandString+=" and xn_Sort.id=xn_Article.SortID";

            //增加关键词查询
            bool hasAriticleID = false;
            if (!string.IsNullOrEmpty(Keywords))
            {
                // Keywords is split at commas and at most four pieces are used. A piece longer
                // than three characters is cut to its third and fourth characters, so "abcdef"
                // searches for "cd".
                string[] ks = Keywords.Split(',');
                string keystr = "";
                for (int n = 0; n < ks.Length; n++)// 限4个关键词查询
                {
                    if (n > 3) break;
                    if (ks[n].Length > 3) ks[n] = ks[n].Substring(2, 2);
                    // Single quotes are doubled so each keyword stays inside its SQL string
                    // literal.
                    keystr += " or xn_Article.Keywords like '%" + ks[n].Replace("'", "''") + "%'";

                }
                if (keystr != "")
                {
                    // Substring(4) removes the leading " or ", so "a,b" gives "xn_Article.Keywords
                    // like '%a%' or xn_Article.Keywords like '%b%'".
                    keystr = keystr.Substring(4);
                    // The current article is excluded through a parameter, which is added below
                    // only when this clause exists; a null AriticleID is sent as DBNull.
                    CommandString = CommandString + " and xn_Article.ID<>@AriticleID and (" + keystr + ")";
                    hasAriticleID = true;
                }
            }
            
			CommandString=CommandString+" order by " +Order;

			SqlCommand comm = new SqlCommand(CommandString,conn);
			if (hasAriticleID)
				comm.Parameters.AddWithValue("@AriticleID", (object)AriticleID ?? DBNull.Value);
			SqlDataReader reader=comm.ExecuteReader();
			int i;
			string ps;


			for(i=0;i<count;i++)
			{
				if(!reader.Read()) break;//不够条数直接退出

				ArticleTitle=reader["Title"].ToString(); //标题
				ArticleUrl=page.ResolveUrl(reader["HtmlUrl"].ToString());//文章地址
				
				if(issj)
				{
					DateTime nDateTime=Convert.ToDateTime(reader["UpdateTime"]);
					ArticleEditTime=nDateTime.ToString("yyyy-MM-dd"); //格式化显示
					ArticleDate=(Convert.ToDateTime(reader["AddTime"])).ToString("yyyy-MM-dd");
				}

				if(isContent)
				{
					ArticleContent=reader["Content"].ToString(); //内容
					ArticleContent=TextSet.HtmlCode2Text(ArticleContent,ContentLength);
				}

				if(issc)
				{
					SortCaption=reader["Caption"].ToString();
					SortFolder=page.ResolveUrl(reader["Folder"].ToString());
				}

				if(isImg)
					PicUrl=reader["PicUrl"].ToString();
                if (isDescription)
                    Description = reader["Description"].ToString();

				ps=TempXHT; //临时模板
				ps= ps.Replace("{#Title#}",ArticleTitle);
				if(issj)
				{
					ps=ps.Replace("{#UpdateTime#}",ArticleEditTime);
					ps=ps.Replace("{#AddTime#}",ArticleDate);
				}
					
				ps=ps.Replace("{#HtmlUrl#}",WebIndexUrl+ArticleUrl);

				if(issc)
				{
					ps=ps.Replace("{#Caption#}",SortCaption);
					ps=ps.Replace("{#Folder#}",WebIndexUrl + SortFolder);
				}
				if(isImg)
					ps=ps.Replace("{#PicUrl#}",ImgIndexUrl + PicUrl);
				if(isContent)
					ps=ps.Replace("{#Content#}",ArticleContent);
                if (isDescription)
                    ps = ps.Replace("{#Description#}", Description);

				TempXHTArr.Append(ps);//循环模板叠加
			}
			
			reader.Close();
			reader.Dispose();
			comm.Dispose();

			string ss=TempXHTArr.ToString();
			if(ss!="")  //如果有数据加上最大头模板
				ss=TempBigL+ss+TempBigR;

			return ss;
		}
	}
}
