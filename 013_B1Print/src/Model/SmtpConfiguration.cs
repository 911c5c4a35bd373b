/*
 * Maps one row of the SMTP server table to an object through the B1Table attribute on the class
 * and one B1Field attribute per property, each naming its column.
 */
using SBO;

namespace B1Print.Model
{
    /// <summary>
    /// An SMTP server an e-mail action sends through (@BOY_85_SMTP, one row a server).
    /// </summary>
    [B1Table("@" + Tables.SmtpConfiguration)]
    public class SmtpConfiguration : IB1Object
    {
        [B1Field("Code")]
        public string Code { get; set; }
        [B1Field("Name")]
        public string Name { get; set; }
        [B1Field("U_BOY_SERVER")]
        public string Server { get; set; }
        /// <summary>
        /// Module.SetupFields creates U_BOY_PORT as a numeric field, and U_BOY_SSL and U_BOY_AUTH
        /// as one-character fields defaulting to N.
        /// </summary>
        [B1Field("U_BOY_PORT")]
        public int Port { get; set; }
        [B1Field("U_BOY_SSL")]
        public bool UseSsl { get; set; }
        [B1Field("U_BOY_AUTH")]
        public bool UseAuthentication { get; set; }
        [B1Field("U_BOY_DOMAIN")]
        public string Domain { get; set; }
        [B1Field("U_BOY_USER")]
        public string Username { get; set; }
        [B1Field("U_BOY_PASSWORD")]
        public string Password { get; set; }
        [B1Field("U_BOY_FROM")]
        public string FromEmail { get; set; }
    }
}
