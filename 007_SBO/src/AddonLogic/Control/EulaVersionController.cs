using System;
using SBO.DataAccess;
using SBO.DI;
using SBO.Enviroment;

namespace SBO.AddonLogic.Control
{
    /// <summary>
    /// The licence agreement (EULA) versions each user accepted per product, in @BOY_SBO_EULA.
    /// </summary>
    public static class EulaVersionController
    {
        /// <summary>
        /// Whether the current user has not yet accepted this or a later version of the add-on's
        /// agreement.
        /// </summary>
        public static bool ShouldShowEula(Version version)
        {
            var accepted = GetAcceptedVersion();
            return accepted == null || accepted < version;
        }

        /// <summary>
        /// The current user accepts the agreement of this version.
        /// </summary>
        public static void AcceptEula(Version version)
        {
            var eulaVersion = new EulaVersion(Guid.NewGuid().ToString("N").Substring(0, 30), Addon.AddonData.ProductIdentifier, UserInformation.CurrentUser.InternalKey, version);
            var table = new B1UserTable("BOY_SBO_EULA");
            table.Code = eulaVersion.Code;
            table.Name = eulaVersion.Code;
            table["U_BOY_ID"].Value = eulaVersion.ProductIdentifier;
            table["U_BOY_USR"].Value = eulaVersion.User;
            table["U_BOY_VER"].Value = eulaVersion.Version.ToString();
            table.Add();
        }

        private static Version GetAcceptedVersion()
        {
            var command = new DataLayerCommand("SELECT \"U_BOY_VER\" FROM \"@BOY_SBO_EULA\" WHERE \"U_BOY_ID\" = @Product AND \"U_BOY_USR\" = @User");
            command.AddParameter("@Product", Addon.AddonData.ProductIdentifier);
            command.AddParameter("@User", UserInformation.CurrentUser.InternalKey);
            Version highest = null;
            foreach (var text in DataLayer.GetListOfStrings(command))
            {
                Version version;
                if (Version.TryParse(text, out version) && (highest == null || version > highest))
                    highest = version;
            }
            return highest;
        }
    }
}
