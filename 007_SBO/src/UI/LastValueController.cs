using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using SBO.AddonLogic;

namespace SBO.UI
{
    /// <summary>
    /// The user data sources of a form whose values are remembered between openings (per user,
    /// form type and company database).
    /// </summary>
    public class LastValueItemCollection : List<string>
    {
        /// <summary>
        /// Remembers the value of a user data source; a uid is kept once.
        /// </summary>
        public new void Add(string userDatasourceUid)
        {
            if (!string.IsNullOrEmpty(userDatasourceUid) && !Contains(userDatasourceUid))
                base.Add(userDatasourceUid);
        }
    }

    /// <summary>
    /// Saves the values of a form's last-value data sources to the user cache folder
    /// (&lt;formType&gt;_<!-- -->&lt;database&gt;_lastvalues.xml) and loads them back into a new form.
    /// </summary>
    public class LastValueController
    {
        public void SaveLastValues(B1Form form, LastValueItemCollection items)
        {
            if (items == null || items.Count == 0)
                return;
            var root = new XElement("LastValues",
                items.Where(uid => form.UserDatasources.Contains(uid))
                     .Select(uid => new XElement("Value", new XAttribute("Uid", uid), form.UserDatasources[uid].Value)));
            var path = GetPath(form.TypeEx);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            root.Save(path);
        }

        /// <summary>
        /// Sets the saved values into the form's data sources; values of data sources the form no
        /// longer has are skipped.
        /// </summary>
        public void LoadLastValues(B1Form form, LastValueItemCollection items)
        {
            if (items == null || items.Count == 0)
                return;
            var path = GetPath(form.TypeEx);
            if (!File.Exists(path))
                return;
            foreach (var value in XElement.Load(path).Elements("Value"))
            {
                var uid = (string)value.Attribute("Uid");
                if (uid != null && items.Contains(uid) && form.UserDatasources.Contains(uid))
                    form.UserDatasources[uid].Value = value.Value;
            }
        }

        private static string GetPath(string formType)
        {
            var database = new string((Addon.CurrentDatabaseName ?? string.Empty).Where(char.IsLetterOrDigit).ToArray());
            return Path.Combine(Addon.AddonData.GetUserCachedDataFolder(), string.Format("{0}_{1}_lastvalues.xml", formType, database));
        }
    }
}
