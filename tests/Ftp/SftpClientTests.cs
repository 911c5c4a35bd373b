/*
 * Runs one scenario against the SFTP server named by the SFTP_* settings. It uploads a file and a
 * folder into a randomly named remote folder, then lists, downloads and deletes them and removes
 * the folders. At the end it checks the client's log file. Local files live in a fresh temp folder
 * that is deleted in finally.
 */
using System;
using System.IO;
using System.Linq;
using Elderix.Ftp;
using Xunit;

namespace Tests.Ftp
{
    /// <summary>
    /// Part 010's SFTP client against the local SFTP server (stubs/ftp-servers.sh).
    /// </summary>
    public class SftpClientTests
    {
        [Fact]
        public void UploadsListsDownloadsAndDeletesFilesAndFoldersAndLogsEachStep()
        {
            var work = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "sftp-" + Guid.NewGuid().ToString("N"))).FullName;
            var remote = "t" + Guid.NewGuid().ToString("N").Substring(0, 10);
            var log = Path.Combine(work, "sftp.log");
            try
            {
                // The last argument is the log file that is read back at the end.
                var client = new SftpClient(AutoFtpTests.Setting("SFTP_HOST", "127.0.0.1"), int.Parse(AutoFtpTests.Setting("SFTP_PORT", "2222")),
                    AutoFtpTests.Setting("SFTP_USER", "ftptest"), AutoFtpTests.Setting("SFTP_PASSWORD", "ftptest"), log);
                var single = Path.Combine(work, "single.txt");
                File.WriteAllText(single, "one");
                var folder = Directory.CreateDirectory(Path.Combine(work, "folder")).FullName;
                foreach (var name in new[] { "a.txt", "b.txt", "c.csv" })
                    File.WriteAllText(Path.Combine(folder, name), name);

                client.UploadFile(single, remote);
                client.UploadFiles(folder, remote + "/folder");
                // A listing names folders as well as files, so folder appears next to single.txt.
                Assert.Equal(new[] { "folder", "single.txt" }, client.GetListOfFilesFromDir(remote).OrderBy(x => x));
                // The *.txt filter leaves c.csv out of the listing.
                Assert.Equal(new[] { "a.txt", "b.txt" }, client.GetListOfFilesFromDir(remote + "/folder", "*.txt").OrderBy(x => x));

                var one = Directory.CreateDirectory(Path.Combine(work, "one")).FullName;
                // The arguments are the file name, the local target folder and the remote folder.
                client.DownloadFile("single.txt", one, remote);
                Assert.Equal("one", File.ReadAllText(Path.Combine(one, "single.txt")));
                var many = Directory.CreateDirectory(Path.Combine(work, "many")).FullName;
                client.DownloadFiles(many, remote + "/folder", "*.txt");
                Assert.Equal(new[] { "a.txt", "b.txt" }, Directory.GetFiles(many).Select(Path.GetFileName).OrderBy(x => x));
                Assert.Equal("b.txt", File.ReadAllText(Path.Combine(many, "b.txt")));

                client.DeleteFile(remote + "/single.txt");
                // Only the *.txt files go, so c.csv remains.
                client.DeleteFiles(remote + "/folder", "*.txt");
                Assert.Equal(new[] { "c.csv" }, client.GetListOfFilesFromDir(remote + "/folder"));
                // With no filter, the remaining file in the folder is deleted.
                client.DeleteFiles(remote + "/folder");
                // A folder in the directory is left, not deleted as a file.
                client.DeleteFiles(remote);
                // Folders are removed with DeleteDir once they are empty, the inner one first.
                client.DeleteDir(remote + "/folder");
                Assert.Empty(client.GetListOfFilesFromDir(remote));
                client.DeleteDir(remote);

                var lines = File.ReadAllLines(log);
                // There are 14 connections, each with its disconnect, one for each client call
                // above: 2 uploads, 4 listings, 2 downloads, 4 file deletes and 2 folder deletes.
                Assert.Equal(14, lines.Count(x => x.Contains(" - Connected to hostname ")));
                Assert.Equal(14, lines.Count(x => x.Contains(" - Disconnected from hostname ")));
                // Upload lines end with the local path, including files sent as part of the
                // folder.
                Assert.Contains(lines, x => x.EndsWith(" - Uploaded file : " + single));
                Assert.Contains(lines, x => x.EndsWith(" - Uploaded file : " + Path.Combine(folder, "c.csv")));
                Assert.Contains(lines, x => x.EndsWith(" - Downloaded file : " + Path.Combine(one, "single.txt")));
                Assert.Contains(lines, x => x.EndsWith(" - Downloaded file : " + Path.Combine(many, "b.txt")));
            }
            finally
            {
                Directory.Delete(work, true);
            }
        }
    }
}
