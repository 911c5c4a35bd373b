namespace SBO.DI {
    /// <summary>
    /// The last error of the DI API, as the callers report it after a failed call.
    /// </summary>
    public class GetLastError {
        public int Number { get; private set; }
        public string Description { get; private set; }

        public GetLastError() {
            int number;
            string description;
            Connection.SboCompany.GetLastError(out number, out description);
            Number = number;
            Description = description;
        }

        public static string ErrorDescription {
            get { return new GetLastError().Description; }
        }

        public static string ErrorNumberAndDescription {
            get {
                var error = new GetLastError();
                return string.Format("{0} - {1}", error.Number, error.Description);
            }
        }
    }

    /// <summary>
    /// The key of the object the DI API added last.
    /// </summary>
    public class GetNewObjectKey {
        public string Key { get; private set; }

        public GetNewObjectKey() {
            Key = Connection.SboCompany.GetNewObjectKey();
        }

        public static string KeyAsString {
            get { return new GetNewObjectKey().Key; }
        }
    }
}
