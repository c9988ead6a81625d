namespace rallarix.fun
{
    using System;
    using System.Web;
    using System.Xml;

    public class XmlSet
    {
        public static void appSettingsEdit(string key, string value)
        {
            // Adds or updates <appSettings><add key value/> in the site's web.config.
            string path = (HttpContext.Current != null)
                ? HttpContext.Current.Server.MapPath("~/web.config")
                : AppDomain.CurrentDomain.BaseDirectory + "web.config";
            XmlDocument doc = new XmlDocument();
            doc.Load(path);
            XmlElement root = doc.DocumentElement;
            XmlElement app = root["appSettings"];
            if (app == null)
            {
                app = doc.CreateElement("appSettings", root.NamespaceURI);
                root.AppendChild(app);
            }
            XmlElement add = null;
            foreach (XmlNode n in app.ChildNodes)
            {
                if ((n.Name == "add") && (((XmlElement) n).GetAttribute("key") == key))
                {
                    add = (XmlElement) n;
                }
            }
            if (add == null)
            {
                add = doc.CreateElement("add", root.NamespaceURI);
                add.SetAttribute("key", key);
                app.AppendChild(add);
            }
            add.SetAttribute("value", value);
            doc.Save(path);
        }
    }
}
