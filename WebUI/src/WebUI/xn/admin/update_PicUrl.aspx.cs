/*
 * Walks [xn_Article] downward in batches of 50 IDs. For each row it takes the first entry of
 * AllPicUrl, makes a 160x160 thumbnail, and either saves it with ImgNews or deletes the article
 * when no thumbnail comes back. Page_Load fills the shared ArticleID and PicUrl fields before each
 * SetImgNews call, and SetImgNews writes through its own connection while the reader stays open.
 * Afterwards the page writes a six-second countdown that reloads it with id lowered by 50, until
 * id falls below 1.
 */
using System;
using System.Data.SqlClient;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using rallarix.fun;
using CMS.Config;

namespace WebUI.xn.admin
{
	public class update_PicUrl : System.Web.UI.Page
	{
		private SqlConnection	conn;
		private SqlCommand		comm;
		private SqlDataReader	dr;
		private string			sql;

		private string			ArticleID;			//article ID
		private string			PicUrl;				//picture path
		private string			AllPicUrl;			//all picture paths
		private string			Content;			//article content

		protected HtmlForm		form1;

		/// <summary>
		/// Page load event
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		protected void Page_Load(object sender, EventArgs e)
		{
			//article ID passed in the query string
			int ID = 0; 
			if (Request.QueryString["id"] != null)
			{
				// A missing id leaves ID at 0, which ends the run below, while a non-numeric value
				// makes Convert.ToInt32 throw.
				ID = Convert.ToInt32(Request.QueryString["id"]);
			}

			//no ID, nothing to do
			if (ID < 1)
			{
				// Returning here writes no countdown script, and that is what stops the chain of
				// reloads.
				return;
			}

			conn = new SqlConnection(DB.ConnectionString);
			conn.Open();

			//read the next batch of articles and set
			//[AllPicUrl]--→[PicUrl],[ImgNews]
			sql = "select id, PicUrl, AllPicUrl, Content from [xn_Article] where ID<=@MaxID"
				+ " and ID>=@MinID"
				+ " order by id desc";
			comm = new SqlCommand(sql, conn);
			comm.Parameters.AddWithValue("@MaxID", ID);
			// The range is inclusive, so for id=1000 the batch is 1000 down to 951 and the next
			// page starts at 950.
			comm.Parameters.AddWithValue("@MinID", ID - 49);
			dr = comm.ExecuteReader();
			while (dr.Read())
			{
				ArticleID	= dr["id"].ToString();
				AllPicUrl	= dr["AllPicUrl"].ToString();
				if (AllPicUrl != "" && AllPicUrl != null)
				{
					int index = AllPicUrl.IndexOf(',');
					// When index > 0 the part before the first comma is used, so "a.jpg,b.jpg"
					// gives "a.jpg". A string with no comma, or one starting with a comma, is used
					// whole.
					if (index > 0)
					{
						PicUrl	=AllPicUrl.Substring(0, index);
					}
					else
					{
						PicUrl	= AllPicUrl;
					}
					//set PicUrl and ImgNews of the article
					SetImgNews();
				}
			}
			dr.Close();
			dr.Dispose();

			comm.Dispose();
			conn.Close();
			conn.Dispose();

			//write the html
			Response.Write("<h2>CPU休息6秒继续采集下一页...</h2>");
			Response.Write("<div id=\"s\"></div>");
			Response.Write("<script type=\"text/javascript\">\r\n");
			Response.Write("\tvar time = 6; //时间,秒\r\n");
			Response.Write("\tvar timer = null; //时间间隔ID\r\n");
			Response.Write("\tfunction Redirect()\r\n\r\n");
			Response.Write("\t{\r\n");
			Response.Write("\t    clearInterval(timer);\r\n");
			Response.Write("\t\twindow.location = \"update_PicUrl.aspx?id=" + (ID - 50).ToString() + "\";\r\n");
			Response.Write("\t}\r\n");
			Response.Write("\tvar i = 1;\r\n");
			Response.Write("\tfunction dis()\r\n");
			Response.Write("\t{\r\n");
			Response.Write("\t    if(i>=time){Redirect();}\r\n");
			Response.Write("\t\telse{document.getElementById(\"s\").innerHTML = \"剩余\" + (time - i) + \"秒\";}\r\n");
			Response.Write("\t\ti++;\r\n");
			Response.Write("\t}\r\n");
			Response.Write("\ttimer=setInterval(\"dis()\", 1000);//显示时间\r\n");
			Response.Write("</script>\r\n");
			Response.Flush();
		}

		/// <summary>
		/// Sets PicUrl and ImgNews of the article
		/// </summary>
		/// <returns></returns>
		private bool SetImgNews()
		{
			bool result = true;
			//thumbnail
			string ImgNews = "0";
			// GetResizeImg returns the new picture path and sets ImgNews through ref, and ImgNews
			// staying "0" marks a failed thumbnail.
			PicUrl = ImageSet.GetResizeImg(PicUrl, 160, 160, ref ImgNews);
			//update the database
			SqlConnection connection = new SqlConnection(DB.ConnectionString);
			connection.Open();
			if (ImgNews == "0" || PicUrl == "")//no thumbnail, delete the article
			{
				sql = "delete [xn_Article] where id=@id";
				result = false;
			}
			else//update the article
			{
				sql = "update [xn_Article] set ImgNews=@ImgNews, PicUrl=@PicUrl where id=@id";
			}

			SqlCommand command = new SqlCommand(sql, connection);
			command.Parameters.AddWithValue("@id", ArticleID);
			// The delete statement only takes @id, so the other two parameters are added for the
			// update alone.
			if (result)
			{
				command.Parameters.AddWithValue("@ImgNews", ImgNews);
				command.Parameters.AddWithValue("@PicUrl", PicUrl);
			}
			command.ExecuteNonQuery();
			command.Dispose();

			connection.Close();
			connection.Dispose();
			return result;
		}
	}
}
