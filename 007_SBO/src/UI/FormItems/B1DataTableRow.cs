/*
 * Groups a list of B1DataTableColumn values as one row. The list reference passed in is stored as
 * given and is not copied.
 */
using System.Collections.Generic;

namespace SBO.UI.FormItems
{
    public class B1DataTableRow
    {
        #region Getters and Setters

        public List<B1DataTableColumn> Columns { get; private set; }

        #endregion Getters and Setters

        #region Class Initializers
        
        public B1DataTableRow(List<B1DataTableColumn> columns)
        {
            Columns = columns;
        }

        #endregion Class Initializers

    }
}
