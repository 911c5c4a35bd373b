using System.Diagnostics;

namespace SBO.Enviroment
{
    /// <summary>
    /// Counts the processes of the client and of the add-on on this machine.
    /// </summary>
    public static class ProcessController
    {
        private const string ClientProcessName = "SAP Business One";

        public static int GetNumberOfB1ClientsRunning()
        {
            return GetNumberofProcessesRunning(ClientProcessName);
        }

        public static int GetNumberofProcessesRunning(string processName)
        {
            return Process.GetProcessesByName(processName).Length;
        }
    }
}
