namespace AutoFtp.Model
{
    /// <summary>
    /// What an FTP job does. Stored as a number in Config.xml: keep the values.
    /// </summary>
    public enum OperationType
    {
        Download = 0,
        DownloadWithDelete = 1,
        Upload = 2,
        UploadWithDelete = 3,
        UploadAndArchive = 4
    }
}
