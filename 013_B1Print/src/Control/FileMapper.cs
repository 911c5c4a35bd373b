/*
 * Cleans a wanted path for use as a file path. Invalid file-name characters in the name part, and
 * invalid path characters in the directory part, become replaceChar. The two parts are then
 * rejoined with a backslash.
 */
using System.IO;
using System.Linq;

namespace B1Print.Control
{
    public static class FileMapper
    {
        public static string MakeFileSafe(string wantedFileName, string replaceChar)
        {
            // This runs before the split, so a forward slash never acts as a separator and stays
            // inside the name as an underscore.
            wantedFileName = wantedFileName.Replace(@"/", "_");

            string path = Path.GetDirectoryName(wantedFileName);
            string oneFileName = Path.GetFileName(wantedFileName);

            oneFileName = Path.GetInvalidFileNameChars().Aggregate(oneFileName, (current, invalidFilenameChar) => current.Replace(invalidFilenameChar.ToString(), replaceChar));

            path = Path.GetInvalidPathChars().Aggregate(path, (current, invalidPathChar) => current.Replace(invalidPathChar.ToString(), replaceChar));

            return path.EndsWith(@"\") ? path + oneFileName : path + @"\" + oneFileName;
        }
    }
}
