using System;
using System.Data.SqlClient;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using rallarix.fun;
using CMS.Config;
using CMS.Business.comm;

public class xn_sort_one_list : System.Web.UI.Page
{
	protected HtmlForm form1;
	protected Label lab_PageTitle;
	protected Literal Lit_SortList;

	private SqlConnection conn;//database connection

	private string delOneID;		//ID of the page to delete

	private string info_Content;

	protected void Page_Load(object sender, EventArgs e)
	{
		//go to the login page when the user is not logged in
		if (UserID.GetUserID() == "0")
		{
			this.Response.Redirect("../login.aspx");
		}
		//initialize the page
		init();
	}

	/// <summary>
	/// Initializes the page
	/// </summary>
	/// <returns></returns>
	private int init()
	{
		//get the IDs
		GetID();
		if (!Page.IsPostBack)
		{
			//open the database
			conn = new SqlConnection(DB.ConnectionString);
			conn.Open();

			//delete the selected page
			InitOne();

			//get the page list
			Lit_SortList.Text = GetSortList();

			//close the database
			conn.Close();
			conn.Dispose();
		}

		return 0;
	}

	/// <summary>
	/// Deletes the selected standalone page
	/// </summary>
	/// <returns></returns>
	private int InitOne()
	{
		string	sql;//sql text

		//a page was chosen for deletion
		if (delOneID != "0")
		{
			string	del_HtmlUrl		= "";	//html file of the page
			bool	result			= false;

			sql="select HtmlUrl from [xn_One] where id=@id";
			SqlCommand comm = new SqlCommand(sql, conn);
			comm.Parameters.AddWithValue("@id", delOneID);
			SqlDataReader dr = comm.ExecuteReader();
			if(dr.Read())
			{
				del_HtmlUrl	= dr["HtmlUrl"].ToString();
				result=true;
			}
			dr.Close();
			dr.Dispose();

			//delete only when the page exists
			if(result)
			{
				sql = "delete [xn_One] where id=@id";
				comm.CommandText = sql;
				comm.ExecuteNonQuery();

				//delete the html file
				FileSet.DeleteFile(del_HtmlUrl);
			}
			comm.Dispose();
			return 2;
		}
		return 0;
	}

	/// <summary>
	/// Gets the IDs from the query string
	/// </summary>
	/// <returns></returns>
	private int GetID()
	{
		//page to delete
		delOneID = QueryStringSet.GetInt("del");

		return 0;
	}

	/// <summary>
	/// Gets the list of standalone pages
	/// </summary>
	/// <returns></returns>
	private string GetSortList()
	{
		string Data_SortList="";//page list html
		string id,caption,htmlurl,onetemplet,updatetime;
		bool FoundColor_Flag=true;//alternating row flag

		string sql = "select id, Caption, HtmlUrl, OneTemplet, UpdateTime from [xn_One] order by UpdateTime desc";
		SqlCommand comm=new SqlCommand(sql, conn);
		SqlDataReader dr = comm.ExecuteReader();
		while (dr.Read())
		{
			id = dr["id"].ToString();
			caption = dr["Caption"].ToString();
			htmlurl=dr["HtmlUrl"].ToString();
			onetemplet = dr["OneTemplet"].ToString();
			updatetime= dr["UpdateTime"].ToString();

			//alternating row style
			if (FoundColor_Flag == true)
			{
				Data_SortList += "<tr class=\"odd\">";
			}
			else
			{
				Data_SortList += "<tr>";
			}
			FoundColor_Flag = !FoundColor_Flag;

			//row cells
			Data_SortList += "<td>" + id + "</td>";
			Data_SortList += "<td>";
			
			Data_SortList+="<a href=\"one_edit.aspx?id=" + id + "&amp;edit=1\">" + caption + "</a></td>";

			Data_SortList+="<td><a href=\"" + this.ResolveUrl(htmlurl) + "\" target=\"_blank\">" + htmlurl + "</a></td>";

			Data_SortList+="<td><a href=\"" + this.ResolveUrl(onetemplet) + "\" target=\"_blank\">" + onetemplet + "</a></td>";

			Data_SortList+="<td><a href=\"one_edit.aspx?id=" + id + "&amp;edit=1\" class=\"an\">修改</a> "
				+"<a onclick=\"if(window.confirm('你确定要删除独立页面[" + caption + "]么？')){window.location.href='one_list.aspx?del=" + id + "'};\" class=\"an\">删除</a></td>";

			Data_SortList+="<td>" + updatetime + "</td>";

			Data_SortList += "</tr>";
		}
		dr.Close();
		dr.Dispose();
		comm.Dispose();
		return Data_SortList;
	}
}
