using System.Collections.Generic;
using System.Runtime.CompilerServices;
using SBO.Businesslogic.Model;
using SBO.DI;

namespace SBO.Businesslogic.Control
{
    /// <summary>
    /// Keeps one process-wide copy of the user-defined object definitions in a static field, so
    /// every caller shares the same list instance.
    /// </summary>
    public class UdoController
    {
        /// <summary>
        /// Gets the cached list.
        /// </summary>
        private static List<Udo> _cached;

        /// <summary>
        /// Does not inline to prevent the jitter to evaluate them into the calling function.
        /// UdoController is known to be using a lot of memory.
        /// </summary>
        /// <param name="getCached">if set to <c>true</c> [get cached].</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static List<Udo> GetAll(bool getCached)
        {
            // Passing false always rereads the table and replaces the shared list; true reads only
            // when nothing has been loaded yet.
            if (_cached == null || getCached == false)
            {
                // The list is swapped in whole rather than filled in place, so a caller holding
                // the previous list keeps the old contents.
                _cached = GetFromDatabase();
            }

            return _cached;
        }


        /// <summary>
        /// Does not inline to prevent the jitter to evaluate them into the calling function.
        /// UdoController is known to be using a lot of memory.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static List<Udo> GetFromDatabase()
        {
            var udos = new List<Udo>();
            var rs = new B1Recordset("SELECT Code, Name, TableName, LogTable, TYPE, MngSeries, CanDelete, CanClose, CanCancel, ExtName, CanFind, CanYrTrnsf, CanDefForm, CanLog, OvrWrtDll, UIDFormat, CanArchive FROM OUDO", QueryParsingOptions.Default);
            // An empty OUDO table gives an empty list, not null, so later calls with true will not
            // query again.
            while (rs.EoF == false)
            {
                // TYPE is cast straight to the DI API table type enum; a value outside that enum
                // is kept as a bare number without error.
                udos.Add(new Udo(rs.GetValueAsString("Code"), rs.GetValueAsString("Name"), rs.GetValueAsString("TableName"), rs.GetValueAsString("LogTable"), (SAPbobsCOM.BoUTBTableType)rs.GetValueAsInteger("TYPE"), rs.GetValueAsBoolean("MngSeries"), rs.GetValueAsBoolean("CanDelete"), rs.GetValueAsBoolean("CanClose"), rs.GetValueAsBoolean("CanCancel"), rs.GetValueAsString("ExtName"), rs.GetValueAsBoolean("CanFind"), rs.GetValueAsBoolean("CanYrTrnsf"), rs.GetValueAsBoolean("CanDefForm"), rs.GetValueAsBoolean("CanLog"), rs.GetValueAsBoolean("OvrWrtDll"), rs.GetValueAsBoolean("UIDFormat"), rs.GetValueAsBoolean("CanArchive"))); rs.MoveNext();
            }

            // Forces a full collection after each load, which runs on every uncached call.
            System.GC.Collect();
            return udos;
        }
    }
}
