using System;
using System.Collections.Generic;
using B1Print.Model;
using SBO.DataAccess;

namespace B1Print.Control
{
    /// <summary>
    /// Runs the SQL of a SQL action after a run.
    /// </summary>
    public static class SqlActionHelper
    {
        /// <summary>
        /// Runs the action's SQL; a failure is returned as an error of the run.
        /// </summary>
        public static List<ExecutionError> ExecuteSql(SqlAction sqlAction)
        {
            var errors = new List<ExecutionError>();
            try
            {
                DataLayer.ExecuteCommand(sqlAction.Sql);
            }
            catch (Exception ex)
            {
                errors.Add(new ExecutionError(string.Format("Error performing action: [{0}] ({1})", sqlAction.ReportAction, ex.Message), ex));
            }

            return errors;
        }
    }
}
