/*
 * Writes the Intrastat extension of an item from ItemManagerSettingsIntrastat, one field per
 * method. Each write is guarded by a marker that means keep the current value. Int settings use
 * -999, the two region-country strings use an empty string and the country of origin uses "X". The
 * supplementary-unit factor, a double, is written only when FactorChange is true.
 */
using MasterDataManager.ItemMasterDataManager.Model;
using SAPbobsCOM;

namespace MasterDataManager.ItemMasterDataManager.Control
{
    public class ItemOptionSetterIntrastat
    {
        #region Constructor

        /// <summary>
        /// The settings object is held by reference, and its class has public setters, so changes
        /// made to it after construction show up in later writes.
        /// </summary>
        private readonly ItemManagerSettingsIntrastat _intrastat;

        public ItemOptionSetterIntrastat(ItemManagerSettingsIntrastat intrastat)
        {
            _intrastat = intrastat;
        }
        #endregion

        #region Internal Methods

        internal void SetIntrastatRelevant(Items item)
        {
            // Every write goes through item.IntrastatExtension; here the int is cast to
            // BoYesNoEnum.
            if (_intrastat.IntrastatRelevant != -999)
                item.IntrastatExtension.IntrastatRelevant = (BoYesNoEnum)_intrastat.IntrastatRelevant;
        }

        internal void SetCommodityCode(Items item)
        {
            if (_intrastat.CommodityCode != -999)
                item.IntrastatExtension.CommodityCode = _intrastat.CommodityCode;
        }

        internal void SetSupplementaryUnit(Items item)
        {
            if (_intrastat.SupplementaryUnit != -999)
                item.IntrastatExtension.SupplementaryUnit = _intrastat.SupplementaryUnit;

        }

        /// <summary>
        /// Only FactorChange decides whether the factor is written, and the factor goes in as is,
        /// including 0 or a negative value.
        /// </summary>
        internal void SetFactorOfSupplementaryUnit(Items item)
        {
            if (_intrastat.FactorChange)
                item.IntrastatExtension.FactorOfSupplementaryUnit = _intrastat.FactorOfSupplementaryUnit;

        }

        internal void SetUseWeightInCalculation(Items item)
        {
            // Cast to BoYesNoEnum, like the relevance flag above.
            if (_intrastat.UseWeightInCalculation != -999)
                item.IntrastatExtension.UseWeightInCalculation = (BoYesNoEnum)_intrastat.UseWeightInCalculation;

        }

        internal void SetImportRegionCountry(Items item)
        {
            // An empty string skips the write, but null is not equal to string.Empty, so a null
            // setting is assigned to the item.
            if (_intrastat.ImportRegionCountry != string.Empty)
                item.IntrastatExtension.ImportRegionCountry = _intrastat.ImportRegionCountry;

        }

        internal void SetImportRegionState(Items item)
        {
            // The region state, nature of transaction and statistical procedure are plain ints
            // with the -999 skip marker, the same for import and export.
            if (_intrastat.ImportRegionState != -999)
                item.IntrastatExtension.ImportRegionState = _intrastat.ImportRegionState;

        }

        internal void SetImportNatureOfTransactions(Items item)
        {
            if (_intrastat.ImportNatureOfTransactions != -999)
                item.IntrastatExtension.ImportNatureOfTransaction = _intrastat.ImportNatureOfTransactions;

        }

        internal void SetImportStatisticalProcedure(Items item)
        {
            if (_intrastat.ImportStatisticalProcedure != -999)
                item.IntrastatExtension.ImportStatisticalProcedure = _intrastat.ImportStatisticalProcedure;

        }

        internal void SetExportRegionCountry(Items item)
        {
            if (_intrastat.ExportRegionCountry != string.Empty)
                item.IntrastatExtension.ExportRegionCountry = _intrastat.ExportRegionCountry;

        }

        internal void SetExportRegionState(Items item)
        {
            if (_intrastat.ExportRegionState != -999)
                item.IntrastatExtension.ExportRegionState = _intrastat.ExportRegionState;

        }

        internal void SetExportNatureOfTransactions(Items item)
        {
            if (_intrastat.ExportNatureOfTransactions != -999)
                item.IntrastatExtension.ExportNatureOfTransaction = _intrastat.ExportNatureOfTransactions;

        }

        internal void SetExportStatisticalProcedure(Items item)
        {
            if (_intrastat.ExportStatisticalProcedure != -999)
                item.IntrastatExtension.ExportStatisticalProcedure = _intrastat.ExportStatisticalProcedure;

        }

        internal void SetCountryOfOrigin(Items item)
        {
            // The marker here is "X", not an empty string, so an empty CountryOfOrigin is written
            // to the item.
            if (_intrastat.CountryOfOrigin != "X")
                item.IntrastatExtension.CountryOfOrigin = _intrastat.CountryOfOrigin;

        }

        #endregion
    }
}
