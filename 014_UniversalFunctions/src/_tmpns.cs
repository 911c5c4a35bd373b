namespace UniversalFunctions.Control { class _x{} } namespace UniversalFunctions.Model { class _x{} } namespace UniversalFunctions.LRF { class _x{} } namespace UniversalFunctions.Functions { class _x{} }
namespace UniversalFunctions.Functions.FileImporter { class _x{} } namespace UniversalFunctions.Functions.FileImporter.Control { class _x{} } namespace UniversalFunctions.Functions.LineLoop.Control { class _x{} } namespace UniversalFunctions.Functions.CrystalReport.Control { class _x{} } namespace UniversalFunctions.Functions.CrystalReport.Model { class _x{} } namespace UniversalFunctions.Functions.CrystalReport.View { class _x{} } namespace UniversalFunctions.Functions.DynamicCode { class _x{} } namespace UniversalFunctions.Functions.DynamicCode.Model { class _x{} } namespace UniversalFunctions.Functions.ContentCreator.Control { class _x{} } namespace UniversalFunctions.Functions.FileExporter.Control { class _x{} } namespace UniversalFunctions.Functions.Macro.Control { class _x{} } namespace UniversalFunctions.Functions.Macro.Scripter.Control { class _x{} } namespace UniversalFunctions.Functions.Macro.View { class _x{} } 
namespace UniversalFunctions {
}
namespace UniversalFunctions {
}
namespace Shared.Control { class FixMissingDatasourcesController{} }
namespace QWhale.Editor { class _x{} } namespace CrystalDecisions.CrystalReports.Engine { class _x{} } namespace CrystalDecisions.Shared { class _x{} }
