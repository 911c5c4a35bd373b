/*
 * Collects form items, user and database data sources, and folder groupings, then pushes them to
 * an existing form, identified by its uid, in one update batch. Callers register everything
 * through the Add methods and call Apply last. Apply fills a fixed XML template by replacing its
 * placeholders with each list's serialized content in insertion order. It sends the result through
 * Connection.SboApplication.LoadBatchActions and turns any error elements in the batch result into
 * an ApplicationException. The lists are never cleared, so each Apply call sends everything added
 * so far.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace SBO.UI.FormItems.Xml
{
    public class XmlGuiGenerator
    {
        private readonly List<XmlItem> _items;
        /// <summary>
        /// Holds the uids of folders to be joined into one option group, kept in first-seen order
        /// without duplicates.
        /// </summary>
        private readonly List<String> _groupItems;
        private readonly List<XmlUserDatasource> _xmlUserDatasouce;
        private readonly List<XmlDBDataSource> _xmlDbDatasouce;
        public XmlGuiGenerator()
        {
            _items = new List<XmlItem>();
            _groupItems = new List<string>();
            _xmlUserDatasouce = new List<XmlUserDatasource>();
            _xmlDbDatasouce = new List<XmlDBDataSource>();
        }

        public void Apply(string formUid)
		{
            string xml = "<?xml version=\"1.0\" encoding=\"utf-16\"?>"+
              "<Application>" +
              "  <forms>" +
              "    <action type=\"update\">" +
              "      <form uid=\"" + formUid + "\">" +
			  "           <datasources>" +
			  "               <dbdatasources><action type=\"add\">" +
              "                   $DBDATASOURCES$" +
              "               </action></dbdatasources>" +
              "               <userdatasources><action type=\"add\">" +
              "               $USERDATASOURCES$" +
              "               </action></userdatasources>" +
			  "           </datasources>" +
			  "           <items><action type=\"add\">" +
              "               $ITEMS$" +
              "           </action></items>" +
              "           $GROUPS$" +
              "      </form>" +
              "    </action>" +
              "  </forms>" +
              "</Application>";

            var xmlUserDatas = new System.Text.StringBuilder();
            foreach (var dataSource in _xmlUserDatasouce)
            {
                // The datasource type enum is written as its integer value.
                xmlUserDatas.AppendFormat("<datasource uid=\"{0}\" type=\"{1}\" size=\"{2}\"/>", dataSource.Uid, (int)dataSource.Type, dataSource.Length);
            }

            var xmlDbDatas = new System.Text.StringBuilder();
            foreach(var dataSource in _xmlDbDatasouce)
            {
                xmlDbDatas.AppendFormat("<datasource tablename=\"{0}\"/>", dataSource.TableName);
            }

            
            var xmlItems = new System.Text.StringBuilder();
            foreach (var item in _items)
            {
                xmlItems.Append(item.GetAsXml());
            }

            // The group block is written even when no folders were added, as an empty group
            // action.
            var xmlGroups = new System.Text.StringBuilder();
            xmlGroups.Append("<items>");
            xmlGroups.Append("<action type=\"group\">");
            foreach(var group in _groupItems)
            {
                xmlGroups.AppendFormat("<item uid=\"{0}\"/>", group);
            }
            xmlGroups.Append("</action>");
            xmlGroups.Append("</items>");

            xml = xml.Replace("$DBDATASOURCES$", xmlDbDatas.ToString());
            xml = xml.Replace("$USERDATASOURCES$", xmlUserDatas.ToString());
            xml = xml.Replace("$ITEMS$", xmlItems.ToString());
            xml = xml.Replace("$GROUPS$", xmlGroups.ToString());

            Connection.SboApplication.LoadBatchActions(ref xml);

            var result = Connection.SboApplication.GetLastBatchResults();

            var doc = new System.Xml.XmlDocument();
            doc.LoadXml(result);
            // Every error element in the returned result is collected into the message. For
            // example, two errors give "[<error .../>][<error .../>]".
            var errors = doc.GetElementsByTagName("error");
            if (errors.Count > 0)
            {
                var allErrors = errors.Cast<System.Xml.XmlNode>().Aggregate(String.Empty, (current, error) => current + String.Format("[{0}]", error.OuterXml));
                throw new ApplicationException("Error for last batch result: " + allErrors);
            }

		}

        public void AddUserDatasource(XmlUserDatasource xmlUserDatasource)
        {
            _xmlUserDatasouce.Add(xmlUserDatasource);
        }

        public void AddDBDatasource(XmlDBDataSource xmlDbDataSource)
        {
            _xmlDbDatasouce.Add(xmlDbDataSource);
        }

        public void AddItem(XmlItem item)
        {
            _items.Add(item);
            // Only items whose runtime type is exactly XmlFolder are grouped. Both the folder and
            // the uid it groups with are added, skipping any already listed, so folders F1 and F2
            // both grouped with F0 yield F0, F1, F2.
            if (item.GetType()== typeof (XmlFolder))
            {
                var folder = (XmlFolder) item;
                if (!_groupItems.Contains(folder.GroupWithUid))
                {
                    _groupItems.Add(folder.GroupWithUid);                    
                }       
                
                if (!_groupItems.Contains(folder.UniqueId))
                {
                    _groupItems.Add(folder.UniqueId);
                }       
            }
        }
    }
}
