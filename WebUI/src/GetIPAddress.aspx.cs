/*
 * Looks up a location text for an IPv4 address and writes it as the plain response body. The
 * address comes from the IP query value, or from the client address when that is absent. It is
 * turned into one number and matched against ranges in an Access database read through the Jet OLE
 * DB provider. An address that is not four integer parts, or that matches no row, yields a fixed
 * fallback text.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Data.OleDb;
using rallarix.fun;

public class xn_IP_GetIPAddress : System.Web.UI.Page
{
    protected void Page_Load(object sender, EventArgs e)
    {
        string re = "";
        string ip = Request.QueryString["IP"];
        if (string.IsNullOrEmpty(ip))
        {
            ip = Remote.GetClientIP();
        }
        // Only a dotted form with exactly four parts reaches the lookup; anything else leaves re
        // empty.
        string[] iparr = ip.Split('.');
        if (iparr.Length == 4)
        {
            bool sign = true;
            for (int p = 0; p < 4; p++)
            {
                if (!TextSet.IsInteger(iparr[p]))
                {
                    sign = false;
                    break;
                }
            }
            if (sign == true)
            {
                long ip2;
                ip2 = Convert.ToInt64(iparr[0]) * 256 * 256 * 256 + Convert.ToInt64(iparr[1]) * 256 * 256 + Convert.ToInt64(iparr[2]) * 256 + Convert.ToInt64(iparr[3]);
                ip = ip2.ToString();
                string ConnectionString = "Provider=Microsoft.Jet.OLEDB.4.0;Data Source=" + FileSet.GetMapPath("IPAddress.mdb");
                OleDbConnection myConnection = new OleDbConnection(ConnectionString);
                string qs;
                // ip1 and ip2 act as range bounds; sorting by their difference picks the narrowest
                // range that holds the number when ranges nest.
                qs = "select top 1 country,city from [IP] where ip2>=" + ip + " and ip1<=" + ip + " order by ip2-ip1 asc";
                myConnection.Open();
                OleDbCommand myCommand = new OleDbCommand(qs, myConnection);
                OleDbDataReader myDataReader = myCommand.ExecuteReader();
                if (myDataReader.Read())
                {
                    re = myDataReader["country"].ToString();
                    // Country and city are joined with no separator between them.
                    re += myDataReader["city"].ToString();
                }
                myDataReader.Close();
                myDataReader.Dispose();
                myCommand.Dispose();
                myConnection.Close();
                myConnection.Dispose();
            }
        }
        if (re == "")
        {
            re = "未知IP";
        }
        Response.Write(re);
    }
}
