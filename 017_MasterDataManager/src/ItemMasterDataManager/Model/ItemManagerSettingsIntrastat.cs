/*
 * Carries the Intrastat choices that ItemOptionSetterIntrastat writes onto each item. Every
 * property has a public setter, so the object can change after it is built, and the setter reads
 * the current values. Each field has its own skip marker: -999 for ints, an empty string for the
 * two region countries, "X" for country of origin, and the FactorChange flag for the factor.
 */
using SBO.UI;
using SBO.DI;
using SAPbouiCOM;
using MasterDataManager.LRF;
using SBO.Functions;
using MasterDataManager.Shared.Model;
using MasterDataManager.Shared.Model.Settings;
using MasterDataManager.Shared.Control;

namespace MasterDataManager.ItemMasterDataManager.Model
{
    public class ItemManagerSettingsIntrastat
    {
        #region Public Properties
        public int IntrastatRelevant { get; set; }
        public int CommodityCode { get; set; }
        public int SupplementaryUnit { get; set; }
        /// <summary>
        /// Gate for FactorOfSupplementaryUnit; when false, the factor is ignored whatever it holds.
        /// </summary>
        public bool FactorChange { get; set; }
        public double FactorOfSupplementaryUnit { get; set; }
        public int UseWeightInCalculation { get; set; }

        /// <summary>
        /// An empty string skips the write; null does not skip it.
        /// </summary>
        public string ImportRegionCountry { get; set; }
        public int ImportRegionState { get; set; }
        public int ImportNatureOfTransactions { get; set; }
        public int ImportStatisticalProcedure { get; set; }

        public string ExportRegionCountry { get; set; }
        public int ExportRegionState { get; set; }
        public int ExportNatureOfTransactions { get; set; }
        public int ExportStatisticalProcedure { get; set; }
        /// <summary>
        /// The value "X" skips the write; an empty string is written.
        /// </summary>
        public string CountryOfOrigin { get; set; }
        #endregion

        #region Constructor

        public ItemManagerSettingsIntrastat(int intrastatRelevant, int commodityCode, int supplementaryUnit, bool factorChange, double factorOfSupplementaryUnit, int useWeightInCalculation, string importRegionCountry, int importRegionState, int importNatureOfTransactions, int importStatisticalProcedure, string exportRegionCountry, int exportRegionState, int exportNatureOfTransactions, int exportStatisticalProcedure, string countryOfOrigin)
        {
            IntrastatRelevant = intrastatRelevant;
            CommodityCode = commodityCode;
            SupplementaryUnit = supplementaryUnit;
            FactorChange = factorChange;
            FactorOfSupplementaryUnit = factorOfSupplementaryUnit;
            UseWeightInCalculation = useWeightInCalculation;

            ImportRegionCountry = importRegionCountry;
            ImportRegionState = importRegionState;
            ImportNatureOfTransactions = importNatureOfTransactions;
            ImportStatisticalProcedure = importStatisticalProcedure;

            ExportRegionCountry = exportRegionCountry;
            ExportRegionState = exportRegionState;
            ExportNatureOfTransactions = exportNatureOfTransactions;
            ExportStatisticalProcedure = exportStatisticalProcedure;

            CountryOfOrigin = countryOfOrigin;
        }
        #endregion
    }
}
