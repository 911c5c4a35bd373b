using SBO.UI;

namespace SBO.Businesslogic
{
    /// <summary>
    /// The values a report gets for its keywords DocKey@ and ObjectId@ from a client form: the key
    /// of the form's record and the object type of the form.
    /// </summary>
    public static class B1CrystalReportKeywords
    {
        public const string DocKey = "DocKey@";
        public const string ObjectId = "ObjectId@";

        /// <summary>
        /// The primary key of the record the form shows (read from the form's data source of its
        /// main table), or null when the form type has no known table.
        /// </summary>
        public static object GetCrystalReportDocKey(B1Form form)
        {
            string table = ID.Table.GetFromFormType(form.TypeEx);
            if (table == null || !form.DBDatasources.Contains(table))
            {
                return null;
            }

            return form.DBDatasources[table].GetValueAsString(ID.Table.GetPrimaryKeyUid(table)).Trim();
        }

        /// <summary>
        /// The object type of a form type, or null when it has none.
        /// </summary>
        public static object GetCrystalReportObjectId(string formType)
        {
            return ID.ObjectType.GetFromFormType(formType);
        }
    }
}
