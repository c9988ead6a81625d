/*
 * Reads and writes xs_Novel, where name plus author identifies a novel. Insert first checks GetID,
 * then finds or creates the category row in xs_Sort by caption. It inserts the novel with that
 * category ID and reads the new ID back through GetID. Each GetID call uses its own connection,
 * while Insert does its category and novel work on one connection with one reused command.
 */
using System.Data.SqlClient;
using Novel.Database.Structure;

namespace Novel.Database.Operating
{
    /// <summary>
    /// 关于表xs_Novel的数据库操作类。
    /// </summary>
    public class op_xs_Novel
    {
        /// <summary>
        /// 按书名和作者取小说ID，没有返回"0"
        /// </summary>
        public static string GetID(string Name, string Author)
        {
            // "0" is the not-found value; Insert also returns it for an existing novel.
            string NovelID = "0";
            SqlConnection conn = new SqlConnection(Config.ConnectionString);
            SqlCommand cmd = new SqlCommand("select top 1 ID from [xs_Novel] where Name=@Name and Author=@Author", conn);
            cmd.Parameters.AddWithValue("@Name", Name);
            cmd.Parameters.AddWithValue("@Author", Author);
            conn.Open();
            SqlDataReader dr = cmd.ExecuteReader();
            if (dr.Read())
            {
                NovelID = dr["ID"].ToString();
            }
            dr.Close();
            dr.Dispose();
            cmd.Dispose();
            conn.Close();
            conn.Dispose();
            return NovelID;
        }

        /// <summary>
        /// 保存小说，返回新ID；同书名同作者的小说已存在时不保存，返回"0"。
        /// 类别按名称对应到xs_Sort，没有的类别先添加。
        /// </summary>
        public static string Insert(st_xs_Novel novel)
        {
            if (GetID(novel.Name, novel.Author) != "0")
            {
                return "0";
            }
            SqlConnection conn = new SqlConnection(Config.ConnectionString);
            SqlCommand cmd = new SqlCommand("select top 1 id from [xs_Sort] where Caption=@SortName", conn);
            cmd.Parameters.AddWithValue("@SortName", novel.SortName);
            conn.Open();
            SqlDataReader dr = cmd.ExecuteReader();
            // A missing category caption is added, then looked up again to get its new id.
            if (!dr.Read())
            {
                // The reader is closed before the insert because the connection allows only one
                // open reader unless MARS is enabled.
                dr.Close();
                cmd.CommandText = "insert into [xs_Sort] (Caption) values (@SortName)";
                cmd.ExecuteNonQuery();
                cmd.CommandText = "select top 1 id from [xs_Sort] where Caption=@SortName";
                dr = cmd.ExecuteReader();
                dr.Read();
            }
            // The category id is read while the reader is still open and kept as a parameter.
            // Parameters accumulate on the reused command, so @SortName stays attached to the
            // novel insert without being referenced.
            cmd.Parameters.AddWithValue("@SortID", dr["id"]);
            dr.Close();
            cmd.Parameters.AddWithValue("@Name", novel.Name);
            cmd.Parameters.AddWithValue("@Author", novel.Author);
            cmd.Parameters.AddWithValue("@Summary", novel.Summary);
            cmd.Parameters.AddWithValue("@UpdateTime", novel.UpdateTime);
            cmd.Parameters.AddWithValue("@StateName", novel.StateName);
            cmd.Parameters.AddWithValue("@PicUrl", novel.PicUrl);
            cmd.Parameters.AddWithValue("@VolumeUrl", novel.NovelVolumeURLForCollect);
            cmd.Parameters.AddWithValue("@FromUrl", novel.FromUrl);
            cmd.CommandText = "insert into [xs_Novel] (Name, Author, Summary, SortID, UpdateTime, StateName, PicUrl, VolumeUrl, FromUrl) values (@Name, @Author, @Summary, @SortID, @UpdateTime, @StateName, @PicUrl, @VolumeUrl, @FromUrl)";
            cmd.ExecuteNonQuery();
            dr.Dispose();
            cmd.Dispose();
            conn.Close();
            conn.Dispose();
            // The new ID is found again by name and author, on a fresh connection.
            return GetID(novel.Name, novel.Author);
        }
    }
}
