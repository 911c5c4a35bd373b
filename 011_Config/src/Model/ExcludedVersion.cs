/*
 * One row of the excluded-versions table: a username and version text. AutomaticUpdateController
 * writes it when a user skips an update and matches it to suppress that notice.
 */
using SBO;

namespace Config.Model
{
    [B1Table("@BOY_SOLVABEX_AUE")]
    public class ExcludedVersion : IB1Object
    {
        [B1Field("U_BOY_USERNAME")]
        public string Username { get; private set; }

        [B1Field("U_BOY_VERSION")]
        public string Version { get; private set; }
        
        public ExcludedVersion(string username, string version)
        {
            Username = username;
            Version = version;
        }

        public ExcludedVersion()
        {
        }
    }
}
