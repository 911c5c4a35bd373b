/*
 * Holds everything read from one configuration package. It carries four metadata lists (tables,
 * fields, UDOs, keys), six lists of module configurations and the package information.
 * ConfigurationPackageController builds one instance from an unzipped package and then reads the
 * lists step by step during import, changing items in place, for example remapped universal
 * function codes or cleared users. Setters are private, and within the class only the constructor
 * assigns them, so the lists themselves are fixed after construction while their contents stay
 * changeable.
 */
namespace Config.Controller
{
    using System;
    using System.Collections.Generic;

    using B1Search.Model;
    using Config.Model;
    using FunctionButtons.Model;
    using ItemPlacementTool.Model;
    using MandatoryFields.Model;
    using MasterDataManager.MetaDataManager.Model;
    using UniversalFunctions.Model;
    using ValidationSystem.Model;

    using Configuration = FunctionButtons.Model.Configuration;
    using UdfField = MasterDataManager.MetaDataManager.Model.UdfField;


    public class ConfigurationPackage
    {

        #region ConfigurationPackage

        /// <summary>
        /// The four metadata lists are passed together to a single metadata import, which runs
        /// before any module configuration is imported.
        /// </summary>
        public List<UdfTable> MetadataTables { get; private set; }
        public List<UdfField> MetadataFields { get; private set; }
        public List<Udo> MetadataUdos { get; private set; }
        public List<UdfKeys> MetadataKeys { get; private set; }

        public List<UniversalFunctions.Model.Configuration> UniversalFunctions { get; private set; }
        public List<IptConfiguration> ItemPlacementTools { get; private set; }
        public List<MandatoryFieldConfiguration> MandatoryFields { get; private set; }
        public List<SearchCustomization> B1SearchCustomizations { get; private set; }
        public List<Configuration> FunctionButtons { get; private set; }
        public List<ValidationConfig> B1Validations { get; private set; }

        /// <summary>
        /// Can be null when Information.xml exists in the package but cannot be deserialized.
        /// </summary>
        public ConfigurationPackageInformation ConfigurationPackageInformation { get; private set; }
        #endregion

        /// <summary>
        /// Stores each argument as passed, without copying or null checks. A null list makes
        /// ContainsMetadata and the controller's Count checks throw.
        /// </summary>
        public ConfigurationPackage(
            List<UdfTable> metadataTables, List<UdfField> metadataFields, List<Udo> metadataUdos, List<UdfKeys> metadataKeys,
            List<UniversalFunctions.Model.Configuration> universalFunctions,
            List<IptConfiguration> itemPlacementTools,
            List<MandatoryFieldConfiguration> mandatoryFields, List<SearchCustomization> b1SearchCustomization,
            List<Configuration> functionButtons, 
            List<ValidationConfig> b1Validations,
            ConfigurationPackageInformation configurationPackageInformation)
        {
            MetadataTables = metadataTables;
            MetadataFields = metadataFields;
            MetadataUdos = metadataUdos;
            MetadataKeys = metadataKeys;

            this.UniversalFunctions = universalFunctions;
            this.ItemPlacementTools = itemPlacementTools;
            this.MandatoryFields = mandatoryFields;
            this.FunctionButtons = functionButtons;
            this.B1Validations = b1Validations;
            
            ConfigurationPackageInformation = configurationPackageInformation;
            B1SearchCustomizations = b1SearchCustomization;
        }

        /// <summary>
        /// True when at least one of the four metadata lists has entries. The import uses it to
        /// choose the completion message that asks for an add-on restart. A package holding only
        /// module configurations returns false.
        /// </summary>
        public Boolean ContainsMetadata()
        {
            return 
                MetadataFields.Count > 0 ||
                MetadataTables.Count > 0 ||
                MetadataKeys.Count > 0 ||
                MetadataUdos.Count > 0;
        }
    }
}
