using System.Collections.Generic;
using System.Runtime.CompilerServices;
using SBO.Businesslogic.Model;
using SBO.DI;

namespace SBO.Businesslogic.Control
{
    /// <summary>
    /// Keeps one process-wide copy of the user-defined table definitions in a static field, shared
    /// by all callers.
    /// </summary>
    public class UdtController
    {
        /// <summary>
        /// Gets the cached list.
        /// </summary>
        private static List<Udt> _cached;

        /// <summary>
        /// Does not inline to prevent the jitter to evaluate them into the calling function.
        /// UdtController is known to be using a lot of memory.
        /// </summary>
        /// <param name="getCached">if set to <c>true</c> [get cached].</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static List<Udt> GetAll(bool getCached)
        {
            // Passing false always rereads the table and replaces the shared list; true reads only
            // when nothing has been loaded yet.
            if (_cached == null || getCached == false)
            {
                _cached = GetFromDatabase();
            }

            return _cached;
        }

        /// <summary>
        /// Does not inline to prevent the jitter to evaluate them into the calling function.
        /// UdtController is known to be using a lot of memory.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static List<Udt> GetFromDatabase()
        {
            var udts = new List<Udt>();
            var rs = new B1Recordset("SELECT TableName, Descr, TblNum, ObjectType, UsedInObj, LogTable FROM OUTB", QueryParsingOptions.Default);
            // An empty OUTB table gives an empty list, not null, so later calls with true will not
            // query again.
            while (rs.EoF == false)
            {
                // ObjectType is cast straight to the DI API table type enum without range
                // checking.
                udts.Add(new Udt(rs.GetValueAsString("TableName"), rs.GetValueAsString("Descr"), rs.GetValueAsInteger("TblNum"), (SAPbobsCOM.BoUTBTableType)rs.GetValueAsInteger("ObjectType"), rs.GetValueAsString("UsedInObj"), rs.GetValueAsString("LogTable"))); rs.MoveNext();
            }

            // Forces a full collection after each load, which runs on every uncached call.
            System.GC.Collect();
            return udts;
        }
    }
}
