/*
 * Handles one small setting file whose name is fixed by the FileType given to the constructor,
 * looked up in add-on or user folders. The read methods take locations in priority order and use
 * the first folder where the file exists. CreateFile and DeleteFile act on a single location: they
 * write directly in user folders and go through UserAccountControlFileController's external helper
 * process for add-on folders. Every method builds its path with GetLocationFolder followed by
 * GetFilePath.
 */
using System;
using System.Globalization;
using System.IO;
using System.Runtime.CompilerServices;
using System.Text;
using SBO.Logging;

namespace SBO.AddonLogic.Control
{
    public class FileOptionController
    {        
        /// <summary>
        /// Set once; fixes the file name that every method uses.
        /// </summary>
        private readonly FileType _fileType;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public FileOptionController(FileType fileType)
        {
            _fileType = fileType;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool IsFilePresent(params FileLocation[] locations)
        {
            // Any exception, for example an unknown location or file type, is logged and reported
            // as not present.
            try
            {
                // True at the first location whose file exists; with no locations passed, the
                // result is false.
                foreach (var location in locations)
                {
                    if (File.Exists(GetFilePath(location)))
                    {
                        return true;
                    }
                }   
                
                return false;
            }
            catch (Exception ex)
            {
                Log.WriteDefaultLogEntry("Could not check file option present - Exception: " + ex);
                return false;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public string GetFileContentAsString(params FileLocation[] locations)
        {
            foreach (var location in locations)
            {
                // Reset for each location so the log message names the path that failed.
                var filePath = string.Empty;

                try
                {
                    filePath = GetFilePath(location);

                    if (!File.Exists(filePath))
                    {
                        // A missing file moves on to the next location.
                        continue;
                    }
                    return File.ReadAllText(filePath, Encoding.UTF8);
                }
                catch (Exception ex)
                {
                    Log.WriteDefaultLogEntry("Could not get file content from file: '" + filePath + "' - Exception: " + ex);
                    // An error at one location ends the search with null; later locations are not
                    // tried.
                    return null;
                }
            }

            return null;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public int? GetFileContentAsInteger(params FileLocation[] locations)
        {
            var filePath = string.Empty;

            foreach (var location in locations)
            {
                try
                {
                    filePath = GetFilePath(location);

                    if (!File.Exists(filePath))
                    {
                        continue;
                    }

                    var text = File.ReadAllText(filePath, Encoding.UTF8);

                    // An existing but empty file counts as found and returns null, so later
                    // locations are not tried.
                    if (string.IsNullOrEmpty(text))
                    {
                        return null;
                    }

                    int result;
                    // NumberStyles.None accepts digits only: "42" gives 42, while " 42", "42"
                    // followed by a newline, "-1" or "+1" fail and give null.
                    if (int.TryParse(text, NumberStyles.None, CultureInfo.InvariantCulture, out result))
                    {
                        return result;
                    }

                    return null;
                }
                catch (Exception ex)
                {
                    Log.WriteDefaultLogEntry("Could not get file content from file: '" + filePath + "' - Exception: " + ex);
                    return null;
                }
            }

            return null;
        }

        
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void CreateFile(FileLocation location, string content= null)
        {
            // Null content writes an empty file, which IsFilePresent still counts as present.
            if (content == null)
            {
                content = string.Empty;
            }

            var filePath = GetFilePath(location);

            switch (location)
            {
                case FileLocation.UserFolder:
                case FileLocation.UserEventlogFolder:
                case FileLocation.UserCachedDataFolder:
                    // The false argument overwrites an existing file; Encoding.UTF8 writes a byte
                    // order mark, which ReadAllText with UTF-8 removes again.
                    using (var streamWriter = new StreamWriter(filePath, false, Encoding.UTF8))
                    {
                        streamWriter.Write(content);
                    }
                    break;

                case FileLocation.AddOnFolder:
                case FileLocation.AddonDocumentationFolder:
                case FileLocation.AddonResourceFolder:
                    // Add-on folders are written by a separate process; its start failures show a
                    // status bar warning instead of throwing here.
                    new UserAccountControlFileController().CreateFile(filePath, content);
                    break;

                default:
                    throw new ArgumentOutOfRangeException("location");
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void DeleteFile(FileLocation location)
        {
            var filePath = GetFilePath(location);

            switch (location)
            {
                case FileLocation.UserFolder:
                case FileLocation.UserEventlogFolder:
                case FileLocation.UserCachedDataFolder:
                    // File.Delete does not throw when only the file is missing.
                    File.Delete(filePath);
                    break;

                case FileLocation.AddOnFolder:
                case FileLocation.AddonDocumentationFolder:
                case FileLocation.AddonResourceFolder:
                    new UserAccountControlFileController().RemoveFile(filePath);
                    break;

                default:
                    throw new ArgumentOutOfRangeException("location");
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private string GetFilePath(FileLocation location)
        {
            var locationFolder = GetLocationFolder(location);

            string filePath;
            // Each FileType maps to one fixed file name in the chosen folder; for example,
            // UseAdoNet with UserFolder gives the user folder path followed by \USE_ADO.txt.
            switch (_fileType)
            {
                case FileType.UseAdoNet:
                    filePath = locationFolder + "\\USE_ADO.txt";
                    break;
                case FileType.DiApiConnectMethod:
                    filePath = locationFolder + "\\DI_API_CONNECT_METHOD.txt";
                    break;
                case FileType.OverrideProcessMonitor:
                    filePath = locationFolder + "\\OVERRIDE_PROCESS_MONITOR.txt";
                    break;
                case FileType.SuppressUnableToCast:
                    filePath = locationFolder + "\\SUPPRESS_UNABLE_TO_CAST.txt";
                    break;
                case FileType.ExtendedLogStartup:
                    filePath = locationFolder + "\\ENABLE_EXTENDED_STARTUP_LOGGING.txt";
                    break;
                case FileType.ExtendedLogBusinessLogic:
                    filePath = locationFolder + "\\ENABLE_EXTENDED_BUSINESSLOGIC_LOGGING.txt";
                    break;
                case FileType.CreateDmpOnRecordsetException:
                    filePath = locationFolder + "\\CREATE_DMP_ON_RECORDSET_EXCEPTION.txt";
                    break;
                default:
                    // An unmapped FileType throws; IsFilePresent turns this into false, while the
                    // other methods let it propagate.
                    throw new ArgumentOutOfRangeException();
            }

            return filePath;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private string GetLocationFolder(FileLocation location)
        {
            string localtionFolder;
            // Folder roots come from Addon.AddonData; an unlisted FileLocation throws.
            switch (location)
            {
                case FileLocation.UserFolder:
                    localtionFolder = Addon.AddonData.GetUserFolder();
                    break;

                case FileLocation.UserEventlogFolder:
                    localtionFolder = Addon.AddonData.GetUserEventlogFolder();
                    break;

                case FileLocation.UserCachedDataFolder:
                    localtionFolder = Addon.AddonData.GetUserCachedDataFolder();
                    break;
                
                case FileLocation.AddonDocumentationFolder:
                    localtionFolder = Addon.AddonData.GetAddonDocumentationFolder();
                    break;

                case FileLocation.AddonResourceFolder:
                    localtionFolder = Addon.AddonData.GetAddonResourceFolder();
                    break;

                case FileLocation.AddOnFolder:
                    localtionFolder = Addon.AddonData.GetAddonFolder();
                    break;


                default:
                    throw new ArgumentOutOfRangeException("location");
            }

            return localtionFolder;
        }
    }
}
