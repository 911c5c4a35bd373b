/*
 * Replaces a partner's id at one provider in @BOY_23_QCPI. It first deletes every row for the
 * partner and provider pair, then inserts one new row under the next free numeric code.
 */
using QuickCreate.Model;
using SBO.DataAccess;

namespace QuickCreate.Control
{
    /// <summary>
    /// The ids of business partners at the providers (@BOY_23_QCPI).
    /// </summary>
    public static class BpUidController
    {
        /// <summary>Saves (or replaces) the provider id of a partner.</summary>
        public static void SaveBpProviderData(BpDataToCompare data)
        {
            // Deleting first means repeated saves for the same pair do not pile up rows.
            var delete = new DataLayerCommand("DELETE FROM \"@BOY_23_QCPI\" WHERE \"U_BOY_BPCODE\" = @BpCode AND \"U_BOY_PROVIDER\" = @Provider");
            delete.AddParameter("@BpCode", data.BpCode);
            delete.AddParameter("@Provider", data.ProviderCode);
            DataLayer.ExecuteCommand(delete);

            // Code is text, so it is cast to INT to take the numeric maximum. IFNULL gives 0 on an
            // empty table, so the first code is "1". With codes "9" and "10", the maximum is 10
            // and the new code is "11", where a text maximum would give "9".
            var code = (DataLayer.GetValueAsInteger("SELECT IFNULL(MAX(CAST(\"Code\" AS INT)), 0) FROM \"@BOY_23_QCPI\"") + 1).ToString();
            var insert = new DataLayerCommand("INSERT INTO \"@BOY_23_QCPI\" (\"Code\", \"Name\", \"U_BOY_PROVIDER\", \"U_BOY_BPPROVIDERUID\", \"U_BOY_LASTUPDATED\", \"U_BOY_BPCODE\") VALUES (@Code, @Name, @Provider, @Uid, @LastUpdated, @BpCode)");
            insert.AddParameter("@Code", code);
            insert.AddParameter("@Name", code);
            insert.AddParameter("@Provider", data.ProviderCode);
            insert.AddParameter("@Uid", data.BpProviderUid);
            insert.AddParameter("@LastUpdated", data.NewLastUpdated);
            insert.AddParameter("@BpCode", data.BpCode);
            DataLayer.ExecuteCommand(insert);
        }
    }
}
