using System;
using System.Data.SqlClient;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using CMS.Config;
using rallarix.fun;
using CMS.Business.comm;

/// <summary>
/// Lists the direct children of one category. When the query string names a leaf child, it deletes
/// that child first, all on one connection opened on the first load.
/// </summary>
public class xn_sort_list : System.Web.UI.Page
{
	protected HtmlForm		form1;
	protected Label			lab_PageTitle;
	protected Literal		lit_Navigation;
	protected Literal		Lit_SortList;

	private SqlConnection	conn;//database connection
	
	private string			ParentID;		//parent category ID
	private string			SortID;			//category ID
	private string			Caption;		//category name
	private string			ChildCount;		//number of child categories

	private string			delSortID;		//ID of the category to delete

	private string			info_Content;

	protected void Page_Load(object sender, System.EventArgs e)
	{
		//go to the login page when the user is not logged in
		if (UserID.GetUserID() == "0")
		{
			// Redirect(string) ends the response, so init is never reached without a login.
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
		// Deletion and listing happen only on a first load. Postbacks re-read the IDs but render
		// nothing new.
		if (!Page.IsPostBack)
		{
			//open the database
			conn = new SqlConnection(DB.ConnectionString);
			// InitSort and GetSortList both use this field, so it must be open before them and
			// closed only after both.
			conn.Open();

			//initialize the category
			InitSort();

			//get the category list
			Lit_SortList.Text = GetSortList();

			//close the database
			conn.Close();
			conn.Dispose();

			//page title
			lab_PageTitle.Text = "[" + Caption + "]下属栏目管理";
			//navigation links
			lit_Navigation.Text = GetNavigation();
		}

		return 0;
	}

	/// <summary>
	/// Builds the navigation links
	/// </summary>
	/// <returns></returns>
	private string GetNavigation()
	{
		string Data_Navigation = "";

		Data_Navigation += "<strong>管理导航：</strong>";

		//root category
		Data_Navigation += "<a href=\"sort_list.aspx\">根栏目管理</a> |";

		//parent category
		if (Convert.ToInt32(ParentID) > 0)
		{
			Data_Navigation += " <a href=\"sort_list.aspx?id=" + ParentID + "\">父栏目管理</a> |";
		}
		//add a category
		Data_Navigation += " <a href=\"sort_edit.aspx?id=" + SortID + "\">添加新栏目</a>";

		return Data_Navigation;
	}

	/// <summary>
	/// Initializes the category and deletes the selected one
	/// </summary>
	/// <returns></returns>
	private int InitSort()
	{
		// Returns 0 after loading the category, 1 when a delete is refused because of children,
		// and 2 after any delete request. The shown category is loaded in every case.
		string	sql;//sql text
		bool	result;//result of the operation

		sql = "select Caption, ParentID, ChildCount from [xn_Sort] where id=@id";
		SqlCommand comm = new SqlCommand(sql, conn);
		comm.Parameters.AddWithValue("@id", SortID);
		SqlDataReader dr = comm.ExecuteReader();
		if (dr.Read())
		{
			Caption=dr["Caption"].ToString();
			ParentID=dr["ParentID"].ToString();
			ChildCount=dr["ChildCount"].ToString();
			result=true;
		}
		else
		{
			result=false;
		}
		dr.Close();
		if (result)
		{
			//a category was chosen for deletion
			if (delSortID != "0")
			{
				string delCaption="";
				string delParentID="0";
				string delChildCount="0";
				sql="select Caption, ParentID, ChildCount from [xn_Sort] where id=@id";
				comm.CommandText=sql;
				// Cleared so @id now binds to the category being deleted instead of the shown one.
				comm.Parameters.Clear();
				comm.Parameters.AddWithValue("@id", delSortID);
				dr = comm.ExecuteReader();
				if(dr.Read())
				{
					delCaption=dr["Caption"].ToString();
					delParentID=dr["ParentID"].ToString();
					delChildCount=dr["ChildCount"].ToString();
					result=true;
				}
				else
				{
					result=false;
				}
				dr.Close();
				if(result)
				{
					// Only leaf categories are removed. ChildCount is compared as text, so it must
					// read exactly "0".
					if (delChildCount == "0")
					{
						sql = "delete [xn_Sort] where id=@id";
						comm.CommandText = sql;
						comm.ExecuteNonQuery();

						// Keeps the parent's child count in step with the removed row.
						sql="update [xn_Sort] set ChildCount=ChildCount-1 where id=@ParentID";
						comm.CommandText = sql;
						comm.Parameters.AddWithValue("@ParentID", delParentID);
						comm.ExecuteNonQuery();

						// @id is still bound to delSortID here, so only the articles of the
						// removed category are deleted.
						sql = "delete from [xn_Article] where SortID=@id";
						comm.CommandText = sql;
						comm.ExecuteNonQuery();
					}
					else
					{
						info_Content="[" + delCaption + "] 类包含子栏目，请逐次删除子栏目！";
						Info.Alert(info_Content, Page);
						dr.Dispose();
						comm.Dispose();
						// Returning early skips the disposal at the end, so it is done here.
						return 1;
					}
					info_Content = "成功删除 [" + delCaption + "] 类！";
					Info.Alert(info_Content, Page);
				}
				dr.Dispose();
				comm.Dispose();
				return 2;
			}
		}
		//the category does not exist: use the root category, create it when missing
		else
		{
			// The root is the row with ParentID -1. If several exist, the first one read is used.
			sql = "select id, Caption, ParentID, Pew, ChildCount, Depth from [xn_Sort] where ParentID=-1";
			comm.CommandText = sql;
			dr = comm.ExecuteReader();
			if (dr.Read())
			{
				Caption = dr["Caption"].ToString();
				ParentID = dr["ParentID"].ToString();
				SortID = dr["id"].ToString();
				result=true;
			}
			else
			{
				result=false;
			}
			dr.Close();

			if (!result)
			{
				// The new root's id is unknown after the insert, so it is selected again by
				// ParentID -1.
				sql = "insert into [xn_Sort] (Caption, ParentID, Pew, ChildCount, Depth) " +
				"values ('根栏目', -1, 1, 0, 0)";
				comm.CommandText = sql;
				comm.ExecuteNonQuery();

				//the new root is the category shown
				comm.CommandText = "select id from [xn_Sort] where ParentID=-1";
				dr = comm.ExecuteReader();
				if (dr.Read())
				{
					SortID = dr["id"].ToString();
				}
				dr.Close();
				Caption = "根栏目";
				ParentID = "-1";
			}
		}
		dr.Dispose();
		comm.Dispose();
		return 0;
	}

	/// <summary>
	/// Gets the IDs from the query string
	/// </summary>
	/// <returns></returns>
	private int GetID()
	{
		//category ID
		SortID = QueryStringSet.GetInt("id");
		//category to delete
		delSortID = QueryStringSet.GetInt("del");

		return 0;
	}

	/// <summary>
	/// Gets the category list
	/// </summary>
	/// <returns></returns>
	private string GetSortList()
	{
		// Builds one table row per child, ordered by Pew. The first row gets the "odd" class.
		string Data_SortList="";//category list html
		string themeid="0",caption,folder,updatetime;
		bool FoundColor_Flag=true;//alternating row flag

		string sql = "select id, Caption, Folder, UpdateTime from [xn_Sort] where ParentID=@ParentID order by Pew";
		SqlCommand comm=new SqlCommand(sql, conn);
		comm.Parameters.AddWithValue("@ParentID", SortID);
		SqlDataReader dr = comm.ExecuteReader();
		while (dr.Read())
		{
			themeid = dr["id"].ToString();
			caption = dr["Caption"].ToString();
			folder=dr["Folder"].ToString();
			updatetime = dr["UpdateTime"].ToString();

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
			Data_SortList += "<td>" + themeid + "</td>";
			Data_SortList += "<td>";
			
				Data_SortList+="<a href=\"sort_list.aspx?id=" + themeid + "\">" + caption + "</a></td>";

				Data_SortList+="<td><a href=\"" + this.ResolveUrl(folder) + "\" target=\"_blank\">" + folder + "</a></td>";

				// The caption sits in a JavaScript string inside an onclick attribute. It is
				// HTML-decoded, then JavaScript-encoded, then attribute-encoded, in that order.
				Data_SortList+="<td><a href=\"sort_edit.aspx?id=" + themeid + "&amp;edit=1\" class=\"an\">修改</a> "
					+"<a onclick=\"if(window.confirm('你确定要删除栏目[" + HttpUtility.HtmlAttributeEncode(HttpUtility.JavaScriptStringEncode(HttpUtility.HtmlDecode(caption))) + "]么？这将删除此栏目所有的文章，这之前最好先转移此栏目下的文章到另外的栏目!')){window.location.href='sort_list.aspx?id=" + SortID + "&del=" + themeid + "'};\" class=\"an\">删除</a></td>";

				Data_SortList+="<td>" + updatetime + "</td>";

			Data_SortList += "</tr>";
		}
		dr.Close();
		dr.Dispose();
		// themeid keeps "0" only when no child row was read. The category is then a leaf, and its
		// stored ChildCount is reset to 0 to match.
		if (themeid == "0")
		{               
			Data_SortList += "<tr><td colspan=\"5\">已是叶子类，可以在本类下添加子类</td></tr>";
			sql = "update [xn_Sort] set ChildCount=0 where id=@id";
			comm.CommandText = sql;
			// @ParentID is still in the collection. @id is added because this update names it.
			comm.Parameters.AddWithValue("@id", SortID);
			comm.ExecuteNonQuery();
		}
		comm.Dispose();
		return Data_SortList;
	}
}
