namespace UniversalFunctions.Control { class _x{} } namespace UniversalFunctions.Model { class _x{} } namespace UniversalFunctions.LRF { class _x{} } namespace UniversalFunctions.Functions { class _x{} }
namespace UniversalFunctions.Functions.SqlReport.Control { class _x{} } namespace UniversalFunctions.Functions.SqlReport.Model { class _x{} } namespace UniversalFunctions.Functions.SqlReport.Database { class _x{} }
namespace UniversalFunctions.Functions.FileImporter { class _x{} } namespace UniversalFunctions.Functions.FileImporter.Control { class _x{} } namespace UniversalFunctions.Functions.LineLoop.Control { class _x{} } namespace UniversalFunctions.Functions.CrystalReport.Control { class _x{} } namespace UniversalFunctions.Functions.CrystalReport.Model { class _x{} } namespace UniversalFunctions.Functions.CrystalReport.View { class _x{} } namespace UniversalFunctions.Functions.DynamicCode { class _x{} } namespace UniversalFunctions.Functions.DynamicCode.Model { class _x{} } namespace UniversalFunctions.Functions.ContentCreator.Control { class _x{} } namespace UniversalFunctions.Functions.FileExporter.Control { class _x{} } namespace UniversalFunctions.Functions.Macro.Control { class _x{} } namespace UniversalFunctions.Functions.Macro.Scripter.Control { class _x{} } namespace UniversalFunctions.Functions.Macro.View { class _x{} } 
namespace QWhale.Editor { class _x{} } namespace CrystalDecisions.CrystalReports.Engine { class _x{} } namespace CrystalDecisions.Shared { class _x{} }
namespace UniversalFunctions.Control { public class ConfigurationController{} public class UniversalFunctionController{} } namespace UniversalFunctions.Model { public class ConfigurationSqlReport{} public class Configuration{} }
namespace UniversalFunctions {
public partial class FormatType {}
public partial class IFunctionActivationArguments {}
public partial class SqlVariableDataObject {}
public partial class SqlVariableEntry {}
public partial class UniversalFunctionBatch {}
}
namespace UniversalFunctions {
public partial class BatchRunSelectionForm {}
public partial class BatchRunnerResultForm {}
public partial class BoFormActionEnum {}
public partial class CSharpEditorForm {}
public partial class CSharpImportTemplateController {}
public partial class CSharpTemplateController {}
public partial class ChoosePrinterForm {}
public partial class CommonEventObject {}
public partial class CommonExternalLauncherPrograms {}
public partial class ConfigurationContentCreatorLine {}
public partial class ConfigurationFileExporterType {}
public partial class ContentCreatorItemTypeController {}
public partial class ContentCreatorLinkedObjectController {}
public partial class ContentCreatorRenderModeController {}
public partial class ContentCreatorTextStyleController {}
public partial class CrystalReportDataSourceController {}
public partial class CrystalReportExportTypeController {}
public partial class CrystalReportSaveFormat {}
public partial class CrystalReportViewerTypeController {}
public partial class DatabaseInformationInternalForm {}
public partial class DotNetCodeForm {}
public partial class EncodingsController {}
public partial class ExtendedDataStore {}
public partial class FileExporterTypeController {}
public partial class Function {}
public partial class FunctionActivationArguments {}
public partial class ImportExportController {}
public partial class LineLoopActionFinalResultType {}
public partial class LineLoopDirectionController {}
public partial class LineLoopFinalResultCompareTypeController {}
public partial class LineLoopFinalResultCompareValueTypeController {}
public partial class LineLoopFinalResultConditionController {}
public partial class MacroCommandSyntax {}
public partial class MacroWizardController {}
public partial class MacroWizardForm {}
public partial class MenuId {}
public partial class Module {}
public partial class OpenEditor {}
public partial class ParameterField {}
public partial class ParameterValueKind {}
public partial class ProgrammingLanguage {}
public partial class RefreshOption {}
public partial class ReportDocument {}
public partial class ReportingGroupsForm {}
public partial class SaveFileTypeController {}
public partial class ScheduleFormPreview {}
public partial class SqlErrorForm {}
public partial class SqlReportChartForm {}
public partial class SqlReportCollapsLevelController {}
public partial class SqlReportFormatWizardForm {}
public partial class SqlReportStateController {}
public partial class SqlReportViewType {}
public partial class SqlToDataLayerController {}
public partial class SqlVariableParser {}
public partial class SystemButtons {}
public partial class UfBatchImportExportForm {}
public partial class UniversalFunctionBatchController {}
public partial class UniversalFunctionBatchImportExportController {}
public partial class UniversalFunctionCompanySchedule {}
public partial class UniversalFunctionGenerationStatus {}
public partial class UniversalFunctionScheduleController {}
public partial class UpdateRowHeaderNumbersReasonForUpdate {}
}
