/*
 * Event data for user-defined field changes: one EventArgs type for a field that was added and one
 * for a field that was updated, each carrying the table, the field and its description.
 */
namespace SBO.DI.Metadata
{
    using System;

    /// <summary>
    /// A user-defined field was added.
    /// </summary>
    internal class FieldAddedEventArgs : EventArgs
    {
        /// <summary>
        /// The setters are private and only the constructor uses them, so a handler cannot change
        /// the values it receives.
        /// </summary>
        public string Table { get; private set; }
        public string Field { get; private set; }
        public string Description { get; private set; }

        /// <summary>
        /// Stores the three strings as passed, without checking them for null or empty.
        /// </summary>
        public FieldAddedEventArgs(string table, string field, string description)
        {
            Table = table;
            Field = field;
            Description = description;
        }
    }

    /// <summary>
    /// A user-defined field was updated.
    /// </summary>
    internal class FieldUpdatedEventArgs : EventArgs
    {
        public string Table { get; private set; }
        public string Field { get; private set; }
        public string Description { get; private set; }

        public FieldUpdatedEventArgs(string table, string field, string description)
        {
            Table = table;
            Field = field;
            Description = description;
        }
    }
}
