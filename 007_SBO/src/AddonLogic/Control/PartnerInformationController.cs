using System.Linq;
using SBO.AddonLogic.Model;
using SBO.DataAccess;

namespace SBO.AddonLogic.Control
{
    /// <summary>
    /// The partner (reseller) of this installation, from @BOY_SBO_PARTNER.
    /// </summary>
    public static class PartnerInformationController
    {
        /// <summary>
        /// The stored partner, or an empty one when none is stored.
        /// </summary>
        public static PartnerInformation GetPartnerInformation()
        {
            return DataLayer.ObjectGenerator<PartnerInformation>.GetRecords().FirstOrDefault()
                   ?? new PartnerInformation(string.Empty, string.Empty, string.Empty);
        }
    }
}
