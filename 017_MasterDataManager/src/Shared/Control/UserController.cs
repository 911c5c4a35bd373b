/*
 * Lists users from OUSR as User objects, ordered by user code. Rows whose GROUPS is 99 are always
 * left out, and the manager account and superusers can be left out as well.
 */
namespace MasterDataManager.Shared.Control
{
    using System.Collections.Generic;

    using MasterDataManager.Shared.Model;
    using SBO.DataAccess;

    public static class UserController
    {
        public static List<User> GetUsers(bool includeManager, bool includeSuperUsers)
        {
            var list = new List<User>();
            // Each optional filter appends an AND clause, so this base WHERE must come first.
            var sql = "SELECT INTERNAL_K, USER_CODE, U_NAME FROM OUSR WHERE GROUPS != 99 ";
            if (!includeManager)
            {
                sql += " AND USER_CODE!='manager' ";
            }
            if (!includeSuperUsers)
            {
                sql += " AND SUPERUSER!='Y' ";
            }
            sql += " ORDER BY USER_CODE ";
            var query = DataLayer.GetConfiguredReadOnlyInstance().GetRecords(sql);
            try
            {
                foreach (var row in query.Rows)
                {
                    var code = row.GetValueAsInteger("INTERNAL_K");
                    var userCode = row.GetValueAsString("USER_CODE");
                    var name = row.GetValueAsString("U_NAME");

                    list.Add(new User(code, userCode, name));
                }
            }
            finally
            {
                // Closed in finally so the result set is released even if reading a row throws.
                query.Close();
            }
            return list;
        }
    }
}
