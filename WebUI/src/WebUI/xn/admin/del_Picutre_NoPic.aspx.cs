/*
 * Admin page that prunes articles in the chosen categories whose pictures are missing or unusable.
 * The Begin button calls GetSQL, which builds a SortID filter from the list box, optionally adding
 * sub-categories. GetSQL also deletes matching articles with ImgNews=0 right away and returns a
 * select for the remaining ones. Each remaining row is deleted when PicUrl or AllPicUrl is empty,
 * or when none of its images survives GetAllPicUrl; otherwise AllPicUrl is rewritten if some
 * images were dropped. init runs on every load and fills the connection string and bad-size fields
 * that the later calls share.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using CMS.Business.comm;
using System.Collections.Generic;
using rallarix.fun;
using System.Text;
using System.IO;
using Novel.Business.xn;

namespace WebUI.xn.admin
{
    public partial class del_Picutre_NoPic : System.Web.UI.Page
    {
        /// <summary>
        /// Passed to SetSortSelect as the current category when the list is filled; nothing here
        /// changes it from "0".
        /// </summary>
        private string SortID = "0";

        private string ConnectionString;
        /// <summary>
        /// File size in bytes that marks an image as bad. TryParse leaves it 0 when the box is
        /// empty or not a number, and then only the 5000-byte floor in GetAllPicUrl filters images.
        /// </summary>
        private long BadPicSize;

        protected void Page_Load(object sender, EventArgs e)
        {
            init();
        }

        /// <summary>
        /// Always returns 0, and Page_Load ignores the result.
        /// </summary>
        private int init()
        {
            ConnectionString = CMS.Config.DB.ConnectionString;
            long.TryParse(txt_DelBadSize.Text.Trim(), out BadPicSize);


            // The category list is bound only on first load, so the user's selection survives the
            // postback that runs Begin.
            if (!this.Page.IsPostBack)
            {
                //绑定栏目选项
                System.Data.SqlClient.SqlConnection conn = new System.Data.SqlClient.SqlConnection(ConnectionString);
                conn.Open();
                SortSet.SetSortSelect(ref lb_SortID, SortID, ref conn);
                conn.Close();
                conn.Dispose();
            }

            return 0;
        }

        //分析出SQL语句
        private string GetSQL()
        {
            // With nothing selected it returns an empty string before any delete runs, and
            // but_Begin_Click reports that no category was chosen.
            if (lb_SortID.SelectedIndex < 0)
            {
                return "";
            }

            bool WithSon = chk_WithSon.Checked;


            List<string> iSortID = new List<string>();
            for (int i = 0; i < lb_SortID.Items.Count; i++)
            {
                // The IndexOf check skips a category that is already collected, for example one
                // added earlier as a child of another selected category.
                if (lb_SortID.Items[i].Selected && iSortID.IndexOf(lb_SortID.Items[i].Value) < 0)
                {
                    if (WithSon)
                    {
                        SortSet.GetMeAndAllMySort(lb_SortID.Items[i].Value, ref iSortID);
                    }
                    else
                    {
                        iSortID.Add(lb_SortID.Items[i].Value);
                    }
                }
            }
            string strSortID = "";
            // One ID gives SortID=5. Several give SortID in(3,5,8): each ID is prefixed with a
            // comma, then the first character is dropped.
            if (iSortID.Count == 1)
            {
                strSortID = "SortID=" + iSortID[0].ToString();
            }
            else
            {
                for (int i = 0; i < iSortID.Count; i++)
                {
                    strSortID += "," + iSortID[i].ToString();
                }
                strSortID = strSortID.Substring(1);
                strSortID = "SortID in(" + strSortID + ")";
            }

            string sql = "select id, PicUrl, AllPicUrl from [xn_Article] where " + strSortID + " order by id DESC";

            // This delete runs before the select is returned, so articles with ImgNews=0 in these
            // categories are already gone when the per-row checks run.
            string sql2 = "delete [xn_Article] where  " + strSortID + " and ImgNews=0";
            System.Data.SqlClient.SqlConnection conn = new System.Data.SqlClient.SqlConnection(ConnectionString);
            conn.Open();
            System.Data.SqlClient.SqlCommand c = new System.Data.SqlClient.SqlCommand(sql2, conn);
            c.ExecuteNonQuery();
            c.Dispose();

            conn.Close();
            conn.Dispose();
            return sql;
        }


        protected void but_Begin_Click(object sender, EventArgs e)
        {
            string sql = GetSQL();
            if (sql == "")
            {
                Info.Alert("尚未选择栏目", this.Page);
                return;
            }
            int Count = 0;

            string AllPicUrl;
            string PicUrl;
            string ArticleID;
            List<string> ArrayAllPicUrl = new List<string>();
            List<string> ArrayPicUrl = new List<string>();
            List<string> ArrayArticleID = new List<string>();

            System.Data.SqlClient.SqlConnection conn = new System.Data.SqlClient.SqlConnection(ConnectionString);
            conn.Open();

            System.Data.SqlClient.SqlCommand c = new System.Data.SqlClient.SqlCommand(sql, conn);
            System.Data.SqlClient.SqlDataReader dr = c.ExecuteReader();
            // All rows are read into three parallel lists, and the connection is closed before any
            // delete or update; DelNews and UpdateNews then each open their own connection.
            while (dr.Read())
            {
                ArticleID = dr["id"].ToString();
                AllPicUrl = dr["AllPicUrl"].ToString();
                PicUrl = dr["PicUrl"].ToString();
                ArrayAllPicUrl.Add(AllPicUrl);
                ArrayPicUrl.Add(PicUrl);
                ArrayArticleID.Add(ArticleID);
            }
            dr.Close();
            dr.Dispose();
            c.Dispose();
            conn.Close();
            conn.Dispose();

            for (int i = 0; i < ArrayArticleID.Count; i++)
            {
                ArticleID = ArrayArticleID[i];
                AllPicUrl = ArrayAllPicUrl[i];
                PicUrl = ArrayPicUrl[i];
                // Count includes only the deletions made in this loop, not the rows removed by the
                // ImgNews delete in GetSQL.
                if (String.IsNullOrEmpty(PicUrl))
                {
                    DelNews(ArticleID);
                    Count++;
                    continue;
                }
                if (String.IsNullOrEmpty(AllPicUrl))
                {
                    DelNews(ArticleID);
                    Count++;
                    continue;
                }


                string newAllPicUrl = GetAllPicUrl(AllPicUrl);
                if (String.IsNullOrEmpty(newAllPicUrl))
                {
                    DelNews(ArticleID);
                    Count++;
                }
                else
                {
                    // GetAllPicUrl returns a leading comma, so comparing with "," + AllPicUrl
                    // shows whether any image was dropped. For example, "a.jpg,b.jpg" where b.jpg
                    // is too small becomes ",a.jpg", which differs, so "a.jpg" is stored.
                    if (newAllPicUrl != "," + AllPicUrl)
                    {
                        UpdateNews(ArticleID, newAllPicUrl.Substring(1));
                    }
                }
            }
            lab_OK.Text = "成功删除" + Count.ToString() + "条记录";
        }





        /// <summary>
        /// Keeps only local images whose file exists, is larger than 5000 bytes and is not exactly
        /// BadPicSize bytes. They are returned as ",img1,img2", or as an empty string when none
        /// remain. Entries containing http: are dropped, missing files are dropped, and an
        /// exception while mapping or reading a path just skips that entry.
        /// </summary>
        private string GetAllPicUrl(string AllPicUrl)
        {
            StringBuilder sb = new StringBuilder();
            String[] ArrayImg = AllPicUrl.Split(',');
            string Pic_physical;
            FileInfo pFileInfo;
            foreach (string Img in ArrayImg)
            {
                if (Img.IndexOf("http:", StringComparison.OrdinalIgnoreCase) != -1)
                {
                    continue;
                }

                try
                {
                    Pic_physical = rallarix.fun.FileSet.GetMapPath(Img);
                    if (File.Exists(Pic_physical))
                    {
                        pFileInfo  = new FileInfo(Pic_physical);
                        // Example with BadPicSize 8192: a file of exactly 8192 bytes and a
                        // 4000-byte file are both dropped, while a 9000-byte file is kept.
                        if (pFileInfo.Length != BadPicSize && pFileInfo.Length > 5000)
                        {
                        sb.Append(",");
                        sb.Append(Img);
                        }
                        else
                        {
                            continue;
                        }
                    }
                }
                catch
                {

                }


            }





            return sb.ToString();
        }



        /// <summary>
        /// Opens a new connection for each article it deletes; UpdateNews below works the same way.
        /// </summary>
        private void DelNews(String ArticleID)
        {
            System.Data.SqlClient.SqlConnection conn = new System.Data.SqlClient.SqlConnection(ConnectionString);
            conn.Open();
            string sql = "delete [xn_Article] where id=@id";
            System.Data.SqlClient.SqlCommand c = new System.Data.SqlClient.SqlCommand(sql, conn);
            c.Parameters.AddWithValue("@id", ArticleID);
            c.ExecuteNonQuery();
            c.Dispose();
            conn.Close();
            conn.Dispose();
        }

        private void UpdateNews(String ArticleID,String AllPicUrl)
        {
            System.Data.SqlClient.SqlConnection conn = new System.Data.SqlClient.SqlConnection(ConnectionString);
            conn.Open();
            string sql = "Update [xn_Article] Set AllPicUrl=@AllPicUrl where id=@id";
            System.Data.SqlClient.SqlCommand c = new System.Data.SqlClient.SqlCommand(sql, conn);
            c.Parameters.AddWithValue("@AllPicUrl", AllPicUrl);
            c.Parameters.AddWithValue("@id", ArticleID);
            c.ExecuteNonQuery();
            c.Dispose();
            conn.Close();
            conn.Dispose();
        }



    }
}
