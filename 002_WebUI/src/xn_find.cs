using System;
using System.Collections.Generic;
using System.Text;
using System.Web;
using System.Data.SqlClient;
using rallarix.fun;


public class xn_find : System.Web.UI.Page
{
    string Templet, WebID, Charset, WebIndexUrl, FindKey, NowPage;
    SqlConnection conn;//数据库连接

    protected void Page_Load(object sender, EventArgs e)
    {
        init();
        Response.ContentEncoding = Encoding.GetEncoding(Charset);
        Response.Write(Templet);
    }

    #region 得到传递过来的数值 -- private void GetID()
    /// <summary>
    /// 得到传递过来的数值
    /// </summary>
    private void GetID()
    {
        FindKey = Request.QueryString["k"];
        NowPage = Request.QueryString["p"];

        if (string.IsNullOrEmpty(FindKey))
        {
            FindKey = "";
        }
        else
        {
            FindKey = HttpUtility.HtmlEncode(HttpUtility.UrlDecode(FindKey));
        }

        if (!TextSet.IsInteger(NowPage))
        {
            NowPage = "1";
        }
    }
    #endregion

    private void init()
    {
        GetID();
        Charset = CMS.Config.Web.GetCharset();
        WebIndexUrl = CMS.Config.Web.GetWebIndexUrl();

        Templet = FileSet.GetTextFile(CMS.Config.Img.TempletPath + "/find.html", Charset);

        conn = new SqlConnection(CMS.Config.DB.ConnectionString);
        conn.Open();

        List<string> List = TextSet.GetAllMidStr(Templet, "{$", "$}", false);
        for (int i = 0; i < List.Count; i++)
        {
            Templet = Templet.Replace("{$" + List[i].ToString() + "$}", ReplaceXNLabel(List[i].ToString(), ref conn));
        }
        //分离模板中的逻辑计算模块
        string TempletSP = TextSet.GetMidStr(Templet, "{*$", "$*}");
        if (TempletSP != "")
        {
            List.Clear();
            List = CMS.Business.xn.create.comm.GetXNLabel(TempletSP);
            if (List[0].ToString().ToLower() == "sortwithpage")
            {
                int LableCount = List.Count;
                if (LableCount == 13)
                {
                    SetSortArtWithPage(Convert.ToInt32(List[1]), List[2].ToString(), List[3].ToString(), Convert.ToInt32(List[4]), Convert.ToInt32(List[5]), Convert.ToInt32(List[6]), List[7].ToString(), List[8].ToString(), List[9].ToString(), List[10].ToString(), List[11].ToString(), List[12].ToString(), "{*$" + TempletSP + "$*}", Templet, ref conn);
                }
            }
        }
        conn.Close();
        conn.Dispose();
    }

    /// <summary>
    /// 用具体内容替换XN标签
    /// </summary>
    /// <param name="XNLable">XN标签内容</param>
    /// <param name="conn">SQL连接</param>
    /// <returns></returns>
    private string ReplaceXNLabel(string XNLable, ref SqlConnection conn)
    {
        List<string> List = CMS.Business.xn.create.comm.GetXNLabel(XNLable);

        switch (List[0].ToString().ToLower())
        {
            case "getsortartlist":
                int LableCount = List.Count;
                if (LableCount == 10)
                {
                    XNLable = CMS.Business.xn.create.comm.GetSortArtList(Convert.ToInt32(List[1]), Convert.ToInt32(List[2]), List[3].ToString(), List[4].ToString(), List[5].ToString(), Convert.ToInt32(List[6]), List[7].ToString(), List[8].ToString(), List[9].ToString(), ref conn, this.Page);
                }
                break;
            case "findkey":
                XNLable = FindKey;
                break;
            default:
                XNLable = "{$" + XNLable + "$}";
                break;
        }
        return XNLable;
    }

    /// <summary>
    /// 带分页的文章列表调用
    /// </summary>
    /// <param name="OneCount">一共显示几篇</param>
    /// <param name="Where">显示的条件</param>
    /// <param name="Order">排序条件</param>
    /// <param name="ContentLength">内容截取长度</param>
    /// <param name="PageType">分页样式</param>
    /// <param name="MaxOtherPageCount">超始页显示的最大数量</param>
    /// <param name="TempBigL">大标签左</param>
    /// <param name="TempBigR">大标签右</param>
    /// <param name="TempJiShu">奇数条模板</param>
    /// <param name="TempOuShu">偶数条模板</param>
    /// <param name="TempJiOuJieShu">奇偶数条结束模板</param>
    /// <param name="TempXHT">循环体模板</param>
    /// <param name="XNLable">XN标签名称</param>
    /// <param name="TempletBak">分页前的模板</param>
    /// <param name="conn">SQL连接</param>
    /// <returns></returns>
    private int SetSortArtWithPage(int OneCount, string Where, string Order, int ContentLength, int PageType, int MaxOtherPageCount, string TempBigL, string TempBigR, string TempJiShu, string TempOuShu, string TempJiOuJieShu, string TempXHT, string XNLable, string TempletBak, ref SqlConnection conn)
    {
        int TotalCount = 0;

        SqlCommand cmd = new SqlCommand();
        cmd.Connection = conn;
        SqlDataReader sdr = null;
        bool HaveLabel_CA = false;
        if (TempXHT.IndexOf("{#Caption#}") > -1)
        {
            HaveLabel_CA = true;
        }
        bool HaveLabel_Pi = false;
        if (TempXHT.IndexOf("{#PicUrl#}") > -1)
        {
            HaveLabel_Pi = true;
        }
        bool HaveLabel_Ct = false;
        if (TempXHT.IndexOf("{#Content#}") > -1)
        {
            HaveLabel_Ct = true;
        }
        bool HaveLabel_Dt = false;
        if (TempXHT.IndexOf("{#Description#}") > -1)
        {
            HaveLabel_Dt = true;
        }
        string ii_Title = "", ii_HtmlUrl = "", ii_IndexContent = "";  //当前记录的标题，HTML地址
        string ii_UpdateTime = "", ii_Content = "", ii_PicUrl = "";//当前记录的更新时间
        string ii_Caption = "", ii_ClassUrl = "", ii_Description = "";//栏目名称 , 栏目地址 , 描述
        int ii_ImgNews = 0;//文章标题图片

        #region 首先判断分页所需数据 ----
        String TempSQL = "";
        String TempSQL2 = "";
        TempSQL = "select count(*) as ArticleCount from [xn_Article] where Hide=0 and Title like @FindKey";
        if (FindKey != "")
        {
            cmd.Parameters.AddWithValue("@FindKey", "%" + HttpUtility.HtmlEncode(FindKey) + "%");
        }
        else
        {
            TempSQL = "select count(*) as ArticleCount from [xn_Article] where Hide=0";
        }
        cmd.CommandText = TempSQL;
        sdr = cmd.ExecuteReader();
        if (sdr.Read())
        {
            TotalCount = Convert.ToInt32(sdr["ArticleCount"]);
        }
        sdr.Close();
        //计算总页数
        if (TotalCount % OneCount == 0)
        {
            TotalCount = TotalCount / OneCount;
        }
        else
        {
            TotalCount = TotalCount / OneCount + 1;
        }
        if (TotalCount == 0)
        {
            TotalCount = 1;
        }

        int lNowPage = int.Parse(NowPage);
        if (lNowPage < 1)
        {
            NowPage = "1";
        }
        if (lNowPage > TotalCount)
        {
            NowPage = TotalCount.ToString();
        }

        #region 排除部分不分页的数据
        TempSQL2 = "xn_Article.Hide=0";
        if (FindKey != "")
        {
            TempSQL2 = TempSQL2 + " and xn_Article.Title like @FindKey";
        }
        if (Where != "")
        {
            TempSQL2 = TempSQL2 + " and " + Where;
        }
        TempSQL2 = TempSQL2 + " and xn_Sort.ID=xn_Article.SortID";
        #endregion
        cmd.CommandText = TempSQL;
        #endregion

        sdr = CMS.Business.comm.PageSet.GetPageDataReader(OneCount, Convert.ToInt32(NowPage), "xn_Article.HtmlUrl, xn_Article.Title, xn_Article.PicUrl, xn_Article.ImgNews, xn_Article.Content, xn_Article.UpdateTime, xn_Article.Description, xn_Sort.Caption, xn_Sort.Folder", "[xn_Article],[xn_Sort]", "xn_Article.id", false, TempSQL2, ref cmd);
        ii_IndexContent = "";
        for (int i = 1; i <= OneCount; i++)
        {
            if (!sdr.Read())
            {
                break;   //读取文章
            }
            ii_Title = sdr["Title"].ToString();
            ii_HtmlUrl = sdr["HtmlUrl"].ToString();
            ii_UpdateTime = Convert.ToDateTime(sdr["UpdateTime"]).ToString("yyyy-MM-dd");
            if (HaveLabel_CA)
            {
                ii_Caption = sdr["Caption"].ToString();
                ii_ClassUrl = sdr["Folder"].ToString();
            }
            if (HaveLabel_Pi)
            {
                ii_ImgNews = Convert.ToInt32(sdr["ImgNews"]);
                ii_PicUrl = sdr["PicUrl"].ToString();
            }
            if (HaveLabel_Ct)
            {
                ii_Content = sdr["Content"].ToString();
                ii_Content = TextSet.HtmlCode2Text(ii_Content, ContentLength);
            }
            if (HaveLabel_Dt)
            {
                ii_Description = sdr["Description"].ToString();
            }
            if (i % 2 == 0)
            {
                ii_IndexContent = ii_IndexContent + TempOuShu;     //读取偶数条模板
            }
            else
            {
                ii_IndexContent = ii_IndexContent + TempJiShu;     //读取奇数条模板
            }
            //循环体模板
            string TempXHT2 = TempXHT;
            TempXHT2 = TempXHT2.Replace("{#Title#}", ii_Title);
            TempXHT2 = TempXHT2.Replace("{#UpdateTime#}", ii_UpdateTime);
            TempXHT2 = TempXHT2.Replace("{#HtmlUrl#}", WebIndexUrl + ii_HtmlUrl);
            if (HaveLabel_CA)
            {
                TempXHT2 = TempXHT2.Replace("{#Caption#}", ii_Caption);
                TempXHT2 = TempXHT2.Replace("{#Folder#}", WebIndexUrl + ii_ClassUrl);
            }
            if (HaveLabel_Pi)
            {
                if (ii_ImgNews > 0)
                {
                    TempXHT2 = TempXHT2.Replace("{#PicUrl#}", CMS.Config.Img.ImgIndexUrl + ii_PicUrl);
                }
                else
                {
                    TempXHT2 = TempXHT2.Replace("{#PicUrl#}", "");
                    TempXHT2 = XhtmlSet.RemoveImgTag(TempXHT2);
                }
            }
            if (HaveLabel_Ct)
            {
                TempXHT2 = TempXHT2.Replace("{#Content#}", ii_Content);
            }
            if (HaveLabel_Dt)
            {
                TempXHT2 = TempXHT2.Replace("{#Description#}", ii_Description);
            }
            ii_IndexContent = ii_IndexContent + TempXHT2;        //循环输出模板中的文章
            ii_IndexContent = ii_IndexContent + TempJiOuJieShu;     //读取奇偶数条结束模板
        }
        if (ii_IndexContent != "")
        {
            ii_IndexContent = TempBigL + ii_IndexContent + TempBigR;
        }
        CMS.Business.comm.PageSet pst = new CMS.Business.comm.PageSet();
        Templet = Templet.Replace("{$Pagination$}", pst.GetPagination(OneCount, TotalCount, Convert.ToInt32(NowPage), "条", "find.aspx?k=" + HttpUtility.UrlEncode(HttpUtility.HtmlEncode(FindKey)) + "&amp;p=", MaxOtherPageCount));

        Templet = Templet.Replace(XNLable, ii_IndexContent);
        sdr.Close();
        sdr.Dispose();
        cmd.Dispose();
        return 0;
    }
}
