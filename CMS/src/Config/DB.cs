/*
 * Reads the xn_ConnectionString app setting once, on first use of DB, and serves it read-only
 * afterwards.
 */
namespace CMS.Config
{
    public static class DB
    {
        private static string _ConnectionString;
        static DB()
        {
            _ConnectionString = System.Configuration.ConfigurationManager.AppSettings.Get("xn_ConnectionString");
        }

        public static string ConnectionString
        {
            get { return _ConnectionString; }
        }
    }
}
