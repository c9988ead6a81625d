/*
 * Lets an authorised user create or edit a CMS user account, with a checkbox for each permission
 * area, and hands all data work to bu_user_edit. Page_Load creates that object on every request
 * and resolves the IDs and checks the current user's rights before anything else. On first load
 * SetForm fills the controls, and on postback the save button passes the trimmed name, both
 * passwords and every checkbox state to Save. Results are reported through Info, as an info page
 * with follow-up links or as an alert.
 */
using System;
using System.Data.SqlClient;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;

using CMS.Business.xn.user;
using CMS.Business.xn.comm;
using CMS.Business.comm;
using rallarix.fun;

namespace WebUI.xn.user
{
	public class user_edit : System.Web.UI.Page
	{
		protected HtmlForm form1;
		protected Label lab_PageTitle;
		protected Label Label2;
		protected TextBox txt_UserName;
		protected Label Label4;
		protected TextBox txt_Password;
		protected Label lab_PasswordInfo;
		protected Label Label5;
		protected TextBox txt_Password2;
		protected Label Label1;
		protected CheckBox chk_User_Add;
		protected CheckBox chk_User_Edit;
		protected CheckBox chk_User_Del;
		protected CheckBox chk_UserSelf_Edit;
		protected CheckBox chk_Sort_Add;
		protected CheckBox chk_Sort_Edit;
		protected CheckBox chk_Sort_Del;
		protected CheckBox chk_Sort_Unite;
		protected CheckBox chk_One_Admin;
		protected CheckBox chk_Article_Add;
		protected CheckBox chk_Article_Edit;
		protected CheckBox chk_Article_Del;
		protected CheckBox chk_ArticleSelf_Edit;
		protected CheckBox chk_ArticleSelf_Del;
		protected CheckBox chk_GuestBook_Admin;
		protected CheckBox chk_Comment_Admin;
		protected CheckBox chk_Link_Admin;
		protected CheckBox chk_Collect_Admin;
		protected CheckBox chk_Create_Admin;
		protected CheckBox chk_Watermark_Admin;
		protected Button but_Save;

		#region Instance objects
		/// <summary>
		/// Assigned in Page_Load, which ASP.NET runs before postback events, so but_Save_Click can
		/// rely on GetID and the rights check having already run.
		/// </summary>
		bu_user_edit bu_user_edit;
		#endregion

		#region Constructor
		/// <summary>
		/// Constructor
		/// </summary>
		public user_edit()
		{
		}
		#endregion

		/// <summary>
		/// Page load event
		/// </summary>
		/// <returns></returns>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		protected void Page_Load(object sender, System.EventArgs e)
		{
			//create the business layer
			bu_user_edit = new bu_user_edit();
			//get the ID of the user to edit and of the current user
			bu_user_edit.GetID();

			//check that the current user has the right
			if(!bu_user_edit.IsHavePower())
			{
				Info.GoToInfoPage("用户管理出错","您不具有相应操作的权力!");
				// Returning keeps the form from being filled when the rights check fails.
				return;
			}

			//first load of the page
			if(!Page.IsPostBack)
			{
				// SetForm fills the heading, password hint, button, user name and checkboxes
				// through ref, and returns "0" on success or an error message otherwise.
				string result=bu_user_edit.SetForm(ref lab_PageTitle,ref lab_PasswordInfo,ref but_Save,ref txt_UserName,
					ref chk_User_Add,ref chk_User_Edit,ref chk_User_Del,ref chk_UserSelf_Edit,
					ref chk_Sort_Add,ref chk_Sort_Edit,ref chk_Sort_Del,ref chk_Sort_Unite,ref chk_One_Admin,
					ref chk_Article_Add,ref chk_Article_Edit,ref chk_Article_Del,ref chk_ArticleSelf_Edit,ref chk_ArticleSelf_Del,
					ref chk_GuestBook_Admin,ref chk_Comment_Admin,ref chk_Link_Admin,
					ref chk_Collect_Admin,ref chk_Create_Admin,ref chk_Watermark_Admin);
				if(result!="0")
				{
					Info.GoToInfoPage("用户管理出错",result);
					return;
				}
				else
				{
					// The browser title copies the heading that SetForm just wrote into
					// lab_PageTitle.
					Page.Title=lab_PageTitle.Text;
				}
			}
		}

		/// <summary>
		/// Click event of the save button
		/// </summary>
		/// <returns></returns>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		protected void but_Save_Click(object sender, System.EventArgs e)
		{
			//save the user
			string result=bu_user_edit.Save(txt_UserName.Text.Trim(),txt_Password.Text,txt_Password2.Text,
				chk_User_Add.Checked,chk_User_Edit.Checked,chk_User_Del.Checked,chk_UserSelf_Edit.Checked,
				chk_Sort_Add.Checked,chk_Sort_Edit.Checked,chk_Sort_Del.Checked,chk_Sort_Unite.Checked,chk_One_Admin.Checked,
				chk_Article_Add.Checked,chk_Article_Edit.Checked,chk_Article_Del.Checked,chk_ArticleSelf_Edit.Checked,chk_ArticleSelf_Del.Checked,
				chk_GuestBook_Admin.Checked,chk_Comment_Admin.Checked,chk_Link_Admin.Checked,
				chk_Collect_Admin.Checked,chk_Create_Admin.Checked,chk_Watermark_Admin.Checked);

			//an ID is returned when the user was saved
			if(TextSet.IsInteger(result))
			{
				// Save returns the user's ID on success, and that ID builds the link back to this
				// user's edit page below. Any non-integer result is treated as an error message.
				string info_Head="用户保存成功";
				string info_Content="成功保存用户["+txt_UserName.Text+"]";
				// Each follow-up link is appended after the message as a |url|caption pair.
				info_Content+="|user/user_edit.aspx|添加新用户";
				info_Content+="|user/user_edit.aspx?id="+result+"|返回修改用户信息";
				info_Content+="|user/user_list.aspx|返回用户列表";
				Info.GoToInfoPage(info_Head,info_Content);
			}
			else //otherwise it is an error message
			{
				// Errors are shown as an alert on this page instead of moving to the info page.
				Info.Alert(result,Page);
			}
		}
	}
}
