/*
 * Holds the UDF list that a setter walks; the list passed in is stored as is, not copied.
 */
using System.Collections.Generic;
using Udf = SBO.Businesslogic.UdfHelper.Udf;

namespace MasterDataManager.Shared.Model
{
    public class ManagerSettingsUdf
    {
        public ManagerSettingsUdf(List<Udf> udfs)
        {
            Udfs = udfs;
        }

        public List<Udf> Udfs { get; private set; }
    }
}
