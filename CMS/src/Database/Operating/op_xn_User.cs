/*
 * Reads and writes rows of the xn_User table through parameterized SQL, opening and disposing a
 * fresh connection from DB.ConnectionString inside each method. Lookups return "0" or null when no
 * row matches. Writes return the affected user's ID, or "0" when nothing was done, so callers test
 * results against "0". Insert and Update build their column lists only from the non-null fields of
 * st_xn_User, which leaves null fields out of the statement rather than writing NULL. Insert
 * checks that the user name is free through GetIDByUserName before adding a row.
 */
using System;
using rallarix.fun;
using System.Data.SqlClient;
using CMS.Config;
using CMS.Database.Structure;

namespace CMS.Database.Operating
{
    /// <summary>
    /// 关于表xn_User的数据库操作类。
    /// </summary>
    public class op_xn_User
    {
        /// <summary>
        /// Costs one query through GetIDByUserName; true means a row with this exact name exists.
        /// </summary>
        public static bool IsHaveUserName(string UserName)
        {
            bool Have = false;
            string UserID = GetIDByUserName(UserName);
            if (UserID != "0")
            {
                Have = true;
            }
            return Have;
        }
        /// <summary>
        /// Returns the first matching row's ID as text, or "0" when there is none. Login and Insert
        /// both rely on this "0" result.
        /// </summary>
        public static string GetIDByUserName(string UserName)
        {
            string UserID = "0";
            string sql = "select top 1 ID from [xn_User] where UserName=@UserName";
            SqlConnection conn = new SqlConnection(DB.ConnectionString);
            SqlCommand cmd = new SqlCommand(sql, conn);
            cmd.Parameters.AddWithValue("@UserName", UserName);
            conn.Open();
            SqlDataReader dr = cmd.ExecuteReader();
            if (dr.Read())
            {
                UserID = dr["ID"].ToString();
            }
            dr.Close();
            dr.Dispose();
            cmd.Dispose();
            conn.Close();
            conn.Dispose();
            return UserID;
        }
        /// <summary>
        /// Unlike GetIDByUserName, this returns null rather than "0" when no row has the ID.
        /// </summary>
        public static string GetUserNameByID(string UserID)
        {
            string UserName = null;
            string sql = "select top 1 UserName from [xn_User] where ID=@ID";
            SqlConnection conn = new SqlConnection(DB.ConnectionString);
            SqlCommand cmd = new SqlCommand(sql, conn);
            cmd.Parameters.AddWithValue("@ID", UserID);
            conn.Open();
            SqlDataReader dr = cmd.ExecuteReader();
            if (dr.Read())
            {
                UserName = dr["UserName"].ToString();
            }
            dr.Close();
            dr.Dispose();
            cmd.Dispose();
            conn.Close();
            conn.Dispose();
            return UserName;
        }

        /// <summary>
        /// Returns null when no row matches. user.ID is copied from the argument, not read from the
        /// row. Every column is converted with ToString, so a database NULL arrives as an empty
        /// string rather than null.
        /// </summary>
        public static st_xn_User GetData(string ID)
        {
            st_xn_User user = null;
            string sql = "select top 1 AddTime, AddIP, LastLoginIP, LastLoginTime, LoginTimes, Password, Power, UpdateTime, UserName from [xn_User] where ID=@ID";
            SqlConnection conn = new SqlConnection(DB.ConnectionString);
            SqlCommand cmd = new SqlCommand(sql, conn);
            cmd.Parameters.AddWithValue("@ID", ID);
            conn.Open();
            SqlDataReader dr = cmd.ExecuteReader();
            if (dr.Read())
            {
                user = new st_xn_User();
                user.AddTime = dr["AddTime"].ToString();
                user.AddIP = dr["AddIP"].ToString();
                user.ID = ID;
                user.LastLoginIP = dr["LastLoginIP"].ToString();
                user.LastLoginTime = dr["LastLoginTime"].ToString();
                user.LoginTimes = dr["LoginTimes"].ToString();
                user.Password = dr["Password"].ToString();
                user.Power = dr["Power"].ToString();
                user.UpdateTime = dr["UpdateTime"].ToString();
                user.UserName = dr["UserName"].ToString();
            }
            dr.Close();
            dr.Dispose();
            cmd.Dispose();
            conn.Close();
            conn.Dispose();
            return user;
        }

        /// <summary>
        /// A non-integer ID skips the query entirely; that case and an ID with no row both return
        /// null.
        /// </summary>
        public static string GetPower(string ID)
        {
            string Power = null;
            if (TextSet.IsInteger(ID))
            {
                string sql = "select top 1 Power from [xn_User] where ID=@ID";
                SqlConnection conn = new SqlConnection(DB.ConnectionString);
                SqlCommand cmd = new SqlCommand(sql, conn);
                cmd.Parameters.AddWithValue("@ID", ID);
                conn.Open();
                SqlDataReader dr = cmd.ExecuteReader();
                if (dr.Read())
                {
                    Power = dr["Power"].ToString();
                }
                dr.Close();
                dr.Dispose();
                cmd.Dispose();
                conn.Close();
                conn.Dispose();
            }
            return Power;
        }

        /// <summary>
        /// Returns the new row's ID, or "0" when the user name is already taken, in which case
        /// nothing is inserted.
        /// </summary>
        public static string Insert(st_xn_User user)
        {
            string UserID = "0";
            if (IsHaveUserName(user.UserName))
            {
            }
            else
            {
                // str1 collects column names and str2 the matching parameter names in the same
                // order. For example, with only Password set besides UserName, the statement
                // becomes insert into [xn_User] (UserName, Password) values (@UserName,
                // @Password).
                string str1 = "UserName";
                string str2 = "@UserName";
                SqlCommand cmd = new SqlCommand();
                cmd.Parameters.AddWithValue("@UserName", user.UserName);
                if (user.AddTime != null)
                {
                    str1 += ", AddTime";
                    str2 += ", @AddTime";
                    cmd.Parameters.AddWithValue("@AddTime", user.AddTime);
                }
                if (user.AddIP != null)
                {
                    str1 += ", AddIP";
                    str2 += ", @AddIP";
                    cmd.Parameters.AddWithValue("@AddIP", user.AddIP);
                }
                if (user.LastLoginIP != null)
                {
                    str1 += ", LastLoginIP";
                    str2 += ", @LastLoginIP";
                    cmd.Parameters.AddWithValue("@LastLoginIP", user.LastLoginIP);
                }
                if (user.LastLoginTime != null)
                {
                    str1 += ", LastLoginTime";
                    str2 += ", @LastLoginTime";
                    cmd.Parameters.AddWithValue("@LastLoginTime", user.LastLoginTime);
                }
                if (user.LoginTimes != null)
                {
                    str1 += ", LoginTimes";
                    str2 += ", @LoginTimes";
                    cmd.Parameters.AddWithValue("@LoginTimes", user.LoginTimes);
                }
                if (user.Password != null)
                {
                    str1 += ", Password";
                    str2 += ", @Password";
                    cmd.Parameters.AddWithValue("@Password", user.Password);
                }
                if (user.Power != null)
                {
                    str1 += ", Power";
                    str2 += ", @Power";
                    cmd.Parameters.AddWithValue("@Power", user.Power);
                }
                if (user.UpdateTime != null)
                {
                    str1 += ", UpdateTime";
                    str2 += ", @UpdateTime";
                    cmd.Parameters.AddWithValue("@UpdateTime", user.UpdateTime);
                }
                SqlConnection conn = new SqlConnection(DB.ConnectionString);
                cmd.Connection = conn;
                // The finally block disposes the command and the connection even when the insert
                // or the lookup throws.
                try
                {
                    conn.Open();
                    cmd.CommandText = "insert into [xn_User] (" + str1 + ") values (" + str2 + ")";
                    cmd.ExecuteNonQuery();
                    // The new ID is read back by user name on the same command, which still
                    // carries the @UserName parameter the lookup needs.
                    cmd.CommandText = "select top 1 ID from [xn_User] where UserName=@UserName";
                    SqlDataReader dr = cmd.ExecuteReader();
                    if (dr.Read())
                    {
                        UserID = dr["ID"].ToString();
                    }
                    dr.Close();
                    dr.Dispose();
                }
                finally
                {
                    cmd.Dispose();
                    conn.Close();
                    conn.Dispose();
                }
            }
            return UserID;
        }

        /// <summary>
        /// Targets the row given by user.ID or, when that is empty, the ID found for UserName. The
        /// lookup result is stored back into user.ID. Returns the ID when at least one row changed,
        /// else "0".
        /// </summary>
        public static string Update(st_xn_User user)
        {
            string UserID = "0";
            if (string.IsNullOrEmpty(user.ID))
            {
                user.ID = GetIDByUserName(user.UserName);
            }
            if (user.ID != "0")
            {
                // UpdateTime is always set to the current time, so any value in user.UpdateTime is
                // not used here.
                string str = "UpdateTime=@UpdateTime";
                SqlCommand cmd = new SqlCommand();
                cmd.Parameters.AddWithValue("@UpdateTime", System.DateTime.Now);
                // A null field leaves its column unchanged, while an empty string is written as
                // empty. An object from GetData carries "" for NULL columns, so passing it back
                // writes "" over those NULLs.
                if (user.UserName != null)
                {
                    str += ", UserName=@UserName";
                    cmd.Parameters.AddWithValue("@UserName", user.UserName);
                }
                if (user.AddTime != null)
                {
                    str += ", AddTime=@AddTime";
                    cmd.Parameters.AddWithValue("@AddTime", user.AddTime);
                }
                if (user.AddIP != null)
                {
                    str += ", AddIP=@AddIP";
                    cmd.Parameters.AddWithValue("@AddIP", user.AddIP);
                }
                if (user.LastLoginIP != null)
                {
                    str += ", LastLoginIP=@LastLoginIP";
                    cmd.Parameters.AddWithValue("@LastLoginIP", user.LastLoginIP);
                }
                if (user.LastLoginTime != null)
                {
                    str += ", LastLoginTime=@LastLoginTime";
                    cmd.Parameters.AddWithValue("@LastLoginTime", user.LastLoginTime);
                }
                if (user.LoginTimes != null)
                {
                    str += ", LoginTimes=@LoginTimes";
                    cmd.Parameters.AddWithValue("@LoginTimes", user.LoginTimes);
                }
                if (user.Password != null)
                {
                    str += ", Password=@Password";
                    cmd.Parameters.AddWithValue("@Password", user.Password);
                }
                if (user.Power != null)
                {
                    str += ", Power=@Power";
                    cmd.Parameters.AddWithValue("@Power", user.Power);
                }
                // Parameters are matched by name, so adding @ID last does not affect the
                // statement.
                cmd.Parameters.AddWithValue("@ID", user.ID);
                SqlConnection conn = new SqlConnection(DB.ConnectionString);
                cmd.Connection = conn;
                int i;
                try
                {
                    conn.Open();
                    cmd.CommandText = "update [xn_User] set " + str + " where ID=@ID";
                    i = cmd.ExecuteNonQuery();
                }
                finally
                {
                    cmd.Dispose();
                    conn.Close();
                    conn.Dispose();
                }
                // i is read only if ExecuteNonQuery returned; a thrown exception propagates out of
                // the method after the finally block runs.
                if (i > 0)
                {
                    UserID = user.ID;
                }
            }
            return UserID;
        }

        /// <summary>
        /// Returns the ID when a row was deleted, or "0" when no row matched it.
        /// </summary>
        public static string Delete(string ID)
        {
            string UserID = "0";
            int i = -1;
            string sql = "delete [xn_User] where ID=@ID";
            SqlConnection conn = new SqlConnection(DB.ConnectionString);
            SqlCommand cmd = new SqlCommand(sql, conn);
            cmd.Parameters.AddWithValue("@ID", ID);
            try
            {
                conn.Open();
                i = cmd.ExecuteNonQuery();
            }
            finally
            {
                cmd.Dispose();
                conn.Close();
                conn.Dispose();
            }
            if (i > 0)
            {
                UserID = ID;
            }
            return UserID;
        }
    }
}
