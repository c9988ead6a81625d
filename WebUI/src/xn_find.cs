/*
 * Renders the site search page from the find.html template. After reading the HTML-encoded search
 * key and the page number, init replaces every {$...$} label through ReplaceXNLabel. It then
 * passes the first {*$...$*} block to SetSortArtWithPage when that block is a sortwithpage label
 * with 13 parts. One connection is opened in init and passed by reference to every call that needs
 * the database.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Web;
using System.Data.SqlClient;
using rallarix.fun;


public partial class xn_find : System.Web.UI.Page
{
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
            // Encoded here, so the key is already HTML-encoded wherever the findkey label inserts
            // it into the page.
            FindKey = HttpUtility.HtmlEncode(FindKey);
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

        // Unknown labels come back in their original braces, so Replace leaves them where they
        // were.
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
                // With any other part count nothing is called and the block stays in the template
                // as written.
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

        // Label names are compared in lower case, so "FindKey" and "findkey" reach the same case.
        switch (List[0].ToString().ToLower())
        {
            case "getsortartlist":
                int LableCount = List.Count;
                // GetSortArtList runs only with exactly ten parts: the label name followed by nine
                // arguments.
                if (LableCount == 10)
                {
                    XNLable = CMS.Business.xn.create.comm.GetSortArtList(Convert.ToInt32(List[1]), Convert.ToInt32(List[2]), List[3].ToString(), List[4].ToString(), List[5].ToString(), Convert.ToInt32(List[6]), List[7].ToString(), List[8].ToString(), List[9].ToString(), ref conn, this.Page);
                }
                break;
            case "findkey":
                XNLable = FindKey;
                break;
            default:
                // Re-wrapping gives back the original placeholder, so init's Replace changes
                // nothing for such a label.
                XNLable = "{$" + XNLable + "$}";
                break;
        }
        return XNLable;
    }
}
