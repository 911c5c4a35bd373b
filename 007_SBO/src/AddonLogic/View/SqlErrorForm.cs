using SAPbouiCOM;
using SBO.AddonLogic.LRF;
using SBO.AddonLogic.Model;
using SBO.Logging;
using SBO.UI;

namespace SBO.AddonLogic.View
{
    /// <summary>
    /// Shows a failed SQL statement: what was being done, the database's error and the SQL
    /// itself, so the user can correct the statement. The error is also written to the log.
    /// </summary>
    public static class SqlErrorForm
    {
        public const string FormType = "BOY_SBO_SQLERROR";

        private struct Item
        {
            public const string Message = "BOY_S1";
            public const string Error = "BOY_E1";
            public const string SqlLabel = "BOY_S2";
            public const string Sql = "BOY_E2";
        }

        private struct UserDatasource
        {
            public const string Error = "BOY_U1";
            public const string Sql = "BOY_U2";
        }

        /// <summary>
        /// Opens a new form for the error; the errors of several statements each get their own.
        /// </summary>
        public static void OpenForm(SqlErrorException exception)
        {
            Log.WriteDefaultLogEntry(exception.ToString());

            var form = new B1Form(SboTranslation.ErrorExecutingSql, FormType, BoFormBorderStyle.fbs_Sizable, 600, 420);
            form.UserDatasources.Add(UserDatasource.Error, BoDataType.dt_LONG_TEXT);
            form.UserDatasources.Add(UserDatasource.Sql, BoDataType.dt_LONG_TEXT);
            // The database's own message is on the inner exception; a statement refused before it
            // ran has none.
            form.UserDatasources[UserDatasource.Error].ValueAsString = exception.InnerException != null ? exception.InnerException.Message : string.Empty;
            form.UserDatasources[UserDatasource.Sql].ValueAsString = exception.SqlThatFailed;

            var message = form.StaticTexts.Add(Item.Message, exception.Message, 570);
            var error = form.EditTexts.AddTextArea(Item.Error, exception.Message, UserDatasource.Error, 570, 80, false);
            var sqlLabel = form.StaticTexts.Add(Item.SqlLabel, SboTranslation.Sql, 570);
            var sql = form.EditTexts.AddTextArea(Item.Sql, SboTranslation.Sql, UserDatasource.Sql, 570, 220, false);
            message.Move(5, 5);
            error.PlaceBelow(message);
            sqlLabel.PlaceBelow(error);
            sql.PlaceBelow(sqlLabel);

            form.Buttons.AddCancel("2", SboTranslation.Close);
            form.UnFreeze();
        }
    }
}
