/*
 * Loads, defaults and stores one row of the xn_Collect table as a flat set of public string
 * fields, one field per column. A caller picks a row by id and calls GetCollectItem, which fills
 * the fields from the database or, when the id is "0" or no row matches, resets them to defaults.
 * The caller then edits fields and calls SaveCollectItem. Saving updates the row named by id, or
 * inserts a new row when id is "0" and writes the new row's id back into id, so a later save
 * updates that row. Each database call opens and closes its own connection, and only the field
 * values carry over between calls.
 */
using System;
using System.Data.SqlClient;
using CMS.Config;

namespace CMS.Business.xn.collect
{
    /// <summary>
    /// Every value, including flags and times, is kept as a string, so callers compare text rather
    /// than numbers or booleans. The defaults that ClearCollectItem assigns to flags are the texts
    /// "0" and "1".
    /// </summary>
    public class CollectItem
    {
        /// <summary>
        /// id is the row key as text, and the value "0" marks an item not yet in the table, which
        /// SaveCollectItem inserts instead of updating. Every other field maps to the column of the
        /// same name. None of them is set by a constructor, so all stay null until GetCollectItem
        /// fills them or a caller assigns them.
        /// </summary>
        public string id,
            ItemName,
            Charset,
            SortID,
            ListUrl,
            ListPaingType,
            ListPaingUrl,
            ListPaingIDLeft,
            ListPaingIDRight,
            ListLeft,
            ListRight,
            PageUrlLeft,
            PageUrlRight,
            TitleLeft,
            TitleRight,
            ContentLeft,
            ContentRight,
            AuthorLeft,
            AuthorRight,
            SourceLeft,
            SourceRight,
            AddTimeLeft,
            AddTimeRight,
            PagePaingType,
            PagePaingLeft,
            PagePaingRight,
            PagePaingUrlLeft,
            PagePaingUrlRight,
            IsHaveIframe,
            IsHaveObject,
            IsHaveScript,
            IsHaveDiv,
            IsHaveClass,
            IsHaveStyle,
            IsHaveSpan,
            IsHaveImg,
            IsHaveFont,
            IsHaveA,
            IsHaveTable,
            IsHaveTr,
            IsHaveTd,
            IsHaveApplet,
            IsHaveHtml,
            IsSaveBeyond,
            IsThumbnail,
            IsWatermark,
            IsDesc,
            IsOK,
            UpdateTime,
            FilterALeft,
            FilterARight,
            FilterBLeft,
            FilterBRight,
            FilterCLeft,
            FilterCRight,
            IsHaveSameTitle;
        /// <summary>
        /// The connection, command and reader are fields only so that one read or save call can
        /// share them across its steps. Each call replaces them with new objects and disposes them
        /// before it returns normally.
        /// </summary>
        private SqlConnection conn;
        private SqlCommand comm;
        private SqlDataReader dr;
        /// <summary>
        /// Holds the text of whichever statement the latest call ran. SaveCollectItem replaces it
        /// partway through with the id lookup.
        /// </summary>
        private string sql;

        /// <summary>
        /// Leaves id and every column field null, so set id before calling the parameterless
        /// GetCollectItem or SaveCollectItem.
        /// </summary>
        public CollectItem() { }

        /// <summary>
        /// Only records the key; no database access happens until GetCollectItem or SaveCollectItem
        /// is called.
        /// </summary>
        public CollectItem(string ItemID)
        {
            this.id = ItemID;
        }

        /// <summary>
        /// Fills the fields for ItemID and reports whether a row was found. It does not assign id,
        /// so loading by a key other than id and then saving writes to the row that id names.
        /// </summary>
        public bool GetCollectItem(string ItemID)
        {
            // The "0" test short-circuits, so a new item never queries the database. For example,
            // GetCollectItem("0") goes straight to the defaults and returns false.
            if (ItemID == "0" || !ReadCollectItem(ItemID))
            {
                // Reached both for "0" and for an id with no row. After a false return, the fields
                // therefore hold defaults rather than values left from an earlier load.
                this.ClearCollectItem();
                return false;
            }
            return true;
        }

        /// <summary>
        /// Loads using the key given to the constructor or assigned to id.
        /// </summary>
        public bool GetCollectItem()
        {
            return this.GetCollectItem(this.id);
        }

        /// <summary>
        /// Runs a parameterised select for one row and copies each column into its field. It
        /// returns false and leaves the fields untouched when no row matches; GetCollectItem then
        /// applies the defaults.
        /// </summary>
        private bool ReadCollectItem(string ItemID)
        {
            // The column list matches the field list except for id, which the caller already
            // holds. The top 1 limit keeps the read to a single row.
            this.sql = "select top 1 ItemName, Charset, SortID, ListUrl, ListPaingType, ListPaingUrl, ListPaingIDLeft, ListPaingIDRight, ListLeft, ListRight, PageUrlLeft, PageUrlRight, TitleLeft, TitleRight, ContentLeft, ContentRight, AuthorLeft, AuthorRight, SourceLeft, SourceRight, AddTimeLeft, AddTimeRight, PagePaingType, PagePaingLeft, PagePaingRight, PagePaingUrlLeft, PagePaingUrlRight, IsHaveIframe, IsHaveObject, IsHaveScript, IsHaveDiv, IsHaveClass, IsHaveStyle, IsHaveSpan, IsHaveImg, IsHaveFont, IsHaveA, IsHaveTable, IsHaveTr, IsHaveTd, IsHaveApplet, IsHaveHtml, IsSaveBeyond, IsThumbnail, IsWatermark, IsDesc, IsOK, UpdateTime, FilterALeft, FilterARight, FilterBLeft, FilterBRight, FilterCLeft, FilterCRight, IsHaveSameTitle from [xn_Collect] Where id=@id";
            this.conn = new SqlConnection(DB.ConnectionString);
            conn.Open();
            this.comm = new SqlCommand(this.sql, conn);
            // The key travels as a parameter, so its text is never spliced into the SQL statement.
            this.comm.Parameters.AddWithValue("@id", ItemID);
            this.dr = this.comm.ExecuteReader();
            // Only the first row is read. ToString turns a database NULL (DBNull) into an empty
            // string, so no field loaded here ends up null.
            if (this.dr.Read())
            {
                this.ItemName = dr["ItemName"].ToString();
                this.Charset = dr["Charset"].ToString();
                this.SortID = dr["SortID"].ToString();
                this.ListUrl = dr["ListUrl"].ToString();
                this.ListPaingType = dr["ListPaingType"].ToString();
                this.ListPaingUrl = dr["ListPaingUrl"].ToString();
                this.ListPaingIDLeft = dr["ListPaingIDLeft"].ToString();
                this.ListPaingIDRight = dr["ListPaingIDRight"].ToString();
                this.ListLeft = dr["ListLeft"].ToString();
                this.ListRight = dr["ListRight"].ToString();
                this.PageUrlLeft = dr["PageUrlLeft"].ToString();
                this.PageUrlRight = dr["PageUrlRight"].ToString();
                this.TitleLeft = dr["TitleLeft"].ToString();
                this.TitleRight = dr["TitleRight"].ToString();
                this.ContentLeft = dr["ContentLeft"].ToString();
                this.ContentRight = dr["ContentRight"].ToString();
                this.AuthorLeft = dr["AuthorLeft"].ToString();
                this.AuthorRight = dr["AuthorRight"].ToString();
                this.SourceLeft = dr["SourceLeft"].ToString();
                this.SourceRight = dr["SourceRight"].ToString();
                this.AddTimeLeft = dr["AddTimeLeft"].ToString();
                this.AddTimeRight = dr["AddTimeRight"].ToString();
                this.PagePaingType = dr["PagePaingType"].ToString();
                this.PagePaingLeft = dr["PagePaingLeft"].ToString();
                this.PagePaingRight = dr["PagePaingRight"].ToString();
                this.PagePaingUrlLeft = dr["PagePaingUrlLeft"].ToString();
                this.PagePaingUrlRight = dr["PagePaingUrlRight"].ToString();
                this.IsHaveIframe = dr["IsHaveIframe"].ToString();
                this.IsHaveObject = dr["IsHaveObject"].ToString();
                this.IsHaveScript = dr["IsHaveScript"].ToString();
                this.IsHaveDiv = dr["IsHaveDiv"].ToString();
                this.IsHaveClass = dr["IsHaveClass"].ToString();
                this.IsHaveStyle = dr["IsHaveStyle"].ToString();
                this.IsHaveSpan = dr["IsHaveSpan"].ToString();
                this.IsHaveImg = dr["IsHaveImg"].ToString();
                this.IsHaveFont = dr["IsHaveFont"].ToString();
                this.IsHaveA = dr["IsHaveA"].ToString();
                this.IsHaveTable = dr["IsHaveTable"].ToString();
                this.IsHaveTr = dr["IsHaveTr"].ToString();
                this.IsHaveTd = dr["IsHaveTd"].ToString();
                this.IsHaveApplet = dr["IsHaveApplet"].ToString();
                this.IsHaveHtml = dr["IsHaveHtml"].ToString();
                this.IsSaveBeyond = dr["IsSaveBeyond"].ToString();
                this.IsThumbnail = dr["IsThumbnail"].ToString();
                this.IsWatermark = dr["IsWatermark"].ToString();
                this.IsDesc = dr["IsDesc"].ToString();
                this.IsOK = dr["IsOK"].ToString();
                this.UpdateTime = dr["UpdateTime"].ToString();
                this.FilterALeft = dr["FilterALeft"].ToString();
                this.FilterARight = dr["FilterARight"].ToString();
                this.FilterBLeft = dr["FilterBLeft"].ToString();
                this.FilterBRight = dr["FilterBRight"].ToString();
                this.FilterCLeft = dr["FilterCLeft"].ToString();
                this.FilterCRight = dr["FilterCRight"].ToString();
                this.IsHaveSameTitle = dr["IsHaveSameTitle"].ToString();
                // The reader is closed before the connection because an open reader keeps the
                // connection busy.
                dr.Close(); dr.Dispose();
                comm.Dispose();
                conn.Close(); conn.Dispose();

                return true;
            }
            else
            {
                // When no row matches, the same cleanup runs, and nothing is copied into the
                // fields.
                dr.Close(); dr.Dispose();
                comm.Dispose();
                conn.Close(); conn.Dispose();
                return false;
            }
        }

        /// <summary>
        /// Resets every column field to the values a new item starts with. id is left as it is, so
        /// an item cleared for "0" stays marked for insert.
        /// </summary>
        private void ClearCollectItem()
        {
            this.ItemName = "";
            // A new item's default page encoding is gb2312.
            this.Charset = "gb2312";
            this.SortID = "0";
            this.ListUrl = "";
            this.ListPaingType = "0";
            this.ListPaingUrl = "";
            this.ListPaingIDLeft = "";
            this.ListPaingIDRight = "";
            this.ListLeft = "";
            this.ListRight = "";
            this.PageUrlLeft = "";
            this.PageUrlRight = "";
            this.TitleLeft = "";
            this.TitleRight = "";
            this.ContentLeft = "";
            this.ContentRight = "";
            this.AuthorLeft = "";
            this.AuthorRight = "";
            this.SourceLeft = "";
            this.SourceRight = "";
            this.AddTimeLeft = "";
            this.AddTimeRight = "";
            this.PagePaingType = "0";
            this.PagePaingLeft = "";
            this.PagePaingRight = "";
            this.PagePaingUrlLeft = "";
            this.PagePaingUrlRight = "";
            // The tag flag defaults differ by tag. The div, style, span, img, table, tr, td and
            // html flags start at "1", while the iframe, object, script, class, font, a and applet
            // flags start at "0".
            this.IsHaveIframe = "0";
            this.IsHaveObject = "0";
            this.IsHaveScript = "0";
            this.IsHaveDiv = "1";
            this.IsHaveClass = "0";
            this.IsHaveStyle = "1";
            this.IsHaveSpan = "1";
            this.IsHaveImg = "1";
            this.IsHaveFont = "0";
            this.IsHaveA = "0";
            this.IsHaveTable = "1";
            this.IsHaveTr = "1";
            this.IsHaveTd = "1";
            this.IsHaveApplet = "0";
            this.IsHaveHtml = "1";
            // The save, thumbnail, watermark and desc flags default to "1", and IsOK starts at
            // "0".
            this.IsSaveBeyond = "1";
            this.IsThumbnail = "1";
            this.IsWatermark = "1";
            this.IsDesc = "1";
            this.IsOK = "0";
            // Stamped with the local time as text in the current culture's format. SaveCollectItem
            // overwrites this value on every save.
            this.UpdateTime = System.DateTime.Now.ToString();
            this.FilterALeft = "";
            this.FilterARight = "";
            this.FilterBLeft = "";
            this.FilterBRight = "";
            this.FilterCLeft = "";
            this.FilterCRight = "";
            this.IsHaveSameTitle = "0";
        }

        /// <summary>
        /// Writes all column fields as a single update or insert, chosen by id. It always returns
        /// true, so database errors reach the caller as exceptions rather than as a false result.
        /// </summary>
        public bool SaveCollectItem()
        {
            // IsOK is the only field given a fallback here; the other fields are passed as they
            // are.
            if (this.IsOK == null) { this.IsOK = "0"; }
            // The save time is taken now and also stored in the field, so the object matches what
            // is written.
            this.UpdateTime = System.DateTime.Now.ToString();
            // Any id other than "0" is treated as an existing row. If no row has that id, the
            // update changes nothing and the method still returns true.
            if (this.id != "0")
                this.sql = "update [xn_Collect] set ItemName=@ItemName, Charset=@Charset, SortID=@SortID, ListUrl=@ListUrl, ListPaingType=@ListPaingType, ListPaingUrl=@ListPaingUrl, ListPaingIDLeft=@ListPaingIDLeft, ListPaingIDRight=@ListPaingIDRight, ListLeft=@ListLeft, ListRight=@ListRight, PageUrlLeft=@PageUrlLeft, PageUrlRight=@PageUrlRight, TitleLeft=@TitleLeft, TitleRight=@TitleRight, ContentLeft=@ContentLeft, ContentRight=@ContentRight, AuthorLeft=@AuthorLeft, AuthorRight=@AuthorRight, SourceLeft=@SourceLeft, SourceRight=@SourceRight, AddTimeLeft=@AddTimeLeft, AddTimeRight=@AddTimeRight, PagePaingType=@PagePaingType, PagePaingLeft=@PagePaingLeft, PagePaingRight=@PagePaingRight, PagePaingUrlLeft=@PagePaingUrlLeft, PagePaingUrlRight=@PagePaingUrlRight, IsHaveIframe=@IsHaveIframe, IsHaveObject=@IsHaveObject, IsHaveScript=@IsHaveScript, IsHaveDiv=@IsHaveDiv, IsHaveClass=@IsHaveClass, IsHaveStyle=@IsHaveStyle, IsHaveSpan=@IsHaveSpan, IsHaveImg=@IsHaveImg, IsHaveFont=@IsHaveFont, IsHaveA=@IsHaveA, IsHaveTable=@IsHaveTable, IsHaveTr=@IsHaveTr, IsHaveTd=@IsHaveTd, IsHaveApplet=@IsHaveApplet, IsHaveHtml=@IsHaveHtml, IsSaveBeyond=@IsSaveBeyond, IsThumbnail=@IsThumbnail, IsWatermark=@IsWatermark, IsDesc=@IsDesc, IsOK=@IsOK, UpdateTime=@UpdateTime, LastCollectPage=@LastCollectPage, FilterALeft=@FilterALeft, FilterARight=@FilterARight, FilterBLeft=@FilterBLeft, FilterBRight=@FilterBRight, FilterCLeft=@FilterCLeft, FilterCRight=@FilterCRight, IsHaveSameTitle=@IsHaveSameTitle from [xn_Collect] Where id=@id";
            else
                this.sql = "insert into [xn_Collect] (ItemName, Charset, SortID, ListUrl, ListPaingType, ListPaingUrl, ListPaingIDLeft, ListPaingIDRight, ListLeft, ListRight, PageUrlLeft, PageUrlRight, TitleLeft, TitleRight, ContentLeft, ContentRight, AuthorLeft, AuthorRight, SourceLeft, SourceRight, AddTimeLeft, AddTimeRight, PagePaingType, PagePaingLeft, PagePaingRight, PagePaingUrlLeft, PagePaingUrlRight, IsHaveIframe, IsHaveObject, IsHaveScript, IsHaveDiv, IsHaveClass, IsHaveStyle, IsHaveSpan, IsHaveImg, IsHaveFont, IsHaveA, IsHaveTable, IsHaveTr, IsHaveTd, IsHaveApplet, IsHaveHtml, IsSaveBeyond, IsThumbnail, IsWatermark, IsDesc, IsOK, UpdateTime, LastCollectPage, FilterALeft, FilterARight, FilterBLeft, FilterBRight, FilterCLeft, FilterCRight, IsHaveSameTitle) values (@ItemName, @Charset, @SortID, @ListUrl, @ListPaingType, @ListPaingUrl, @ListPaingIDLeft, @ListPaingIDRight, @ListLeft, @ListRight, @PageUrlLeft, @PageUrlRight, @TitleLeft, @TitleRight, @ContentLeft, @ContentRight, @AuthorLeft, @AuthorRight, @SourceLeft, @SourceRight, @AddTimeLeft, @AddTimeRight, @PagePaingType, @PagePaingLeft, @PagePaingRight, @PagePaingUrlLeft, @PagePaingUrlRight, @IsHaveIframe, @IsHaveObject, @IsHaveScript, @IsHaveDiv, @IsHaveClass, @IsHaveStyle, @IsHaveSpan, @IsHaveImg, @IsHaveFont, @IsHaveA, @IsHaveTable, @IsHaveTr, @IsHaveTd, @IsHaveApplet, @IsHaveHtml, @IsSaveBeyond, @IsThumbnail, @IsWatermark, @IsDesc, @IsOK, @UpdateTime, @LastCollectPage, @FilterALeft, @FilterARight, @FilterBLeft, @FilterBRight, @FilterCLeft, @FilterCRight, @IsHaveSameTitle)";
            // The connection opened here serves both the write and, for an insert, the follow-up
            // id lookup.
            this.conn = new SqlConnection(DB.ConnectionString);
            this.conn.Open();
            this.comm = new SqlCommand(this.sql, this.conn);
            this.comm.Parameters.AddWithValue("@ItemName", this.ItemName);
            this.comm.Parameters.AddWithValue("@Charset", this.Charset);
            this.comm.Parameters.AddWithValue("@SortID", this.SortID);
            this.comm.Parameters.AddWithValue("@ListUrl", this.ListUrl);
            this.comm.Parameters.AddWithValue("@ListPaingType", this.ListPaingType);
            this.comm.Parameters.AddWithValue("@ListPaingUrl", this.ListPaingUrl);
            this.comm.Parameters.AddWithValue("@ListPaingIDLeft", this.ListPaingIDLeft);
            this.comm.Parameters.AddWithValue("@ListPaingIDRight", this.ListPaingIDRight);
            this.comm.Parameters.AddWithValue("@ListLeft", this.ListLeft);
            this.comm.Parameters.AddWithValue("@ListRight", this.ListRight);
            this.comm.Parameters.AddWithValue("@PageUrlLeft", this.PageUrlLeft);
            this.comm.Parameters.AddWithValue("@PageUrlRight", this.PageUrlRight);
            this.comm.Parameters.AddWithValue("@TitleLeft", this.TitleLeft);
            this.comm.Parameters.AddWithValue("@TitleRight", this.TitleRight);
            this.comm.Parameters.AddWithValue("@ContentLeft", this.ContentLeft);
            this.comm.Parameters.AddWithValue("@ContentRight", this.ContentRight);
            this.comm.Parameters.AddWithValue("@AuthorLeft", this.AuthorLeft);
            this.comm.Parameters.AddWithValue("@AuthorRight", this.AuthorRight);
            this.comm.Parameters.AddWithValue("@SourceLeft", this.SourceLeft);
            this.comm.Parameters.AddWithValue("@SourceRight", this.SourceRight);
            this.comm.Parameters.AddWithValue("@AddTimeLeft", this.AddTimeLeft);
            this.comm.Parameters.AddWithValue("@AddTimeRight", this.AddTimeRight);
            this.comm.Parameters.AddWithValue("@PagePaingType", this.PagePaingType);
            this.comm.Parameters.AddWithValue("@PagePaingLeft", this.PagePaingLeft);
            this.comm.Parameters.AddWithValue("@PagePaingRight", this.PagePaingRight);
            this.comm.Parameters.AddWithValue("@PagePaingUrlLeft", this.PagePaingUrlLeft);
            this.comm.Parameters.AddWithValue("@PagePaingUrlRight", this.PagePaingUrlRight);
            this.comm.Parameters.AddWithValue("@IsHaveIframe", this.IsHaveIframe);
            this.comm.Parameters.AddWithValue("@IsHaveObject", this.IsHaveObject);
            this.comm.Parameters.AddWithValue("@IsHaveScript", this.IsHaveScript);
            this.comm.Parameters.AddWithValue("@IsHaveDiv", this.IsHaveDiv);
            this.comm.Parameters.AddWithValue("@IsHaveClass", this.IsHaveClass);
            this.comm.Parameters.AddWithValue("@IsHaveStyle", this.IsHaveStyle);
            this.comm.Parameters.AddWithValue("@IsHaveSpan", this.IsHaveSpan);
            this.comm.Parameters.AddWithValue("@IsHaveImg", this.IsHaveImg);
            this.comm.Parameters.AddWithValue("@IsHaveFont", this.IsHaveFont);
            this.comm.Parameters.AddWithValue("@IsHaveA", this.IsHaveA);
            this.comm.Parameters.AddWithValue("@IsHaveTable", this.IsHaveTable);
            this.comm.Parameters.AddWithValue("@IsHaveTr", this.IsHaveTr);
            this.comm.Parameters.AddWithValue("@IsHaveTd", this.IsHaveTd);
            this.comm.Parameters.AddWithValue("@IsHaveApplet", this.IsHaveApplet);
            this.comm.Parameters.AddWithValue("@IsHaveHtml", this.IsHaveHtml);
            this.comm.Parameters.AddWithValue("@IsSaveBeyond", this.IsSaveBeyond);
            this.comm.Parameters.AddWithValue("@IsThumbnail", this.IsThumbnail);
            this.comm.Parameters.AddWithValue("@IsWatermark", this.IsWatermark);
            this.comm.Parameters.AddWithValue("@IsDesc", this.IsDesc);
            this.comm.Parameters.AddWithValue("@IsOK", this.IsOK);
            this.comm.Parameters.AddWithValue("@UpdateTime", this.UpdateTime);
            // No field backs LastCollectPage. Every save, whether update or insert, sets that
            // column to the text "first".
            this.comm.Parameters.AddWithValue("@LastCollectPage", "first");
            this.comm.Parameters.AddWithValue("@FilterALeft", this.FilterALeft);
            this.comm.Parameters.AddWithValue("@FilterARight", this.FilterARight);
            this.comm.Parameters.AddWithValue("@FilterBLeft", this.FilterBLeft);
            this.comm.Parameters.AddWithValue("@FilterBRight", this.FilterBRight);
            this.comm.Parameters.AddWithValue("@FilterCLeft", this.FilterCLeft);
            this.comm.Parameters.AddWithValue("@FilterCRight", this.FilterCRight);
            this.comm.Parameters.AddWithValue("@IsHaveSameTitle", this.IsHaveSameTitle);
            // @id is added only for the update, because the insert text has no @id placeholder.
            if (this.id != "0") { this.comm.Parameters.AddWithValue("@id", this.id); }
            // The affected-row count is not checked.
            this.comm.ExecuteNonQuery();
            // After an insert, the new key is found by reusing the same command, whose parameters
            // still hold @SortID. The lookup picks the highest id among rows sharing this item's
            // SortID. For example, if the table then holds rows 10, 14 and 15 with SortID "3", id
            // becomes "15".
            if (this.id == "0")
            {
                // Only @SortID is used by this statement; the other parameters still attached to
                // the command are sent but not referenced.
                this.sql = "select top 1 id from [xn_Collect] where SortID=@SortID order by id desc";
                this.comm.CommandText = this.sql;
                this.dr = this.comm.ExecuteReader();
                // If nothing matches, id stays "0", and a second save would insert another row.
                if (this.dr.Read())
                {
                    this.id = dr["id"].ToString();
                }
                dr.Close(); dr.Dispose();
            }
            // The command and connection are disposed only here, after both the write and any id
            // lookup.
            this.comm.Dispose();
            this.conn.Close(); this.conn.Dispose();
            return true;
        }
    }
}
