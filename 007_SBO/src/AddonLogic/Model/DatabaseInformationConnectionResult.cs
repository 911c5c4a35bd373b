namespace SBO.AddonLogic.Model
{
    public class DatabaseInformationConnectionResult
    {
        /// <returns>True if connection was made with the current property values</returns>
        public bool CanConnect { get; private set; }
        public string ErrorMessage { get; private set; }
        /// <summary>
        /// ErrorMessage is meaningful only when canConnect is false.
        /// </summary>
        public DatabaseInformationConnectionResult(bool canConnect, string errorMessage)
        {
            CanConnect = canConnect;
            ErrorMessage = errorMessage;
        }
    }
}
