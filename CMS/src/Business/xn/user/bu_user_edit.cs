/*
 * Backs a user add/edit page: it decides whether the current user may open the form, fills the
 * form's labels and permission checkboxes, and validates and stores the submitted user. The
 * constructor loads the editing user's record once into st_xn_User, and every rights check on the
 * editor reads that field. Edit_UserID starts null and is filled from the "id" query-string value
 * by GetID the first time IsHavePower, SetForm or Save needs it; "0" selects add mode, any other
 * value names the user being edited. SetForm returns "0" or a message text, while Save returns a
 * validation message or the Insert/Update result with "0" swapped for a message. Rights the editor
 * lacks are locked in the form by SetForm and, on save, held at the edited user's stored value by
 * AllowPower.
 */
using System.Web.UI;
using System.Web.UI.WebControls;

using rallarix.fun;
using CMS.Business.comm;
using CMS.Database.Operating;
using CMS.Database.Structure;

namespace CMS.Business.xn.user
{
    /// <summary>
    /// 用户编辑模块
    /// </summary>
    public class bu_user_edit
    {
        /// <summary>
        /// Record of the user doing the editing, loaded once in the constructor; every rights check
        /// on the editor reads it, while the user being edited is loaded separately where needed.
        /// </summary>
        private st_xn_User st_xn_User;
        /// <summary>
        /// Null until GetID runs; afterwards it holds the id query-string value, where "0" means a
        /// new user is being added and anything else is the ID of the user being edited.
        /// </summary>
        private string Edit_UserID;//编辑用户ID
        public bu_user_edit()
        {
            // Resolves the current user's ID and loads that user's record, which becomes the
            // editor whose rights gate everything in this class.
            string UserID = CMS.Business.comm.UserID.GetUserID();
            st_xn_User = op_xn_User.GetData(UserID);
            // Left null so that the first method needing the target ID reads it lazily through
            // GetID instead of the constructor touching the query string.
            Edit_UserID = null;
        }
        /// <summary>
        /// 获取ID
        /// </summary>
        /// <returns></returns>
        public string GetID()
        {
            // This is the only place Edit_UserID is taken from the request; the methods below call
            // GetID only while Edit_UserID is still null, so once it holds a value the query
            // string is not read again for this instance.
            Edit_UserID = rallarix.fun.QueryStringSet.GetInt("id");

            // Every caller in this class ignores this return value; GetID is used only for its
            // effect on Edit_UserID.
            return "0";
        }
        /// <summary>
        /// 是否具有权限
        /// </summary>
        /// <returns></returns>
        public bool IsHavePower()
        {
            bool isHavePower = false;
            // The target ID must be known before the add-or-edit decision below, so it is fetched
            // here if no earlier call did so.
            if (Edit_UserID == null)
            {
                GetID();
            }
            // Add mode needs only the User_Add right; example: id=0 with an editor holding
            // User_Add gives true, without it false.
            if (Edit_UserID == "0")
            {
                isHavePower = Power.IsHavePower(st_xn_User, "User_Add");
            }
            else
            {
                // Editing another user needs User_Edit; without it the editor can still pass when
                // the target is their own record and they hold UserSelf_Edit.
                isHavePower = Power.IsHavePower(st_xn_User, "User_Edit");
                if (isHavePower == false)
                {
                    // Plain string comparison of the editor's ID with the query-string ID;
                    // example: editor ID "7" opening id=7 falls back to UserSelf_Edit, while id=8
                    // stays false.
                    if (st_xn_User.ID == Edit_UserID)
                    {
                        isHavePower = Power.IsHavePower(st_xn_User, "UserSelf_Edit");
                    }
                }
            }
            return isHavePower;
        }
        /// <summary>
        /// 用户编辑表单
        /// </summary>
        /// <param name="lab_PageTitle"></param>
        /// <param name="lab_PasswordInfo"></param>
        /// <param name="but_Save"></param>
        /// <param name="txt_UserName"></param>
        /// <param name="chk_User_Add"></param>
        /// <param name="chk_User_Edit"></param>
        /// <param name="chk_User_Del"></param>
        /// <param name="chk_UserSelf_Edit"></param>
        /// <param name="chk_Sort_Add"></param>
        /// <param name="chk_Sort_Edit"></param>
        /// <param name="chk_Sort_Del"></param>
        /// <param name="chk_Sort_Unite"></param>
        /// <param name="chk_One_Admin"></param>
        /// <param name="chk_Article_Add"></param>
        /// <param name="chk_Article_Edit"></param>
        /// <param name="chk_Article_Del"></param>
        /// <param name="chk_ArticleSelf_Edit"></param>
        /// <param name="chk_ArticleSelf_Del"></param>
        /// <param name="chk_GuestBook_Admin"></param>
        /// <param name="chk_Comment_Admin"></param>
        /// <param name="chk_Link_Admin"></param>
        /// <param name="chk_Collect_Admin"></param>
        /// <param name="chk_Create_Admin"></param>
        /// <param name="chk_Watermark_Admin"></param>
        /// <returns></returns>
        public string SetForm(ref Label lab_PageTitle, ref Label lab_PasswordInfo, ref Button but_Save, ref TextBox txt_UserName, ref CheckBox chk_User_Add, ref CheckBox chk_User_Edit, ref CheckBox chk_User_Del, ref CheckBox chk_UserSelf_Edit, ref CheckBox chk_Sort_Add, ref CheckBox chk_Sort_Edit, ref CheckBox chk_Sort_Del, ref CheckBox chk_Sort_Unite, ref CheckBox chk_One_Admin, ref CheckBox chk_Article_Add, ref CheckBox chk_Article_Edit, ref CheckBox chk_Article_Del, ref CheckBox chk_ArticleSelf_Edit, ref CheckBox chk_ArticleSelf_Del, ref CheckBox chk_GuestBook_Admin, ref CheckBox chk_Comment_Admin, ref CheckBox chk_Link_Admin, ref CheckBox chk_Collect_Admin, ref CheckBox chk_Create_Admin, ref CheckBox chk_Watermark_Admin)
        {
            string result = "0";

            if (Edit_UserID == null)
            {
                // SetForm may be the first method called on a fresh instance, so it resolves the
                // target ID itself rather than relying on IsHavePower having run.
                GetID();
            }

            // System_Admin editors skip the locking below and keep every checkbox as the page set
            // it; any other editor gets each checkbox for a right they lack unchecked and
            // disabled, so it can't be granted from this form.
            if (Power.IsHavePower(st_xn_User, "System_Admin") == false)
            {
                #region 为空的为了增加权限的代码
                // Each block pairs one right name with its checkbox; the name must match the
                // string Save passes to AllowPower for that checkbox's value, or the lock here and
                // the filter on save would disagree.
                if (Power.IsHavePower(st_xn_User, "User_Add") == false)
                {
                    chk_User_Add.Checked = false;
                    chk_User_Add.Enabled = false;
                }
                if (Power.IsHavePower(st_xn_User, "User_Edit") == false)
                {
                    chk_User_Edit.Checked = false;
                    chk_User_Edit.Enabled = false;
                }
                if (Power.IsHavePower(st_xn_User, "User_Del") == false)
                {
                    chk_User_Del.Checked = false;
                    chk_User_Del.Enabled = false;
                }
                if (Power.IsHavePower(st_xn_User, "UserSelf_Edit") == false)
                {
                    chk_UserSelf_Edit.Checked = false;
                    chk_UserSelf_Edit.Enabled = false;
                }

                if (Power.IsHavePower(st_xn_User, "Sort_Add") == false)
                {
                    chk_Sort_Add.Checked = false;
                    chk_Sort_Add.Enabled = false;
                }
                if (Power.IsHavePower(st_xn_User, "Sort_Edit") == false)
                {
                    chk_Sort_Edit.Checked = false;
                    chk_Sort_Edit.Enabled = false;
                }
                if (Power.IsHavePower(st_xn_User, "Sort_Del") == false)
                {
                    chk_Sort_Del.Checked = false;
                    chk_Sort_Del.Enabled = false;
                }
                if (Power.IsHavePower(st_xn_User, "Sort_Unite") == false)
                {
                    chk_Sort_Unite.Checked = false;
                    chk_Sort_Unite.Enabled = false;
                }
                if (Power.IsHavePower(st_xn_User, "One_Admin") == false)
                {
                    chk_One_Admin.Checked = false;
                    chk_One_Admin.Enabled = false;
                }

                if (Power.IsHavePower(st_xn_User, "Article_Add") == false)
                {
                    chk_Article_Add.Checked = false;
                    chk_Article_Add.Enabled = false;
                }
                if (Power.IsHavePower(st_xn_User, "Article_Edit") == false)
                {
                    chk_Article_Edit.Checked = false;
                    chk_Article_Edit.Enabled = false;
                }
                if (Power.IsHavePower(st_xn_User, "Article_Del") == false)
                {
                    chk_Article_Del.Checked = false;
                    chk_Article_Del.Enabled = false;
                }
                if (Power.IsHavePower(st_xn_User, "ArticleSelf_Edit") == false)
                {
                    chk_ArticleSelf_Edit.Checked = false;
                    chk_ArticleSelf_Edit.Enabled = false;
                }
                if (Power.IsHavePower(st_xn_User, "ArticleSelf_Del") == false)
                {
                    chk_ArticleSelf_Del.Checked = false;
                    chk_ArticleSelf_Del.Enabled = false;
                }

                if (Power.IsHavePower(st_xn_User, "GuestBook_Admin") == false)
                {
                    chk_GuestBook_Admin.Checked = false;
                    chk_GuestBook_Admin.Enabled = false;
                }
                if (Power.IsHavePower(st_xn_User, "Comment_Admin") == false)
                {
                    chk_Comment_Admin.Checked = false;
                    chk_Comment_Admin.Enabled = false;
                }
                if (Power.IsHavePower(st_xn_User, "Link_Admin") == false)
                {
                    chk_Link_Admin.Checked = false;
                    chk_Link_Admin.Enabled = false;
                }
                if (Power.IsHavePower(st_xn_User, "Collect_Admin") == false)
                {
                    chk_Collect_Admin.Checked = false;
                    chk_Collect_Admin.Enabled = false;
                }
                if (Power.IsHavePower(st_xn_User, "Create_Admin") == false)
                {
                    chk_Create_Admin.Checked = false;
                    chk_Create_Admin.Enabled = false;
                }
                if (Power.IsHavePower(st_xn_User, "Watermark_Admin") == false)
                {
                    chk_Watermark_Admin.Checked = false;
                    chk_Watermark_Admin.Enabled = false;
                }
                #endregion
            }


            // Add mode changes only the labels and button text; the checkboxes keep their page
            // defaults apart from the locking above.
            if (Edit_UserID == "0")
            {
                lab_PageTitle.Text = "添加新用户";
                but_Save.Text = "确认添加";
                lab_PasswordInfo.Text = "密码请不要设置太过简单";
            }
            else
            {
                // Edit mode loads the target user by the query-string ID; this record is separate
                // from the editor record in st_xn_User.
                st_xn_User st_User = op_xn_User.GetData(Edit_UserID);
                // An ID with no matching record makes SetForm return an error text instead of "0",
                // leaving the labels unset and the checkboxes as the locking above left them.
                if (st_User == null)
                {
                    result = "不可识别的用户ID";
                }
                else
                {
                    lab_PageTitle.Text = "修改用户[" + st_User.UserName + "]信息";
                    but_Save.Text = "确认修改";
                    lab_PasswordInfo.Text = "不修改密码请留空";
                    // The existing user name is shown but disabled, so a user's name can't be
                    // changed through this form.
                    txt_UserName.Text = st_User.UserName;
                    txt_UserName.Enabled = false;

                    // Each checkbox now mirrors the target's stored right, overriding the
                    // unchecking done above; a locked checkbox therefore still shows a right the
                    // user already has, e.g. a Sort_Del holder opened by an editor without
                    // Sort_Del shows that box checked but disabled.
                    if (Power.IsHavePower(st_User, "User_Add"))
                    {
                        chk_User_Add.Checked = true;
                    }
                    else
                    {
                        chk_User_Add.Checked = false;
                    }
                    if (Power.IsHavePower(st_User, "User_Edit"))
                    {
                        chk_User_Edit.Checked = true;
                    }
                    else
                    {
                        chk_User_Edit.Checked = false;
                    }
                    if (Power.IsHavePower(st_User, "User_Del"))
                    {
                        chk_User_Del.Checked = true;
                    }
                    else
                    {
                        chk_User_Del.Checked = false;
                    }
                    if (Power.IsHavePower(st_User, "UserSelf_Edit"))
                    {
                        chk_UserSelf_Edit.Checked = true;
                    }
                    else
                    {
                        chk_UserSelf_Edit.Checked = false;
                    }

                    if (Power.IsHavePower(st_User, "Sort_Add"))
                    {
                        chk_Sort_Add.Checked = true;
                    }
                    else
                    {
                        chk_Sort_Add.Checked = false;
                    }
                    if (Power.IsHavePower(st_User, "Sort_Edit"))
                    {
                        chk_Sort_Edit.Checked = true;
                    }
                    else
                    {
                        chk_Sort_Edit.Checked = false;
                    }
                    if (Power.IsHavePower(st_User, "Sort_Del"))
                    {
                        chk_Sort_Del.Checked = true;
                    }
                    else
                    {
                        chk_Sort_Del.Checked = false;
                    }
                    if (Power.IsHavePower(st_User, "Sort_Unite"))
                    {
                        chk_Sort_Unite.Checked = true;
                    }
                    else
                    {
                        chk_Sort_Unite.Checked = false;
                    }
                    if (Power.IsHavePower(st_User, "One_Admin"))
                    {
                        chk_One_Admin.Checked = true;
                    }
                    else
                    {
                        chk_One_Admin.Checked = false;
                    }

                    if (Power.IsHavePower(st_User, "Article_Add"))
                    {
                        chk_Article_Add.Checked = true;
                    }
                    else
                    {
                        chk_Article_Add.Checked = false;
                    }
                    if (Power.IsHavePower(st_User, "Article_Edit"))
                    {
                        chk_Article_Edit.Checked = true;
                    }
                    else
                    {
                        chk_Article_Edit.Checked = false;
                    }
                    if (Power.IsHavePower(st_User, "Article_Del"))
                    {
                        chk_Article_Del.Checked = true;
                    }
                    else
                    {
                        chk_Article_Del.Checked = false;
                    }
                    if (Power.IsHavePower(st_User, "ArticleSelf_Edit"))
                    {
                        chk_ArticleSelf_Edit.Checked = true;
                    }
                    else
                    {
                        chk_ArticleSelf_Edit.Checked = false;
                    }
                    if (Power.IsHavePower(st_User, "ArticleSelf_Del"))
                    {
                        chk_ArticleSelf_Del.Checked = true;
                    }
                    else
                    {
                        chk_ArticleSelf_Del.Checked = false;
                    }

                    if (Power.IsHavePower(st_User, "GuestBook_Admin"))
                    {
                        chk_GuestBook_Admin.Checked = true;
                    }
                    else
                    {
                        chk_GuestBook_Admin.Checked = false;
                    }
                    if (Power.IsHavePower(st_User, "Comment_Admin"))
                    {
                        chk_Comment_Admin.Checked = true;
                    }
                    else
                    {
                        chk_Comment_Admin.Checked = false;
                    }
                    if (Power.IsHavePower(st_User, "Link_Admin"))
                    {
                        chk_Link_Admin.Checked = true;
                    }
                    else
                    {
                        chk_Link_Admin.Checked = false;
                    }
                    if (Power.IsHavePower(st_User, "Collect_Admin"))
                    {
                        chk_Collect_Admin.Checked = true;
                    }
                    else
                    {
                        chk_Collect_Admin.Checked = false;
                    }
                    if (Power.IsHavePower(st_User, "Create_Admin"))
                    {
                        chk_Create_Admin.Checked = true;
                    }
                    else
                    {
                        chk_Create_Admin.Checked = false;
                    }
                    if (Power.IsHavePower(st_User, "Watermark_Admin"))
                    {
                        chk_Watermark_Admin.Checked = true;
                    }
                    else
                    {
                        chk_Watermark_Admin.Checked = false;
                    }
                }
            }
            // "0" means the form was filled; any other value is a message for the page to show.
            return result;
        }
        /// <summary>
        /// 保存内容
        /// </summary>
        /// <param name="UserName"></param>
        /// <param name="Password"></param>
        /// <param name="Password2"></param>
        /// <param name="User_Add"></param>
        /// <param name="User_Edit"></param>
        /// <param name="User_Del"></param>
        /// <param name="UserSelf_Edit"></param>
        /// <param name="Sort_Add"></param>
        /// <param name="Sort_Edit"></param>
        /// <param name="Sort_Del"></param>
        /// <param name="Sort_Unite"></param>
        /// <param name="One_Admin"></param>
        /// <param name="Article_Add"></param>
        /// <param name="Article_Edit"></param>
        /// <param name="Article_Del"></param>
        /// <param name="ArticleSelf_Edit"></param>
        /// <param name="ArticleSelf_Del"></param>
        /// <param name="GuestBook_Admin"></param>
        /// <param name="Comment_Admin"></param>
        /// <param name="Link_Admin"></param>
        /// <param name="Collect_Admin"></param>
        /// <param name="Create_Admin"></param>
        /// <param name="Watermark_Admin"></param>
        /// <returns></returns>
        public string Save(string UserName, string Password, string Password2, bool User_Add, bool User_Edit, bool User_Del, bool UserSelf_Edit, bool Sort_Add, bool Sort_Edit, bool Sort_Del, bool Sort_Unite, bool One_Admin, bool Article_Add, bool Article_Edit, bool Article_Del, bool ArticleSelf_Edit, bool ArticleSelf_Del, bool GuestBook_Admin, bool Comment_Admin, bool Link_Admin, bool Collect_Admin, bool Create_Admin, bool Watermark_Admin)
        {
            string result = "0";
            // The target ID must be known first, since both the password rule and the
            // insert-or-update choice branch on add versus edit.
            if (Edit_UserID == null)
            {
                GetID();
            }

            #region 验证表单
            // Validation runs before any database access and returns the message of the first rule
            // that fails, so later rules are not reported together with it.
            if (UserName == "")
            {
                result = "用户名不可为空";
                return result;
            }
            // Example: a 51-character name is rejected, while exactly 50 characters passes.
            if (UserName.Length > 50)
            {
                result = "用户名长度不可超过50";
                return result;
            }

            // A password is required when adding; when editing it is checked only if one was
            // typed. Example: editing with Password "" and Password2 "x" passes, while adding with
            // the same values fails with the empty-password message.
            if (Edit_UserID == "0" || Password != "")
            {
                if (Password == "")
                {
                    result = "密码不可为空";
                    return result;
                }
                if (Password != Password2)
                {
                    result = "两次输入密码不一致";
                    return result;
                }
            }
            #endregion
            #region 组织要保存的用户权限
            // The edited user's stored record feeds AllowPower; it stays null when adding, and
            // GetData may also yield null for an unknown edit ID, in which case every right the
            // editor lacks becomes false.
            st_xn_User st_Old = null;
            if (Edit_UserID != "0")
            {
                st_Old = op_xn_User.GetData(Edit_UserID);
            }
            // Each submitted checkbox value is filtered: rights the editor may grant pass through,
            // the rest revert to the stored value, so a value posted for a right the editor lacks
            // has no effect.
            User_Add = AllowPower(st_Old, "User_Add", User_Add);
            User_Edit = AllowPower(st_Old, "User_Edit", User_Edit);
            User_Del = AllowPower(st_Old, "User_Del", User_Del);
            UserSelf_Edit = AllowPower(st_Old, "UserSelf_Edit", UserSelf_Edit);
            Sort_Add = AllowPower(st_Old, "Sort_Add", Sort_Add);
            Sort_Edit = AllowPower(st_Old, "Sort_Edit", Sort_Edit);
            Sort_Del = AllowPower(st_Old, "Sort_Del", Sort_Del);
            Sort_Unite = AllowPower(st_Old, "Sort_Unite", Sort_Unite);
            One_Admin = AllowPower(st_Old, "One_Admin", One_Admin);
            Article_Add = AllowPower(st_Old, "Article_Add", Article_Add);
            Article_Edit = AllowPower(st_Old, "Article_Edit", Article_Edit);
            Article_Del = AllowPower(st_Old, "Article_Del", Article_Del);
            ArticleSelf_Edit = AllowPower(st_Old, "ArticleSelf_Edit", ArticleSelf_Edit);
            ArticleSelf_Del = AllowPower(st_Old, "ArticleSelf_Del", ArticleSelf_Del);
            GuestBook_Admin = AllowPower(st_Old, "GuestBook_Admin", GuestBook_Admin);
            Comment_Admin = AllowPower(st_Old, "Comment_Admin", Comment_Admin);
            Link_Admin = AllowPower(st_Old, "Link_Admin", Link_Admin);
            Collect_Admin = AllowPower(st_Old, "Collect_Admin", Collect_Admin);
            Create_Admin = AllowPower(st_Old, "Create_Admin", Create_Admin);
            Watermark_Admin = AllowPower(st_Old, "Watermark_Admin", Watermark_Admin);

            // A new record is built from the form values rather than changing st_Old; it carries
            // the name, password, client IP and rights list.
            st_xn_User st_User = new st_xn_User();
            st_User.UserName = UserName;
            // An empty password is stored as null instead of hashing an empty string; only
            // non-empty input goes through MD5.GetMD5.
            st_User.Password = Password == "" ? null : MD5.GetMD5(Password);
            // AddIP is set from the client address on every save, edits included.
            st_User.AddIP = Remote.GetClientIP();
            // Rights are collected as a comma-separated list in the fixed order below, each
            // appended with a leading comma that is trimmed afterwards.
            st_User.Power = "";
            if (User_Add)
            {
                st_User.Power += ",User_Add";
            }
            if (User_Edit)
            {
                st_User.Power += ",User_Edit";
            }
            if (User_Del)
            {
                st_User.Power += ",User_Del";
            }
            if (UserSelf_Edit)
            {
                st_User.Power += ",UserSelf_Edit";
            }

            if (Sort_Add)
            {
                st_User.Power += ",Sort_Add";
            }
            if (Sort_Edit)
            {
                st_User.Power += ",Sort_Edit";
            }
            if (Sort_Del)
            {
                st_User.Power += ",Sort_Del";
            }
            if (Sort_Unite)
            {
                st_User.Power += ",Sort_Unite";
            }
            if (One_Admin)
            {
                st_User.Power += ",One_Admin";
            }
            if (Article_Add)
            {
                st_User.Power += ",Article_Add";
            }
            if (Article_Edit)
            {
                st_User.Power += ",Article_Edit";
            }
            if (Article_Del)
            {
                st_User.Power += ",Article_Del";
            }
            if (ArticleSelf_Edit)
            {
                st_User.Power += ",ArticleSelf_Edit";
            }
            if (ArticleSelf_Del)
            {
                st_User.Power += ",ArticleSelf_Del";
            }

            if (GuestBook_Admin)
            {
                st_User.Power += ",GuestBook_Admin";
            }
            if (Comment_Admin)
            {
                st_User.Power += ",Comment_Admin";
            }
            if (Link_Admin)
            {
                st_User.Power += ",Link_Admin";
            }
            if (Collect_Admin)
            {
                st_User.Power += ",Collect_Admin";
            }
            if (Create_Admin)
            {
                st_User.Power += ",Create_Admin";
            }
            if (Watermark_Admin)
            {
                st_User.Power += ",Watermark_Admin";
            }

            // The leading comma is removed. Example: User_Add and Sort_Edit allowed gives
            // ",User_Add,Sort_Edit", then "User_Add,Sort_Edit"; with nothing allowed Power stays
            // "", and Substring is skipped.
            if (st_User.Power != "")
            {
                st_User.Power = st_User.Power.Substring(1);
            }
            #endregion
            #region 执行添加或者修改用户
            // Add versus edit is decided again by Edit_UserID being exactly "0".
            if (Edit_UserID == "0")
            {
                // Insert's result is returned as is unless it is "0", which is turned into the
                // duplicate user name message.
                result = op_xn_User.Insert(st_User);
                if (result == "0")
                {
                    result = "此用户名已经存在";
                }
            }
            else
            {
                // Update receives the newly built record; a "0" result is turned into the failure
                // message, and any other value is returned unchanged.
                result = op_xn_User.Update(st_User);
                if (result == "0")
                {
                    result = "修改用户信息失败";
                }
            }
            #endregion
            return result;
        }

        /// <summary>
        /// 编辑者不具有的权限保持用户原有设置
        /// </summary>
        private bool AllowPower(st_xn_User st_Old, string PowerName, bool Value)
        {
            // The editor's rights decide, not the target's: holding System_Admin or PowerName
            // itself lets the submitted Value through.
            if (Power.IsHavePower(st_xn_User, "System_Admin") || Power.IsHavePower(st_xn_User, PowerName))
            {
                return Value;
            }
            // Otherwise the target keeps its stored right, and with no stored record, as when
            // adding, the result is false. Example: an editor without Link_Admin submits true for
            // an existing user lacking Link_Admin, and false is saved.
            return st_Old != null && Power.IsHavePower(st_Old, PowerName);
        }

    }
}
