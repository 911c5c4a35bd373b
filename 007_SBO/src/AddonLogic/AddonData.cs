/*
 * Holds an add-on's identity and connection state and answers questions about it: fixed settings
 * passed to the constructor, UI and DI connection flags set from inside this assembly, and values
 * read from the environment or the company database. Members that need a live connection check the
 * flags first: the menu header and the LastError and NewObjectKey helpers throw when not
 * connected, while the version and id lookups return an empty string or -1. Database lookups
 * choose HANA or SQL Server syntax from Addon.IsHanaConnection, and add a platform filter once the
 * raw SBO version reaches 900046. Each folder lookup builds a fresh FolderController over this
 * instance and delegates to it.
 */
using System;
using System.Reflection;
using System.Windows.Forms;
using SBO.AddonLogic.Control;
using SBO.DI;
using SBO.Enviroment;
using SBO.UI;

namespace SBO.AddonLogic
{
    public class AddonData
    {
        /// <summary>
        /// A constant, so it can be read without an instance; the namespace property in the
        /// install-number region returns this same value.
        /// </summary>
        public const string ElderixNamespace = "BOY";
        private readonly string _productIdentifier;
        private readonly string _addonHumanName;
        private readonly bool _singleSignOn;
        private readonly bool _doValidSystemCheck;
        /// <summary>
        /// Both flags start false and change only through the internal setters of ConnectedToUi and
        /// ConnectedToDi, so code outside this assembly can read them but not set them.
        /// </summary>
        private bool _connectedToUi;
        private bool _connectedToDi;
        /// <summary>
        /// Returned by AddonMenuItemHeader only while the UI flag is on; the setter stores a value
        /// whatever the connection state.
        /// </summary>
        private B1MenuItem _addonMenuItemHeader;

        /// <summary>
        /// Null means not loaded yet. Both version lookups return this value whenever it is not
        /// null; the SQL Server lookup fills it from its query result.
        /// </summary>
        private string _cachedAddOnVersion;
        /// <summary>
        /// Static, so one flag is shared by every AddonData instance in the process rather than
        /// held per add-on.
        /// </summary>
        private static bool _isXmlMode;

        /// <summary>
        /// Stores the four settings without checking them. The connection flags and the version
        /// cache start cleared, so members that need a connection throw or return their fallback
        /// until the flags are set.
        /// </summary>
        public AddonData(string productIdentifier, string addonHumanName, bool doValidSystemCheck, bool singleSignon)
        {
            _productIdentifier = productIdentifier;
            _addonHumanName = addonHumanName;
            _doValidSystemCheck = doValidSystemCheck;
            _singleSignOn = singleSignon;
            _connectedToDi = false;
            _connectedToUi = false;
            _cachedAddOnVersion = null;
        }

        public string AddonHumanName { get { return _addonHumanName; } }

        public string ProductIdentifier { get { return _productIdentifier; } }

        public bool DoValidSystemCheck { get { return _doValidSystemCheck; } }

        public bool SingleSignOn { get { return _singleSignOn; } }

        public bool ConnectedToUi { get { return _connectedToUi; } internal set { _connectedToUi = value; } }

        public bool ConnectedToDi { get { return _connectedToDi; } internal set { _connectedToDi = value; } }

        /// <summary>
        /// Application here is the Windows Forms class, so this is the folder of the running
        /// executable, not a folder taken from add-on settings.
        /// </summary>
        public string AddonPath { get { return Application.StartupPath; } }

        public B1MenuItem AddonMenuItemHeader
        {
            get
            {
                // Throws NotConnectedToUiException when the UI flag is off instead of returning
                // the stored item, even if one has already been set.
                if (!_connectedToUi)
                    throw new NotConnectedToUiException();

                return _addonMenuItemHeader;
            }

            set { _addonMenuItemHeader = value; }
        }

        /// <summary>
        /// Each read first checks the DI flag and throws NotConnectedToDiException if it is off;
        /// otherwise it returns a new GetLastError object.
        /// </summary>
        public GetLastError LastError { get { if (!ConnectedToDi) throw new NotConnectedToDiException(); return new GetLastError(); } }

        /// <summary>
        /// Same DI guard as LastError, returning a new GetNewObjectKey object on every read.
        /// </summary>
        public GetNewObjectKey NewObjectKey { get { if (!ConnectedToDi) throw new NotConnectedToDiException(); return new GetNewObjectKey(); } }

        public static bool IsXmlMode { get { return _isXmlMode; } set { _isXmlMode = value; } }

        /// <summary>
        /// Compares the UI connection string to a fixed literal with ordinal equality, so only an
        /// exact, case-sensitive match turns development mode on.
        /// </summary>
        public static bool IsDevelopmentMode { get { return "0030002C0030002C00530041005000420044005F00440061007400650076002C0050004" == SBO.UI.Connection.ConnectionString; } }

        #region Helpers for IT Installation numbers

        /// <summary>
        /// Get the InstallID for Elderix IT A/S DK
        /// </summary>
        public string ElderixItInstallNoDenmark { get { return "0020162055"; } }

        /// <summary>
        /// Get the InstallID for Elderix IT A/S DK (X64)
        /// </summary>
        public string ElderixItInstallNoDenmarkHana { get { return "0020732393"; } }

        /// <summary>
        /// Get the InstallID for Elderix-IT-A/S-NO 
        /// </summary>
        public string ElderixItInstallNoNorway { get { return "0020160236"; } }

        /// <summary>
        ///   Get the InstallID for Elderix-IT-A/S-NO (x64)- Point of Sale Addon (modern_skin & porto) 
        /// </summary>
        public string ElderixItInstallNoNorway2 { get { return "0020617834"; } }

        /// <summary>
        ///    Get the InstallID for Elderix-IT-A/S-NO  (x64)- Point of Sale Addon (modern_skin & porto) 
        /// </summary>
        public string ElderixItInstallNoNorway3 { get { return "0020617967"; } }

        /// <summary>
        ///   Get the InstallID for Elderix-IT-A/S-NO (x64)- Point of Sale Addon (other Skins) 
        /// </summary>
        public string ElderixItInstallNoNorway4 { get { return "0020617970"; } }

        /// <summary>
        /// Get the Namespace prefix for Elderix
        /// </summary>
        // ReSharper disable once InconsistentNaming
        public string ElderixItNamespace { get { return ElderixNamespace; } }

        public string ElderixItCompanyName { get { return "Elderix IT A/S"; } }

        /// <summary>
        /// Is this addon installed on one of the Elderix installations?
        /// </summary>
        /// <returns>Information about installation</returns>
        // ReSharper disable once InconsistentNaming
        public bool IsElderixInstallNo()
        {
            // Compares the current installation id with each of the six fixed install numbers; an
            // id that matches none of them, or a null id, gives false.
            var isNo = Addon.CurrentInstallationId;
            return (isNo == ElderixItInstallNoDenmark || isNo == ElderixItInstallNoNorway
                || isNo == ElderixItInstallNoNorway2 || isNo == ElderixItInstallNoNorway3 || isNo == ElderixItInstallNoNorway4
                || isNo == ElderixItInstallNoDenmarkHana);
        }
        #endregion
        #region Helpers for Addon Information Database Access

        public string AddOnVersion
        {
            get
            {
                // Without a DI connection this returns an empty string without querying, which is
                // the same value a failed lookup gives.
                if (!_connectedToDi)
                    return string.Empty;

                // Both lookups catch every exception and return an empty string in that case.
                return Addon.IsHanaConnection ? GetAddonVersionHana() : GetAddonVersionMsSql();
            }
        }

        private string GetAddonVersionHana()
        {
            try
            {
                // Returns the cached value when one is set; otherwise runs the query and returns
                // its result directly.
                if (_cachedAddOnVersion != null) return _cachedAddOnVersion;

                // Below raw version 900046 the row is found by executable name alone; at or above
                // it, the query also filters on the platform column.
                if (Enviroment.SboVersion.Raw < 900046) //If version is less that SBO 9.00-46
                {
                    // HANA syntax quotes identifiers and reads SARI from the SBOCOMMON schema. The
                    // row must match the product identifier plus .exe, for example MyAddon becomes
                    // MyAddon.exe, and must also have a matching OARI row through the join.
                    var r = new B1RecordsetCommand("SELECT T0.\"AddOnVer\" FROM \"SBOCOMMON\".\"SARI\" T0 JOIN \"OARI\" T1 ON T0.\"AddOnId\" = T1.\"AddOnID\" WHERE T0.\"EName\"= @ProductIdentifier ",QueryParsingOptions.NoConversion);
                    r.AddParameter("@ProductIdentifier", _productIdentifier + ".exe");
                    return r.ExecuteAndGetStringValue();
                }
                else
                {
                    // X for a 64-bit process and N otherwise, so a 32-bit and a 64-bit
                    // registration of the same executable resolve to different rows.
                    string platform = Enviroment.AddonProcess.Is64BitProcess ? "X" : "N";
                    var r = new B1RecordsetCommand("SELECT T0.\"AddOnVer\" FROM \"SBOCOMMON\".\"SARI\" T0 JOIN \"OARI\" T1 ON T0.\"AddOnId\" = T1.\"AddOnID\" WHERE T0.\"EName\"= @ProductIdentifier AND T0.\"AddPlat\"=@PlatForm ", QueryParsingOptions.NoConversion);
                    r.AddParameter("@ProductIdentifier", _productIdentifier + ".exe");
                    r.AddParameter("@PlatForm", platform);
                    return r.ExecuteAndGetStringValue();
                }
            }
            catch
            {
                // Any failure, such as a query error, gives an empty string and leaves the cache
                // unchanged.
                return string.Empty;
            }
        }

        private string GetAddonVersionMsSql()
        {
            try
            {
                if (_cachedAddOnVersion != null) return _cachedAddOnVersion;

                if (Enviroment.SboVersion.Raw < 900046) //If version is less that SBO 9.00-46
                {
                    // SQL Server syntax reads SARI from the SBO-COMMON database by a three-part
                    // name and joins the company's own OARI table, using the Default parsing
                    // options.
                    var r = new B1RecordsetCommand("SELECT T0.AddonVer FROM [SBO-COMMON].[dbo].[SARI] T0 JOIN OARI T1 ON T0.AddOnId = T1.AddonId WHERE T0.EName= @ProductIdentifier ", QueryParsingOptions.Default);
                    r.AddParameter("@ProductIdentifier", _productIdentifier + ".exe");
                    // Storing the result here means that after one non-null result, later reads on
                    // this instance skip the database.
                    _cachedAddOnVersion = r.ExecuteAndGetStringValue();
                    return _cachedAddOnVersion;
                }
                else
                {
                    string platform = Enviroment.AddonProcess.Is64BitProcess ? "X" : "N";
                    var r = new B1RecordsetCommand("SELECT T0.AddonVer FROM [SBO-COMMON].[dbo].[SARI] T0 JOIN OARI T1 ON T0.AddOnId = T1.AddonId WHERE T0.EName= @ProductIdentifier AND T0.AddPlat=@PlatForm ", QueryParsingOptions.Default);
                    r.AddParameter("@ProductIdentifier", _productIdentifier + ".exe");
                    r.AddParameter("@PlatForm", platform);
                    _cachedAddOnVersion = r.ExecuteAndGetStringValue();
                    return _cachedAddOnVersion;
                }
            }
            catch
            {
                return string.Empty;
            }
        }

        public int AddOnIdInSboCommon
        {
            get
            {
                // -1 is the fallback both when there is no DI connection and when the query
                // throws.
                if (!_connectedToDi)
                    return -1;

                try
                {
                    // Unlike AddOnVersion, this property picks the HANA or SQL Server text and
                    // parsing option inline in each branch and caches nothing, so every read runs
                    // a query.
                    if (Enviroment.SboVersion.Raw < 900046) //If version is less that SBO 9.00-46
                    {
                        var r = new B1RecordsetCommand(Addon.IsHanaConnection
                            ? "SELECT T0.\"AddOnId\" FROM \"SBOCOMMON\".\"SARI\" T0 JOIN \"OARI\" T1 ON T0.\"AddOnId\" = T1.\"AddOnID\" WHERE T0.\"EName\"= @ProductIdentifier "
                            : "SELECT T0.AddOnId FROM [SBO-COMMON].[dbo].[SARI] T0 JOIN OARI T1 ON T0.AddOnId = T1.AddonId WHERE EName= @ProductIdentifier ",
                            Addon.IsHanaConnection ? QueryParsingOptions.NoConversion : QueryParsingOptions.Default);
                        r.AddParameter("@ProductIdentifier", _productIdentifier + ".exe");
                        return r.ExecuteAndGetIntegerValue();
                    }
                    else
                    {
                        // Same platform code as the version lookups: X for a 64-bit process, N
                        // otherwise.
                        string platform = Enviroment.AddonProcess.Is64BitProcess ? "X" : "N";
                        var r = new B1RecordsetCommand(Addon.IsHanaConnection
                            ? "SELECT T0.\"AddOnId\" FROM \"SBOCOMMON\".\"SARI\" T0 JOIN \"OARI\" T1 ON T0.\"AddOnId\" = T1.\"AddOnID\" WHERE T0.\"EName\"= @ProductIdentifier AND T0.\"AddPlat\"=@PlatForm "
                            : "SELECT T0.AddOnId FROM [SBO-COMMON].[dbo].[SARI] T0 JOIN OARI T1 ON T0.AddOnId = T1.AddonId WHERE EName= @ProductIdentifier AND AddPlat=@PlatForm  ",
                            Addon.IsHanaConnection ? QueryParsingOptions.NoConversion : QueryParsingOptions.Default);
                        r.AddParameter("@ProductIdentifier", _productIdentifier + ".exe");
                        r.AddParameter("@PlatForm", platform);
                        return r.ExecuteAndGetIntegerValue();
                    }
                }
                catch
                {
                    return -1;
                }
            }
        }

        /// <summary>
        /// Reads the version of the process's entry assembly, the executable that was started,
        /// which need not be the assembly that holds this class.
        /// </summary>
        public System.Version AssemblyVersion { get { return Assembly.GetEntryAssembly().GetName().Version; } }
        #endregion

        #region Helpers for Addon Folders

        /// <summary>
        /// Get the resource folder for the .exe File (in most cases)
        /// </summary>
        public string GetAddonResourceFolder()
        {
            // Every folder helper creates a new FolderController over this instance on each call;
            // no controller is kept between calls.
            FolderController folderController = new FolderController(this);
            return folderController.GetAddonResourceFolder();
        }

        /// <summary>
        /// Get the documentation folder for the Addon
        /// </summary>
        public string GetAddonDocumentationFolder()
        {
            FolderController folderController = new FolderController(this);
            return folderController.GetAddonDocumentationFolder();
        }

        /// <summary>
        /// Get the addon folder as defined in the addon framework
        /// </summary>
        public string GetAddonFolder()
        {
            FolderController folderController = new FolderController(this);
            return folderController.GetAddonFolder();
        }

        /// <summary>
        /// Get the Logs folder for the user
        /// </summary>
        /// <returns>The folder</returns>
        public string GetUserEventlogFolder()
        {
            FolderController folderController = new FolderController(this);
            return folderController.GetUserEventlogFolder();
        }

        /// <summary>
        /// Get the cached data folder for the user
        /// </summary>
        public string GetUserCachedDataFolder()
        {
            FolderController folderController = new FolderController(this);
            return folderController.GetUserCachedDataFolder();
        }

        /// <summary>
        /// Get the folder for the user
        /// </summary>
        /// <returns>The folder</returns>
        public string GetUserFolder()
        {
            FolderController folderController = new FolderController(this);
            return folderController.GetUserFolder();
        }
        #endregion

    }
}
