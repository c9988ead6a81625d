-- SQLite schema for the CMS database (stands in for the SQL Server database; the SqlClient
-- stand-in in stubs/SqlClient.cs opens App_Data/NAME.db for "database=NAME" in xn_ConnectionString).
-- Create with: sqlite3 App_Data/NAME.db < App_Data/schema.sql
-- Only the columns the code uses. Flags and bits are INTEGER (never BIT/BOOLEAN): the code compares
-- reader["flag"].ToString() with "0"/"1". DATETIME columns hold ISO text "yyyy-MM-dd HH:mm:ss";
-- datetime('now','localtime') plays getdate(). COLLATE NOCASE stands for SQL Server's *_CI_* collation
-- on the text columns compared with '='. AUTOINCREMENT ids play identity columns.
PRAGMA journal_mode=WAL;

CREATE TABLE [xn_User] (
  [ID]            INTEGER PRIMARY KEY AUTOINCREMENT,          -- int identity
  [UserName]      TEXT NOT NULL COLLATE NOCASE,               -- nvarchar(50) (bu_user_edit.cs:440)
  [Password]      TEXT,                                       -- nvarchar(32) MD5 hex
  [AddTime]       DATETIME DEFAULT (datetime('now','localtime')), -- never supplied on insert by the UI
  [AddIP]         TEXT,                                       -- nvarchar
  [UpdateTime]    DATETIME DEFAULT (datetime('now','localtime')),
  [LastLoginTime] DATETIME,                                   -- written as DateTime.Now.ToString()
  [LastLoginIP]   TEXT,
  [LoginTimes]    INTEGER DEFAULT 0,                          -- int (code tolerates NULL)
  [Power]         TEXT DEFAULT ''                             -- nvarchar/ntext, comma list, "System_Admin"
);

CREATE TABLE [xn_Sort] (
  [id]          INTEGER PRIMARY KEY AUTOINCREMENT,            -- int identity
  [Caption]     TEXT,                                         -- nvarchar (HtmlEncoded)
  [ParentID]    INTEGER NOT NULL DEFAULT 0,                   -- int; -1 = root row
  [Pew]         INTEGER NOT NULL DEFAULT 0,                   -- int sort order
  [ChildCount]  INTEGER NOT NULL DEFAULT 0,                   -- int; insert omits it, then ChildCount+1 on parent
  [Depth]       INTEGER NOT NULL DEFAULT 0,                   -- int
  [Folder]      TEXT COLLATE NOCASE,                          -- nvarchar "~/x"; uniqueness check
  [Title]       TEXT,
  [Keywords]    TEXT,
  [Description] TEXT,                                         -- nvarchar/ntext
  [SortTemplet] TEXT,
  [ReadTemplet] TEXT,
  [UpdateTime]  DATETIME DEFAULT (datetime('now','localtime'))
);

CREATE TABLE [xn_Article] (
  [id]          INTEGER PRIMARY KEY AUTOINCREMENT,            -- int identity
  [HtmlUrl]     TEXT COLLATE NOCASE,                          -- nvarchar(200); uniqueness check
  [Title]       TEXT COLLATE NOCASE,                          -- nvarchar (HtmlEncoded); dup-title checks
  [Content]     TEXT,                                         -- ntext
  [SortID]      INTEGER NOT NULL DEFAULT 0,                   -- int -> xn_Sort.id
  [Hide]        INTEGER NOT NULL DEFAULT 0,                   -- bit (C# bool param; Hide=0 filters)
  [ImgNews]     INTEGER NOT NULL DEFAULT 0,                   -- int (0,1..4; ImgNews>0)
  [Author]      TEXT,
  [Source]      TEXT,
  [SortTop]     INTEGER NOT NULL DEFAULT 0,                   -- bit (C# bool param; Convert.ToBoolean)
  [PicUrl]      TEXT,
  [AllPicUrl]   TEXT,                                         -- ntext, comma list
  [Keywords]    TEXT,
  [Description] TEXT,                                         -- ntext (FCKeditor HTML)
  [AddUser]     TEXT,                                         -- nvarchar user name
  [UpdateTime]  DATETIME DEFAULT (datetime('now','localtime')),  -- collector insert omits it
  [ReadTemplet] TEXT,
  [AddTime]     DATETIME DEFAULT (datetime('now','localtime')),
  [Hits]        INTEGER NOT NULL DEFAULT 0,                   -- int; Hits=Hits+1
  [IsCollect]   INTEGER NOT NULL DEFAULT 0,                   -- bit/int; 1 for scraped rows
  [CollectUrl]  TEXT COLLATE NOCASE                            -- nvarchar; dup-URL check
);

CREATE TABLE [xn_One] (
  [id]          INTEGER PRIMARY KEY AUTOINCREMENT,            -- int identity
  [Caption]     TEXT,
  [HtmlUrl]     TEXT,
  [Title]       TEXT,
  [Keywords]    TEXT,
  [Description] TEXT,
  [OneTemplet]  TEXT,
  [UpdateTime]  DATETIME DEFAULT (datetime('now','localtime'))  -- insert omits it; list orders by it
);

CREATE TABLE [xn_Comment] (
  [com_ID]        INTEGER PRIMARY KEY AUTOINCREMENT,          -- int identity
  [com_Content]   TEXT,                                       -- ntext (HtmlEncoded, <br />)
  [com_IP]        TEXT,                                       -- nvarchar
  [com_QQH]       INTEGER NOT NULL DEFAULT 0,                 -- int/tinyint "0"/"1" (NOT bit: compared ToString()=="1")
  [com_ArticleID] INTEGER NOT NULL DEFAULT 0,                 -- int; 0 = guestbook
  [com_Floor]     INTEGER NOT NULL DEFAULT 1,                 -- int; max+1, order by desc
  [com_AddTime]   DATETIME DEFAULT (datetime('now','localtime')),
  [com_UserID]    INTEGER DEFAULT 0,                          -- int; read only, never written
  [com_HaveHF]    INTEGER NOT NULL DEFAULT 0,                 -- int "0"/"1" (NOT bit)
  [com_HFContent] TEXT,                                       -- ntext
  [com_HFTime]    DATETIME,                                   -- set with getdate()
  [com_IsDel]     INTEGER NOT NULL DEFAULT 0                  -- bit/int; com_IsDel=0 filters
);

CREATE TABLE [xn_Collect] (
  [id]                INTEGER PRIMARY KEY AUTOINCREMENT,      -- int identity
  [ItemName]          TEXT,                                   -- nvarchar(100)
  [Charset]           TEXT,                                   -- gb2312/utf-8/big5
  [SortID]            INTEGER NOT NULL DEFAULT 0,             -- int
  [ListUrl]           TEXT,                                   -- nvarchar(200)
  [ListPaingType]     INTEGER NOT NULL DEFAULT 0,             -- "0"/"1"
  [ListPaingUrl]      TEXT,                                   -- nvarchar(200), contains {$ID}
  [ListPaingIDLeft]   TEXT,                                   -- nvarchar: leading zeros matter
  [ListPaingIDRight]  TEXT,                                   -- nvarchar: leading zeros matter
  [ListLeft]          TEXT, [ListRight]        TEXT,
  [PageUrlLeft]       TEXT, [PageUrlRight]     TEXT,
  [TitleLeft]         TEXT, [TitleRight]       TEXT,
  [ContentLeft]       TEXT, [ContentRight]     TEXT,
  [AuthorLeft]        TEXT, [AuthorRight]      TEXT,
  [SourceLeft]        TEXT, [SourceRight]      TEXT,
  [AddTimeLeft]       TEXT, [AddTimeRight]     TEXT,
  [PagePaingType]     INTEGER NOT NULL DEFAULT 0,             -- "0"/"1"
  [PagePaingLeft]     TEXT, [PagePaingRight]   TEXT,
  [PagePaingUrlLeft]  TEXT, [PagePaingUrlRight] TEXT,
  [IsHaveIframe]      INTEGER NOT NULL DEFAULT 0,             -- flags: "0"/"1", compared as strings (NOT bit)
  [IsHaveObject]      INTEGER NOT NULL DEFAULT 0,
  [IsHaveScript]      INTEGER NOT NULL DEFAULT 0,
  [IsHaveDiv]         INTEGER NOT NULL DEFAULT 1,
  [IsHaveClass]       INTEGER NOT NULL DEFAULT 0,
  [IsHaveStyle]       INTEGER NOT NULL DEFAULT 1,
  [IsHaveSpan]        INTEGER NOT NULL DEFAULT 1,
  [IsHaveImg]         INTEGER NOT NULL DEFAULT 1,
  [IsHaveFont]        INTEGER NOT NULL DEFAULT 0,
  [IsHaveA]           INTEGER NOT NULL DEFAULT 0,
  [IsHaveTable]       INTEGER NOT NULL DEFAULT 1,
  [IsHaveTr]          INTEGER NOT NULL DEFAULT 1,
  [IsHaveTd]          INTEGER NOT NULL DEFAULT 1,
  [IsHaveApplet]      INTEGER NOT NULL DEFAULT 0,
  [IsHaveHtml]        INTEGER NOT NULL DEFAULT 1,
  [IsSaveBeyond]      INTEGER NOT NULL DEFAULT 1,
  [IsThumbnail]       INTEGER NOT NULL DEFAULT 1,
  [IsWatermark]       INTEGER NOT NULL DEFAULT 1,
  [IsDesc]            INTEGER NOT NULL DEFAULT 1,
  [IsOK]              INTEGER NOT NULL DEFAULT 0,
  [UpdateTime]        DATETIME DEFAULT (datetime('now','localtime')), -- written as DateTime.Now.ToString()
  [LastCollectPage]   TEXT DEFAULT 'first',                   -- nvarchar: "first" or a page number
  [FilterALeft]       TEXT, [FilterARight]     TEXT,
  [FilterBLeft]       TEXT, [FilterBRight]     TEXT,
  [FilterCLeft]       TEXT, [FilterCRight]     TEXT,
  [IsHaveSameTitle]   INTEGER NOT NULL DEFAULT 0
);

-- The administrator: user admin, password admin. Password is MD5.GetMD5("admin"), uppercase hex MD5 of
-- the UTF-8 bytes. System_Admin grants every power (Power.IsHavePower); the other powers are listed as
-- well, comma-separated as bu_user_edit.Save writes them, so they stay checked if the admin edits himself.
INSERT INTO [xn_User] ([UserName], [Password], [AddIP], [LoginTimes], [Power]) VALUES (
  'admin', '21232F297A57A5A743894A0E4A801FC3', '127.0.0.1', 0,
  'System_Admin,User_Add,User_Edit,User_Del,UserSelf_Edit,Sort_Add,Sort_Edit,Sort_Del,Sort_Unite,One_Admin,Article_Add,Article_Edit,Article_Del,ArticleSelf_Edit,ArticleSelf_Del,GuestBook_Admin,Comment_Admin,Link_Admin,Collect_Admin,Create_Admin,Watermark_Admin');
-- The root category (ParentID -1) is not seeded: sort_list.aspx inserts it when it is missing.

-- Novel module (Novel.* in CMS/src/Novel): categories, novels, chapters. Novel.Config.ConnectionString
-- (xs_ConnectionString) defaults to this database.
CREATE TABLE [xs_Sort] (
  [id]         INTEGER PRIMARY KEY AUTOINCREMENT,
  [Caption]    TEXT COLLATE NOCASE                            -- category name as the novel site gives it
);

CREATE TABLE [xs_Novel] (
  [id]         INTEGER PRIMARY KEY AUTOINCREMENT,
  [Name]       TEXT COLLATE NOCASE,                           -- name + author: a novel is stored once
  [Author]     TEXT COLLATE NOCASE,
  [Summary]    TEXT,
  [SortID]     INTEGER NOT NULL DEFAULT 0,                    -- -> xs_Sort.id
  [UpdateTime] TEXT,                                          -- as the novel site writes it
  [StateName]  TEXT,
  [PicUrl]     TEXT,
  [VolumeUrl]  TEXT,                                          -- chapter index page
  [FromUrl]    TEXT,                                          -- the novel's page
  [AddTime]    DATETIME DEFAULT (datetime('now','localtime'))
);

CREATE TABLE [xs_Chapter] (
  [id]         INTEGER PRIMARY KEY AUTOINCREMENT,             -- order of the chapters
  [NovelID]    INTEGER NOT NULL,                              -- -> xs_Novel.id
  [VolumeName] TEXT,
  [Name]       TEXT,
  [Content]    TEXT,                                          -- HTML
  [FromUrl]    TEXT,                                          -- a chapter page is stored once a novel
  [AddTime]    DATETIME DEFAULT (datetime('now','localtime'))
);
