namespace AutoFtp.Model
{
    /// <summary>
    /// What every stored job has, whatever its type.
    /// </summary>
    public interface IConfiguration
    {
        int Id { get; set; }

        ConfigurationType Type { get; set; }

        string Name { get; set; }

        /// <summary>
        /// Whether the job's steps are written to the log.
        /// </summary>
        bool LogEnabled { get; set; }
    }
}
