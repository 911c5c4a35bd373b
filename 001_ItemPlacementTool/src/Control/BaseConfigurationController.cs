/*
 * Reads the single settings row keyed "Setup" from the BOY_IPT_CONFIG user table and turns its
 * U_BOY_PLAT integer into the default placement type, adding the row with pixel placement first
 * when the key lookup fails.
 */
using ItemPlacementTool.Model;
using SBO.DI;

namespace ItemPlacementTool.Control
{
    public static class BaseConfigurationController
    {
        private const string Table = "BOY_IPT_CONFIG";
        private const string SetupCode = "Setup";

        /// <summary>
        /// The settings row, created with pixel placement when it is not there yet.
        /// </summary>
        public static BaseConfiguration GetConfiguration()
        {
            var table = new B1UserTable(Table);
            if (!table.GetByKey(SetupCode))
            {
                table.Code = SetupCode;
                table.Name = SetupCode;
                table["U_BOY_PLAT"].ValueAsInteger = (int)DefaultPlacementType.Pixel;
                table.Add();
            }
            // On the new-row path the value read here is the one set above on the same table
            // object.
            return new BaseConfiguration((DefaultPlacementType)table["U_BOY_PLAT"].ValueAsInteger);
        }
    }
}
