using SAPbouiCOM;

namespace MasterDataManager.Shared.Control
{
    /// <summary>
    /// Supplies the SQL that selects a manager's primary keys.
    /// </summary>
    internal interface IFinder
    {
        /// <summary>
        /// SQL statement to get a result set used as primary keys in managers
        /// </summary>
        string GetSql(string whereCondition);
    }
}
