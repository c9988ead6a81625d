-- Keywords.mdb (Jet) as SQLite: the start script runs  sqlite3 xn/db/Keywords.mdb < xn/db/Keywords.sql
-- Read once by CMS.Config.Web (select [Value] from [Key]) and matched against article titles.
CREATE TABLE [Key] ([Value] TEXT);
INSERT INTO [Key] ([Value]) VALUES ('新闻');
INSERT INTO [Key] ([Value]) VALUES ('科技');
INSERT INTO [Key] ([Value]) VALUES ('体育');
INSERT INTO [Key] ([Value]) VALUES ('教育');
INSERT INTO [Key] ([Value]) VALUES ('娱乐');
INSERT INTO [Key] ([Value]) VALUES ('财经');
INSERT INTO [Key] ([Value]) VALUES ('汽车');
INSERT INTO [Key] ([Value]) VALUES ('健康');
