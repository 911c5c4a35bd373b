using SBO.UI;

namespace Shared.Control
{
    /// <summary>
    /// Readies a UDO form for saving: every child table of the UDO needs a DB data source on the
    /// form, and a matrix's lines must be in its data source to be saved with the header.
    /// </summary>
    public static class FixMissingDatasourcesController
    {
        /// <summary>
        /// Adds the DB data source of the table when the form lacks it; with a matrix uid, flushes
        /// that matrix to its data source.
        /// </summary>
        public static void FixMissingDatasources(B1Form form, string table, string matrixUid = null)
        {
            if (!form.DBDatasources.Contains(table))
            {
                form.DBDatasources.Add(table);
            }

            if (!string.IsNullOrEmpty(matrixUid))
            {
                form.Matrixes[matrixUid].FlushToDataSource();
            }
        }
    }
}
