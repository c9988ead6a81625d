-- IPAddress.mdb (Jet) as SQLite: the start script runs  sqlite3 xn/IP/IPAddress.mdb < xn/IP/IPAddress.sql
-- GetIPAddress.aspx turns a.b.c.d into a*256^3 + b*256^2 + c*256 + d and picks the narrowest range:
--   select top 1 country,city from [IP] where ip2>=N and ip1<=N order by ip2-ip1 asc
-- ip1/ip2 are the first/last address of a range as such numbers; country + city is the answer.
CREATE TABLE [IP] ([ip1] INTEGER, [ip2] INTEGER, [country] TEXT, [city] TEXT);
INSERT INTO [IP] VALUES (2130706432, 2147483647, '本机地址', '本地');           -- 127.0.0.0 - 127.255.255.255
INSERT INTO [IP] VALUES (167772160,  184549375,  '局域网', '私有地址');         -- 10.0.0.0 - 10.255.255.255
INSERT INTO [IP] VALUES (167837696,  167903231,  '局域网', '10.1 网段');        -- 10.1.0.0 - 10.1.255.255 (inside the range above)
INSERT INTO [IP] VALUES (2886729728, 2887778303, '局域网', '私有地址');         -- 172.16.0.0 - 172.31.255.255
INSERT INTO [IP] VALUES (3232235520, 3232301055, '局域网', '私有地址');         -- 192.168.0.0 - 192.168.255.255
INSERT INTO [IP] VALUES (3221225984, 3221226239, '测试网络', '文档示例地址');   -- 192.0.2.0 - 192.0.2.255 (TEST-NET-1)
