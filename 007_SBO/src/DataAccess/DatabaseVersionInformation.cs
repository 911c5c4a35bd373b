/*
 * Carries one DatabaseVersion value, fixed at construction and readable but not settable from
 * outside.
 */
namespace SBO.DataAccess
{
    public class DatabaseVersionInformation
    {
        public DatabaseVersion Version { get; private set; }

        public DatabaseVersionInformation(DatabaseVersion version)
        {
            Version = version;
        }
    }
}
