// Stand-in for the report engine's parameter list (CrystalDecisions.Shared.ParameterFields):
// the parameters a ReportDocument read from its report file.
using System.Collections.Generic;

namespace CrystalDecisions.Shared
{
    /// <summary>
    /// The parameters of a report, by position.
    /// </summary>
    public class ParameterFields
    {
        private readonly List<ParameterField> _fields = new List<ParameterField>();

        /// <summary>
        /// The number of parameters.
        /// </summary>
        public int Count
        {
            get { return _fields.Count; }
        }

        /// <summary>
        /// The parameter at a position, from 0.
        /// </summary>
        public ParameterField this[int index]
        {
            get { return _fields[index]; }
        }

        internal void Add(ParameterField field)
        {
            _fields.Add(field);
        }
    }
}
