using System.Xml.Serialization;
using SBO;
using Shared.Model;

namespace UniversalFunctions.Model
{
    /// <summary>
    /// A universal-function batch: a file exporter or importer (the universal function) run as a
    /// batch, by hand from the batch runner or by a schedule. One record of UDO BOY_41_UFBATCH
    /// (table @BOY_41_UFBATCHES); also the content of a batch export file.
    /// </summary>
    [B1Table("@BOY_41_UFBATCHES")]
    [B1Udo("BOY_41_UFBATCH")]
    [XmlRoot(UniversalFunctionBatch.XmlRootName)]
    public class UniversalFunctionBatch : IB1Object
    {
        /// <summary>
        /// The root element of a batch export file.
        /// </summary>
        public const string XmlRootName = "BOY_UFBATCH_CONFIG";

        /// <summary>
        /// The batch code (key).
        /// </summary>
        [B1Field("Code")]
        public string Code { get; set; }

        /// <summary>
        /// The batch name.
        /// </summary>
        [B1Field("Name")]
        public string Name { get; set; }

        /// <summary>
        /// Free remarks.
        /// </summary>
        [B1Field("U_BOY_REMARK")]
        public string Remarks { get; set; }

        /// <summary>
        /// Whether the batch may run.
        /// </summary>
        [B1Field("U_BOY_ACTIVE")]
        public bool Active { get; set; }

        /// <summary>
        /// Whether the batch runner offers the batch.
        /// </summary>
        [B1Field("U_BOY_SHOWIF")]
        public bool ShowInForm { get; set; }

        /// <summary>
        /// Whether the run of the universal function writes a log.
        /// </summary>
        [B1Field("U_BOY_LOGGING")]
        public bool LoggingEnabled { get; set; }

        /// <summary>
        /// For a file exporter: the SQL that gives the records to export, their key in the first
        /// column.
        /// </summary>
        [B1Field("U_BOY_SQL")]
        public string Sql { get; set; }

        /// <summary>
        /// The users (and user groups) the batch runner offers the batch to, as UserSettings says.
        /// </summary>
        [B1Field("U_BOY_USERS")]
        public string Users { get; set; }

        /// <summary>
        /// The code of the universal function the batch runs.
        /// </summary>
        [B1Field("U_BOY_UNI")]
        public string UniversalFunction { get; set; }

        /// <summary>
        /// Whether Users are the users included or excluded.
        /// </summary>
        [B1Field("U_BOY_USETTINGS")]
        public UserSetting UserSettings { get; set; }
    }
}
