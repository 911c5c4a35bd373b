using System;
using System.Linq;
using SAPbouiCOM;

namespace SBO.UI
{
    /// <summary>
    /// The add-on's connection to the running client through its UI API. The client starts the
    /// add-on with the connection string as its first argument.
    /// </summary>
    public static class Connection
    {
        public static Application SboApplication { get; private set; }

        public static string ConnectionString { get; private set; }

        public static void Connect()
        {
            ConnectionString = Environment.GetCommandLineArgs().Skip(1).FirstOrDefault();
            if (string.IsNullOrEmpty(ConnectionString))
                throw new UiConnectionException("The add-on was started without the client's connection string", null);
            try
            {
                var guiApi = new SboGuiApi();
                guiApi.Connect(ConnectionString);
                SboApplication = guiApi.GetApplication(-1);
            }
            catch (Exception e)
            {
                throw new UiConnectionException("Could not connect to the client: " + e.Message, e);
            }
        }
    }
}
