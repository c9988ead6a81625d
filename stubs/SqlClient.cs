// Stands in for System.Data.SqlClient (the SQL Server provider; there is no SQL Server here).
// SqlConnection/SqlCommand/SqlParameterCollection/SqlParameter/SqlDataReader offer only the members
// the CMS calls and hand the work to Mono.Data.Sqlite. "server=..; uid=..; pwd=..; database=NAME;"
// opens App_Data/NAME.db under the web root ("Data Source=path" also works). The T-SQL SQLite lacks
// is rewritten (SqliteBridge.Rewrite): top N, >all/<all(...), delete [t] where, update [t] set .. from [t],
// getdate(). Compiled into the site's assembly, these types win over System.Data's (CS0436).
namespace System.Data.SqlClient
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.IO;
    using System.Text;
    using System.Text.RegularExpressions;
    using System.Web;
    using Mono.Data.Sqlite;

    public class SqlConnection : IDisposable
    {
        readonly string connectionString;
        internal SqliteConnection Inner;
        internal readonly List<SqliteBridge.Rows> Readers = new List<SqliteBridge.Rows>(); // closed with the connection, as SQL Server does

        public SqlConnection(string connectionString)
        {
            this.connectionString = connectionString;
        }

        public void Open()
        {
            if (string.IsNullOrEmpty(connectionString))
                throw new InvalidOperationException("The ConnectionString property has not been initialized.");
            Inner = SqliteBridge.Open(SqliteBridge.DatabasePath(connectionString), true);
        }

        public void Close()
        {
            if (Inner != null)
            {
                Readers.ForEach(r => r.Close());
                Readers.Clear();
                Inner.Close();
                Inner.Dispose();
                Inner = null;
            }
        }

        public void Dispose()
        {
            Close();
        }
    }

    public class SqlParameter
    {
        public SqlParameter(string parameterName, object value)
        {
            ParameterName = parameterName;
            Value = value;
        }

        public string ParameterName { get; set; }
        public object Value { get; set; }
    }

    public class SqlParameterCollection
    {
        readonly List<SqlParameter> items = new List<SqlParameter>();

        public SqlParameter AddWithValue(string parameterName, object value)
        {
            SqlParameter p = new SqlParameter(parameterName, value);
            items.Add(p);
            return p;
        }

        public void Clear()
        {
            items.Clear();
        }

        public SqlParameter this[string parameterName]
        {
            get
            {
                SqlParameter p = Find(parameterName);
                if (p == null)
                    throw new IndexOutOfRangeException("No parameter named " + parameterName + ".");
                return p;
            }
        }

        // Names compare without case, as SQL Server's do; the first one added wins.
        internal SqlParameter Find(string name)
        {
            string bare = name.TrimStart('@');
            foreach (SqlParameter p in items)
                if (string.Equals(p.ParameterName.TrimStart('@'), bare, StringComparison.OrdinalIgnoreCase))
                    return p;
            return null;
        }
    }

    public class SqlCommand : IDisposable
    {
        readonly SqlParameterCollection parameters = new SqlParameterCollection();

        public SqlCommand()
        {
        }

        public SqlCommand(string cmdText, SqlConnection connection)
        {
            CommandText = cmdText;
            Connection = connection;
        }

        public SqlConnection Connection { get; set; }
        public string CommandText { get; set; }
        public SqlParameterCollection Parameters { get { return parameters; } }

        public SqlDataReader ExecuteReader()
        {
            SqliteCommand c = Build();
            try
            {
                SqliteBridge.Rows rows = new SqliteBridge.Rows(c, c.ExecuteReader());
                Connection.Readers.RemoveAll(r => r.Closed);
                Connection.Readers.Add(rows);
                return new SqlDataReader(rows);
            }
            catch
            {
                c.Dispose();
                throw;
            }
        }

        public int ExecuteNonQuery()
        {
            using (SqliteCommand c = Build())
                return c.ExecuteNonQuery();
        }

        public void Dispose()
        {
        }

        SqliteCommand Build()
        {
            if (Connection == null || Connection.Inner == null)
                throw new InvalidOperationException("The command needs an open connection.");
            return SqliteBridge.Command(Connection.Inner, CommandText, parameters);
        }
    }

    public class SqlDataReader : IDisposable
    {
        readonly SqliteBridge.Rows rows;

        internal SqlDataReader(SqliteBridge.Rows rows)
        {
            this.rows = rows;
        }

        public bool Read() { return rows.Read(); }
        public object this[string name] { get { return rows[name]; } }
        public void Close() { rows.Close(); }
        public void Dispose() { rows.Close(); }
    }

    /// <summary>Shared by the SqlClient and OleDb stand-ins: opening, T-SQL rewriting, binding, reading.</summary>
    internal static class SqliteBridge
    {
        const string IsoFormat = "yyyy-MM-dd HH:mm:ss";

        // ---- connections ----

        /// <summary>"database=NAME" gives App_Data/NAME.db; "Data Source=path" is used as is
        /// (relative paths are taken under App_Data).</summary>
        internal static string DatabasePath(string connectionString)
        {
            string database = null, dataSource = null;
            foreach (string part in connectionString.Split(';'))
            {
                int eq = part.IndexOf('=');
                if (eq < 0) continue;
                string key = part.Substring(0, eq).Trim().ToLowerInvariant();
                string value = part.Substring(eq + 1).Trim();
                if (key == "database" || key == "initial catalog") database = value;
                else if (key == "data source") dataSource = value;
            }
            if (!string.IsNullOrEmpty(dataSource))
                return Path.IsPathRooted(dataSource) ? dataSource : Path.Combine(AppDataDirectory(), dataSource);
            if (string.IsNullOrEmpty(database))
                throw new ArgumentException("The connection string names no database: " + connectionString);
            if (!database.EndsWith(".db", StringComparison.OrdinalIgnoreCase)) database += ".db";
            return Path.Combine(AppDataDirectory(), database);
        }

        static string AppDataDirectory()
        {
            HttpContext context = HttpContext.Current;
            if (context != null)
            {
                try { return context.Server.MapPath("~/App_Data/"); }
                catch (Exception) { }
            }
            return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "App_Data");
        }

        /// <summary>Opens an existing file (a missing one fails, as a missing database or .mdb would).
        /// WAL lets one connection read while another writes; the busy timeout covers writer/writer waits.
        /// Mono.Data.Sqlite runs "PRAGMA journal_mode=&lt;Journal Mode&gt;" on open (Delete unless told), so the
        /// mode goes in the connection string; "Default" leaves the file's mode alone.</summary>
        internal static SqliteConnection Open(string path, bool wal)
        {
            SqliteConnection c;
            try
            {
                c = OpenWith(path, wal ? "WAL" : "Default");
            }
            catch (SqliteException)
            {
                if (!wal) throw;
                c = OpenWith(path, "Default"); // switching to WAL needs the file to itself; the schema sets WAL anyway
            }
            Pragma(c, "PRAGMA busy_timeout=15000");
            return c;
        }

        static SqliteConnection OpenWith(string path, string journalMode)
        {
            SqliteConnection c = new SqliteConnection("Data Source=" + path + ";Version=3;FailIfMissing=True;Journal Mode=" + journalMode);
            try
            {
                c.Open();
                return c;
            }
            catch
            {
                c.Dispose();
                throw;
            }
        }

        static void Pragma(SqliteConnection c, string sql)
        {
            using (SqliteCommand cmd = c.CreateCommand())
            {
                cmd.CommandText = sql;
                cmd.ExecuteNonQuery();
            }
        }

        // ---- commands ----

        internal static SqliteCommand Command(SqliteConnection connection, string tsql, SqlParameterCollection parameters)
        {
            string sql = Rewrite(tsql);
            SqliteCommand c = connection.CreateCommand();
            c.CommandText = sql;
            if (parameters != null)
            {
                // bind only what the statement names (SqlClient ignores the rest); a name used twice binds once
                HashSet<string> seen = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
                foreach (Match m in ParamRx.Matches(Mask(sql)))
                {
                    if (!seen.Add(m.Value)) continue;
                    SqlParameter p = parameters.Find(m.Value);
                    if (p != null) c.Parameters.AddWithValue(m.Value, ToDbValue(p.Value));
                }
            }
            return c;
        }

        static readonly Regex ParamRx = new Regex(@"@\w+", RegexOptions.Compiled);

        /// <summary>bool as 0/1, integers as long, DateTime (and strings in the culture's DateTime.ToString()
        /// form) as ISO text, so dates sort and read back as DateTime.</summary>
        static object ToDbValue(object v)
        {
            if (v == null || v is DBNull) return DBNull.Value;
            if (v is bool) return (bool)v ? 1L : 0L;
            if (v is int || v is long || v is short || v is byte) return Convert.ToInt64(v);
            if (v is DateTime) return ((DateTime)v).ToString(IsoFormat, CultureInfo.InvariantCulture);
            string s = v as string;
            if (s != null)
            {
                DateTime d;
                if (s.Length >= 8 && char.IsDigit(s[0]) &&
                    DateTime.TryParseExact(s, "G", CultureInfo.CurrentCulture, DateTimeStyles.None, out d))
                    return d.ToString(IsoFormat, CultureInfo.InvariantCulture);
                return s;
            }
            return v;
        }

        // ---- T-SQL -> SQLite ----

        static readonly Regex TopRx = new Regex(@"\bselect\s+(?:distinct\s+)?(top\s*\(?\s*(\d+)\s*\)?\s+)", RegexOptions.IgnoreCase | RegexOptions.Compiled);
        static readonly Regex AllRx = new Regex(@"(?<![<>!])(>=|<=|>|<)\s*all\s*\(", RegexOptions.IgnoreCase | RegexOptions.Compiled);
        static readonly Regex SelectHeadRx = new Regex(@"^\s*select\s+(?:distinct\s+)?(?:top\s*\(?\s*\d+\s*\)?\s+)?", RegexOptions.IgnoreCase);
        static readonly Regex FromRx = new Regex(@"\bfrom\b", RegexOptions.IgnoreCase | RegexOptions.Compiled);
        static readonly Regex DeleteRx = new Regex(@"\bdelete\s+(?!from\b)(?=[\[\w])", RegexOptions.IgnoreCase | RegexOptions.Compiled);
        static readonly Regex UpdateRx = new Regex(@"\bupdate\s+(\[[^\]]+\]|\w+)\s+set\b", RegexOptions.IgnoreCase | RegexOptions.Compiled);
        static readonly Regex UpdateFromRx = new Regex(@"\s+from\s+(\[[^\]]+\]|\w+)(?=\s+where\b|\s*;|\s*$)", RegexOptions.IgnoreCase);
        static readonly Regex GetDateRx = new Regex(@"\bgetdate\s*\(\s*\)", RegexOptions.IgnoreCase | RegexOptions.Compiled);

        /// <summary>Rewrites only what SQLite lacks; string literals are never touched.</summary>
        internal static string Rewrite(string sql)
        {
            if (string.IsNullOrEmpty(sql)) return sql;
            sql = RewriteAll(sql);
            sql = RewriteTop(sql);
            sql = Replace(sql, DeleteRx, m => m.Value + "from ");
            sql = RewriteUpdateFrom(sql);
            sql = Replace(sql, GetDateRx, m => "datetime('now','localtime')");
            return sql;
        }

        /// <summary>Blanks the inside of '...' literals (same length), so patterns and brackets only see SQL.</summary>
        static string Mask(string sql)
        {
            StringBuilder b = new StringBuilder(sql);
            bool inString = false;
            for (int i = 0; i < b.Length; i++)
            {
                if (b[i] == '\'')
                {
                    if (inString && i + 1 < b.Length && b[i + 1] == '\'') { b[i] = ' '; b[i + 1] = ' '; i++; continue; }
                    inString = !inString;
                }
                else if (inString) b[i] = ' ';
            }
            return b.ToString();
        }

        static string Replace(string sql, Regex rx, Func<Match, string> f)
        {
            MatchCollection ms = rx.Matches(Mask(sql));
            for (int i = ms.Count - 1; i >= 0; i--)
                sql = sql.Substring(0, ms[i].Index) + f(ms[i]) + sql.Substring(ms[i].Index + ms[i].Length);
            return sql;
        }

        /// <summary>Index of the ')' closing the query level that contains <paramref name="from"/>
        /// (or of a ';' at that level, or the end of the text).</summary>
        static int ScopeEnd(string masked, int from)
        {
            int depth = 0;
            for (int i = from; i < masked.Length; i++)
            {
                char c = masked[i];
                if (c == '(') depth++;
                else if (c == ')') { if (depth == 0) return i; depth--; }
                else if (c == ';' && depth == 0) return i;
            }
            return masked.Length;
        }

        /// <summary>select [distinct] top N ... → select [distinct] ... LIMIT N, at the end of that query
        /// level (so inside subqueries too, after their ORDER BY).</summary>
        static string RewriteTop(string sql)
        {
            while (true)
            {
                string masked = Mask(sql);
                Match m = TopRx.Match(masked);
                if (!m.Success) return sql;
                Group top = m.Groups[1];
                int end = ScopeEnd(masked, top.Index + top.Length);
                while (end > top.Index + top.Length && char.IsWhiteSpace(sql[end - 1])) end--;
                sql = sql.Substring(0, end) + " LIMIT " + m.Groups[2].Value + sql.Substring(end);
                sql = sql.Remove(top.Index, top.Length);
            }
        }

        /// <summary>x >all(select [top k] y from ...) → x > (select max(__allk) from (select [top k] y as __allk from ...));
        /// &lt; and &lt;= use min. The alias lets qualified names like xn_Article.id leave the derived table.</summary>
        static string RewriteAll(string sql)
        {
            int start = 0;
            while (true)
            {
                string masked = Mask(sql);
                Match m = AllRx.Match(masked, start);
                if (!m.Success) return sql;
                int open = m.Index + m.Length - 1;
                int close = ScopeEnd(masked, open + 1);
                if (close >= masked.Length || masked[close] != ')') return sql;
                string inner = sql.Substring(open + 1, close - open - 1);
                string maskedInner = masked.Substring(open + 1, close - open - 1);
                Match head = SelectHeadRx.Match(maskedInner);
                int colEnd = head.Success ? FromAtDepthZero(maskedInner, head.Length) : -1;
                if (colEnd < 0) { start = m.Index + m.Length; continue; }
                while (colEnd > head.Length && char.IsWhiteSpace(inner[colEnd - 1])) colEnd--;
                string op = m.Groups[1].Value;
                string agg = op[0] == '>' ? "max" : "min";
                string replacement = op + " (select " + agg + "(__allk) from (" +
                    inner.Substring(0, colEnd) + " as __allk" + inner.Substring(colEnd) + "))";
                sql = sql.Substring(0, m.Index) + replacement + sql.Substring(close + 1);
                start = m.Index + replacement.Length;
            }
        }

        static int FromAtDepthZero(string masked, int from)
        {
            int depth = 0;
            for (int i = from; i < masked.Length; i++)
            {
                char c = masked[i];
                if (c == '(') depth++;
                else if (c == ')') depth--;
                else if (depth == 0 && (c == 'f' || c == 'F'))
                {
                    Match m = FromRx.Match(masked, i);
                    if (m.Success && m.Index == i) return i;
                }
            }
            return -1;
        }

        /// <summary>update [t] set ... from [t] where ... → update [t] set ... where ... (same table only;
        /// SQLite's UPDATE ... FROM would make the column names ambiguous).</summary>
        static string RewriteUpdateFrom(string sql)
        {
            string masked = Mask(sql);
            Match u = UpdateRx.Match(masked);
            while (u.Success)
            {
                string target = u.Groups[1].Value.Trim('[', ']');
                int end = ScopeEnd(masked, u.Index + u.Length);
                int depth = 0;
                for (int i = u.Index + u.Length; i < end; i++)
                {
                    char c = masked[i];
                    if (c == '(') depth++;
                    else if (c == ')') depth--;
                    else if (depth == 0 && char.IsWhiteSpace(c))
                    {
                        Match f = UpdateFromRx.Match(masked, i);
                        if (f.Success && f.Index == i && f.Index + f.Length <= end &&
                            string.Equals(f.Groups[1].Value.Trim('[', ']'), target, StringComparison.OrdinalIgnoreCase))
                        {
                            sql = sql.Remove(f.Index, f.Length);
                            masked = masked.Remove(f.Index, f.Length);
                            end -= f.Length;
                        }
                    }
                }
                u = UpdateRx.Match(masked, end);
            }
            return sql;
        }

        // ---- readers ----

        /// <summary>A result set with case-insensitive column lookup (the first of two same-named columns wins),
        /// DBNull for NULL, long for INTEGER columns, DateTime for DATETIME columns (text that isn't a date
        /// comes back as the string). Closing it also disposes the command.</summary>
        internal sealed class Rows
        {
            readonly SqliteCommand command;
            readonly SqliteDataReader reader;
            readonly Dictionary<string, int> ordinals = new Dictionary<string, int>(StringComparer.OrdinalIgnoreCase);
            bool closed;
            internal bool Closed { get { return closed; } }

            internal Rows(SqliteCommand command, SqliteDataReader reader)
            {
                this.command = command;
                this.reader = reader;
                for (int i = 0; i < reader.FieldCount; i++)
                    if (!ordinals.ContainsKey(reader.GetName(i))) ordinals.Add(reader.GetName(i), i);
            }

            internal bool Read()
            {
                return !closed && reader.Read();
            }

            internal object this[string name]
            {
                get
                {
                    int i;
                    if (!ordinals.TryGetValue(name, out i))
                        throw new IndexOutOfRangeException(name);
                    if (reader.IsDBNull(i)) return DBNull.Value;
                    try
                    {
                        return reader.GetValue(i);
                    }
                    catch (FormatException)
                    {
                        // a DATETIME column holding text in another form: parse it like SQL Server would, or give the text
                        string s = reader.GetString(i);
                        DateTime d;
                        if (DateTime.TryParse(s, CultureInfo.CurrentCulture, DateTimeStyles.None, out d)) return d;
                        return s;
                    }
                }
            }

            internal void Close()
            {
                if (closed) return;
                closed = true;
                reader.Close();
                command.Dispose();
            }
        }
    }
}
