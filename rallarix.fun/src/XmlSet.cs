namespace rallarix.fun
{
    using System.Configuration;
    using System.Threading;
    using System.Web;
    using System.Web.Configuration;

    public class XmlSet
    {
        // Restarts the site a moment after the last save, as a changed web.config does.
        private static readonly Timer restart = new Timer(delegate { HttpRuntime.UnloadAppDomain(); });

        public static void appSettingsEdit(string key, string value)
        {
            // Adds or updates <appSettings><add key value/> in the site's web.config. Saving through
            // WebConfigurationManager holds off the restart that the file's change would set off at
            // once (under Mono it unloads the site in the middle of this request and of the writing);
            // the timer restarts it after the reply, so that settings read at start take the value.
            Configuration config = WebConfigurationManager.OpenWebConfiguration("~");
            KeyValueConfigurationCollection settings = config.AppSettings.Settings;
            if (settings[key] == null)
            {
                settings.Add(key, value);
            }
            else
            {
                settings[key].Value = value;
            }
            config.Save(ConfigurationSaveMode.Minimal);
            restart.Change(1000, Timeout.Infinite);
        }
    }
}
