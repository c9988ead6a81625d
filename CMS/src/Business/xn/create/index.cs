/*
 * Generates the site's home page from a template. Do collects the text between every {$ and $}
 * pair, replaces each label with the output of ReplaceXNLabel and writes the result to
 * ~/index.html in the configured charset. The page passed to Do is kept in a field because the
 * article helpers need it to resolve URLs, so Do must set it before ReplaceXNLabel runs.
 */
using System;
using System.Collections.Generic;

using System.Web.UI;
using System.Data.SqlClient;
using rallarix.fun;
using CMS.Config;

namespace CMS.Business.xn.create
{
    public class index
    {
        string WebIndexUrl;
		string Charset;
        public index()
        {
            WebIndexUrl=CMS.Config.Web.WebIndexUrl;
            Charset = CMS.Config.Web.GetCharset();
        }

        System.Web.UI.Page page;
        public int Do(string Templet,  ref SqlConnection conn, System.Web.UI.Page page)
        {
            this.page = page;
            List<string> w = TextSet.GetAllMidStr(Templet, "{$", "$}", false);
            for (int n = 0; n < w.Count; n++) //替换XN标签
            {
                // string.Replace fills every copy of a label at once. A repeated label still
                // computes its replacement again, though nothing is left to replace.
                Templet = Templet.Replace("{$" + w[n].ToString() + "$}", ReplaceXNLabel(w[n].ToString(), ref conn));
            }
            FileSet.WriteTextFile("~/index.html", Templet,Charset);
            return 0;
        }
        
        string ReplaceXNLabel(string XNLable, ref SqlConnection conn)
        {
            List<string> pm = comm.GetXNLabel(XNLable);
            string xhtFun = pm[0].ToString().ToLower();
            switch (xhtFun)
            {
                case "pagetitle": //网站标题
                    XNLable = CMS.Config.Web.GetWebIndexTitle();
                    break;
                case "keywords": //网站关键字
                    XNLable = CMS.Config.Web.GetWebIndexKeywords();
                    break;
                case "description": //网站简介
                    XNLable = CMS.Config.Web.GetWebIndexDescription();
                    break;
                case "webindexurl": //站点域名
                    XNLable = WebIndexUrl;
                    break;
                case "getsortartlist": //取栏目文章列表
                    int pmc = pm.Count;
                    // With a part count other than 10, the label's inner text without its braces
                    // is written in its place.
                    if (pmc != 10) break; //正常应为10个参数,生成的页面才不会出错
                    XNLable = comm.GetSortArtList(Convert.ToInt32(pm[1]), Convert.ToInt32(pm[2]), pm[3].ToString(), pm[4].ToString(), pm[5].ToString(),
                        Convert.ToInt32(pm[6]), pm[7].ToString(), pm[8].ToString(), pm[9].ToString(),ref conn, page);
                    break;
                case "getxhtx":
                    // This case reads pm[1] to pm[10], so the label needs at least 11 parts.
                    XNLable = comm.GetXHTX(Convert.ToInt32(pm[1]), Convert.ToInt32(pm[2]), pm[3].ToString(), pm[4].ToString(), pm[5].ToString(), pm[6].ToString(),
                        Convert.ToInt32(pm[7]), Convert.ToInt32(pm[8]), Convert.ToInt32(pm[9]), Convert.ToInt32(pm[10]), ref conn, page);
                    break;
                default:
                    // Unknown labels are written back with their braces.
                    XNLable = "{$" + XNLable + "$}";
                    break;
            }
            return XNLable;
        }
    }
}
