/*
 * Reads the signed-in user's OUSR row into a static cache, and reads it again whenever
 * Addon.CurrentUsername no longer matches the cached Username.
 */
using SBO.AddonLogic;
using SBO.DI;

namespace SBO.Enviroment
{
    /// <summary>
    /// The user signed in to the client, read from OUSR once.
    /// </summary>
    public class UserInformation
    {
        private static UserInformation _currentUser;

        public string Username { get; private set; }
        public string Name { get; private set; }
        public string Email { get; private set; }
        public int InternalKey { get; private set; }
        public bool HasCockpitEnabled { get; private set; }

        public static UserInformation CurrentUser
        {
            get
            {
                // The cached user is reused only while the client's user name still equals the
                // cached one, so after a change of user the next read queries OUSR again.
                if (_currentUser != null && _currentUser.Username == Addon.CurrentUsername)
                    return _currentUser;
                // NoConversion sends the quoted column names as written, and the user code is
                // passed as a parameter.
                var cmd = new B1RecordsetCommand("SELECT \"USER_CODE\", \"U_NAME\", \"E_Mail\", \"INTERNAL_K\", \"DspCockpit\" FROM \"OUSR\" WHERE \"USER_CODE\" = @UserCode", QueryParsingOptions.NoConversion);
                cmd.AddParameter("@UserCode", Addon.CurrentUsername);
                var rs = cmd.Execute();
                // The cache is replaced by a new object, so callers holding the old one keep the
                // previous user's values.
                _currentUser = new UserInformation
                {
                    Username = rs.GetValueAsString("USER_CODE"),
                    Name = rs.GetValueAsString("U_NAME"),
                    Email = rs.GetValueAsString("E_Mail"),
                    InternalKey = rs.GetValueAsInteger("INTERNAL_K"),
                    HasCockpitEnabled = rs.GetValueAsBoolean("DspCockpit")
                };
                return _currentUser;
            }
        }
    }
}
