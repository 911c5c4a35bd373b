using SBO.DataAccess;
using SBO.DataAccess.DI;

namespace Tests
{
    /// <summary>
    /// Connects the framework to the client and company stand-ins once per test run, as the
    /// add-on's start does: UI, then DI by single sign-on, then the data layer.
    /// </summary>
    public static class Host
    {
        private static readonly object Lock = new object();
        private static bool _connected;

        public static void Connect()
        {
            lock (Lock)
            {
                if (_connected)
                    return;
                SBO.UI.Connection.Connect();
                SBO.DI.Connection.Connect();
                DataLayer.Initialize(new B1RecordsetDataLayerProvider());
                _connected = true;
            }
        }
    }
}
