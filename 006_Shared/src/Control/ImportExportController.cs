using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Shared.Model;

namespace Shared.Control
{
    /// <summary>
    /// User groups as XML files: one file a group, root element Usergroup with its Code and Name
    /// and one User element a user.
    /// </summary>
    public static class ImportExportController
    {
        private const string Root = "Usergroup";

        public static void ExportAll(string folder, List<UserGroup> userGroups)
        {
            foreach (UserGroup userGroup in userGroups)
            {
                var xml = new XElement(Root, new XAttribute("Code", userGroup.Code), new XAttribute("Name", userGroup.Name ?? string.Empty),
                    userGroup.Lines.Select(line => new XElement("User", line.UserCode)));
                string name = string.Format("Usergroup - {0} - {1}.xml", userGroup.Code, userGroup.Name);
                name = Path.GetInvalidFileNameChars().Aggregate(name, (current, c) => current.Replace(c, '_'));
                xml.Save(Path.Combine(folder, name));
            }
        }

        public static bool IsUsergroupConfiguration(string file)
        {
            try
            {
                return XDocument.Load(file).Root.Name.LocalName == Root;
            }
            catch
            {
                return false;
            }
        }

        public static UserGroup GetXmlData(string file)
        {
            XElement root = XDocument.Load(file).Root;
            var userGroup = new UserGroup((string)root.Attribute("Code"), (string)root.Attribute("Name"));
            userGroup.Lines.AddRange(root.Elements("User").Select(user => new UserGroupLine(user.Value)));
            return userGroup;
        }

        /// <summary>
        /// Imports each file; a file marked true gets the next free code instead of its own (a
        /// group with the same code is otherwise replaced).
        /// </summary>
        public static bool ImportAll(Dictionary<string, bool> assignNewCodeByFile)
        {
            foreach (KeyValuePair<string, bool> file in assignNewCodeByFile)
            {
                UserGroup userGroup = GetXmlData(file.Key);
                if (file.Value)
                {
                    userGroup.Code = UserGroupController.GetNextCode();
                }

                UserGroupController.Save(userGroup);
            }

            return true;
        }
    }
}
