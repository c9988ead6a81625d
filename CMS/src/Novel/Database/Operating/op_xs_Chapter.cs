/*
 * Reads and writes xs_Chapter for the collector. IsHave tells whether a chapter URL is already
 * stored for a novel, which lets collection skip it, and Insert stores one chapter. Each call
 * opens and closes its own connection from Config.ConnectionString.
 */
using System.Data.SqlClient;
using Novel.Database.Structure;

namespace Novel.Database.Operating
{
    /// <summary>
    /// 关于表xs_Chapter的数据库操作类。
    /// </summary>
    public class op_xs_Chapter
    {
        /// <summary>
        /// 该小说是否已保存了来自这个网址的章节
        /// </summary>
        public static bool IsHave(string NovelID, string FromUrl)
        {
            SqlConnection conn = new SqlConnection(Config.ConnectionString);
            // A URL counts as saved only under the same novel ID; the same URL under another novel
            // is not found.
            SqlCommand cmd = new SqlCommand("select top 1 id from [xs_Chapter] where NovelID=@NovelID and FromUrl=@FromUrl", conn);
            cmd.Parameters.AddWithValue("@NovelID", NovelID);
            cmd.Parameters.AddWithValue("@FromUrl", FromUrl);
            conn.Open();
            SqlDataReader dr = cmd.ExecuteReader();
            // Any matching row makes this true; only whether a row exists is used.
            bool Have = dr.Read();
            dr.Close();
            dr.Dispose();
            cmd.Dispose();
            conn.Close();
            conn.Dispose();
            return Have;
        }

        /// <summary>
        /// 保存章节（按采集顺序，ID即章节顺序）
        /// </summary>
        public static void Insert(st_xs_Chapter chapter)
        {
            SqlConnection conn = new SqlConnection(Config.ConnectionString);
            // No ID is passed; the row's ID comes from the database, so chapter order depends on
            // rows being inserted in index order.
            SqlCommand cmd = new SqlCommand("insert into [xs_Chapter] (NovelID, VolumeName, Name, Content, FromUrl) values (@NovelID, @VolumeName, @Name, @Content, @FromUrl)", conn);
            cmd.Parameters.AddWithValue("@NovelID", chapter.NovelID);
            cmd.Parameters.AddWithValue("@VolumeName", chapter.VolumeName);
            cmd.Parameters.AddWithValue("@Name", chapter.Name);
            cmd.Parameters.AddWithValue("@Content", chapter.Content);
            cmd.Parameters.AddWithValue("@FromUrl", chapter.FromUrl);
            conn.Open();
            cmd.ExecuteNonQuery();
            cmd.Dispose();
            conn.Close();
            conn.Dispose();
        }
    }
}
