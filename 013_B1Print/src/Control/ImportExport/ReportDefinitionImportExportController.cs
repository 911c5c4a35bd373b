/*
 * Moves Crystal report definitions between a form's DB data sources, an XML file format and the
 * user-defined object store. GetFormData reads the header and line data sources into a
 * CrystalReportDefinition, and SetFormData writes one back and refreshes a matrix. ExportToXml,
 * ImportFromXml and Duplicate chain these with the XML writer and reader, and each caller that
 * writes to the form switches it to add mode first. The static bulk paths write one file per
 * definition into a folder and add a batch of definitions to the store, optionally giving each a
 * newly generated code and returning the old-to-new code pairs.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;
using B1Print.Model;
using Elderix.Utilities;
using Shared.Control;
using SBO.Logging;
using SBO.UI;
using SBO.UI.FormItems;

namespace B1Print.Control.ImportExport
{
	public class ReportDefinitionImportExportController
	{
		/// <summary>
		/// Element names shared by the XML reader and writer, so renaming one stops files written
		/// with the old name from being read. Name and ParameterEntryName are both "Name"; the
		/// reader tells them apart only because it reads header fields from the root's direct
		/// children.
		/// </summary>
		private struct XmlStructure
		{
			public const string Root = "BOY_B1PRINT_REPORT_DEFINITION";
			public const string Code = "Code";
			public const string Name = "Name";
			public const string ReportFile = "ReportFile";
			public const string Remarks = "Remarks";
			public const string ReportOption = "ReportOption";
			public const string Parameters = "Parameters";
			public const string ParameterEntry = "Entry";
			public const string ParameterEntryName = "Name";
			public const string ParameterEntryValue = "Value";
			public const string ParameterEntryRemark = "Remark";
		}

		/// <summary>
		/// Returns true only when the file loads as XML and holds at least one root element
		/// anywhere in it; any load error, such as a missing or malformed file, yields false
		/// instead of an exception.
		/// </summary>
		public static bool IsCrystalReportDefinitionXmlFile(string file)
		{
			XmlDocument xDoc = new XmlDocument();
			xDoc.XmlResolver = null;
			try
			{
				xDoc.Load(file);
                return xDoc.GetElementsByTagName(XmlStructure.Root).Count != 0;
			}
			catch
			{
				return false;
			}
		}

		/// <summary>
		/// Builds a definition from the header data source plus one parameter per row of the line
		/// data source, and each parameter carries the header code.
		/// </summary>
		private CrystalReportDefinition GetFormData(B1Form eventForm)
		{
			var parameters = new List<CrystalReportDefinitionParameter>();

            var reportDatasource = eventForm.DBDatasources["@BOY_85_REP_DEF"];
            var code = reportDatasource.GetValueAsString("Code");
            var name = reportDatasource.GetValueAsString("Name");
            var remarks = reportDatasource.GetValueAsString("U_BOY_REMARKS");
			var reportFile = reportDatasource.GetValueAsString("U_BOY_FILE");
            // The source column holds an integer that is cast straight to the ReportDatasource
            // enum.
            var selectedOption = (ReportDatasource)reportDatasource.GetValueAsInteger("U_BOY_SOURCE");
            var parameterDatasource = eventForm.DBDatasources["@BOY_85_REP_DEF_L"];
            for (var i = 0; i < parameterDatasource.Size; i++)
			{
                var parameterName = parameterDatasource.GetValueAsString("U_BOY_PNAME", i);
                var parameterValue = parameterDatasource.GetValueAsString("U_BOY_PVALUE", i);
                var parameterRemarks = parameterDatasource.GetValueAsString("U_BOY_REMARKS", i);
				// This tests the header Name, not the parameter name: when the header name is
				// empty no parameters are collected, otherwise every row is, including rows with
				// empty names.
				if (!string.IsNullOrEmpty(name))
				{
					var singleReportDefinitionParameter = new CrystalReportDefinitionParameter(code, parameterName, parameterValue, parameterRemarks);

					parameters.Add(singleReportDefinitionParameter);
				}
			}

			GC.Collect();

			return new CrystalReportDefinition(code, name, remarks, reportFile, selectedOption, parameters);
		}

		/// <summary>
		/// Overwrites the header fields, clears the line data source and rebuilds it with one row
		/// per parameter in list order, then reloads the matrix so the grid shows the new rows. Any
		/// failure is rethrown as a plain Exception whose message embeds the original message.
		/// </summary>
		private void SetFormData(B1Form eventForm, string matrixUid, CrystalReportDefinition reportDefinition)
		{
			try
			{
				var defDatasource = eventForm.DBDatasources["@BOY_85_REP_DEF"];

				defDatasource.SetValue("Code", reportDefinition.Code);
				defDatasource.SetValue("Name", reportDefinition.Name);
				defDatasource.SetValue("U_BOY_FILE", reportDefinition.CrystalReportFilePath);
				defDatasource.SetValue("U_BOY_REMARKS", reportDefinition.Remarks);
				defDatasource.SetValue("U_BOY_SOURCE", (int) reportDefinition.ReportDataSource);

				B1DBDatasource parameterDatasource = eventForm.DBDatasources["@BOY_85_REP_DEF_L"];

				parameterDatasource.Clear();

				for (int i = 0; i < reportDefinition.Parameters.Count; i++)
				{
					// The row has to exist before SetValue can address index i.
					parameterDatasource.InsertRecord(i);
					parameterDatasource.SetValue("U_BOY_PNAME", i, reportDefinition.Parameters[i].ParameterName);
					parameterDatasource.SetValue("U_BOY_PVALUE", i, reportDefinition.Parameters[i].ParameterValue);
					// Remarks are cut to 254 characters before they are stored.
					parameterDatasource.SetValue("U_BOY_REMARKS", i, StringHelper.ShortenString(reportDefinition.Parameters[i].ParameterRemarks, 254));
				}

				B1Matrix matrix = eventForm.Matrixes[matrixUid];

				// The matrix shows only what is in the data source once LoadFromDataSource runs,
				// so this must come after the rows are written.
				matrix.LoadFromDataSource();
				matrix.UpdateRowHeaderNumbers(UpdateRowHeaderNumbersReasonForUpdate.Sort);

				eventForm.Update();

				GC.Collect();
			}
			catch (Exception ex)
			{
				throw new Exception("Error setting data (" + ex.Message + ")");
			}
		}

		/// <summary>
		/// Parses a definition file. Header fields are read only from direct children of the first
		/// root element, and missing elements keep their defaults. Every failure, including the
		/// invalid-file exception thrown below, is wrapped again, so that case surfaces as "Error
		/// parsing XML File (XML File does not appear to be a valid B1 Print Report Definition)".
		/// </summary>
		public static CrystalReportDefinition GetReportDefinitionFromXmlData(string path)
		{
			try
			{
				XmlDocument xDoc = new XmlDocument();
				xDoc.XmlResolver = null;
				xDoc.Load(path);
                if (xDoc.GetElementsByTagName(XmlStructure.Root).Count != 0)
				{
					var code = string.Empty;
					var name = string.Empty;
					var remarks = string.Empty;
					var reportFile = string.Empty;
					// Used when the file has no ReportOption element.
					var reportOption = ReportDatasource.Report;
                    var xmlNode = xDoc.GetElementsByTagName(XmlStructure.Root)[0];
					for (var i = 0; i < xmlNode.ChildNodes.Count; i++)
					{
						switch (xmlNode.ChildNodes[i].Name)
						{
                            case XmlStructure.Code:
						    {
						        code = xmlNode.ChildNodes[i].InnerText;
						        break;
						    }
						    case XmlStructure.Name:
						    {
						        name = xmlNode.ChildNodes[i].InnerText;
						        break;
						    }
						    case XmlStructure.Remarks:
						    {
						        remarks = xmlNode.ChildNodes[i].InnerText;
						        break;
						    }
						    case XmlStructure.ReportFile:
						    {
						        reportFile = xmlNode.ChildNodes[i].InnerText;
						        break;
						    }
						    case XmlStructure.ReportOption:
						    {
						        // The text "2" becomes enum value 2. Non-numeric text throws and
						        // is wrapped by the outer catch, and the cast accepts any integer,
						        // whether or not the enum defines it.
						        reportOption = (ReportDatasource)Convert.ToInt32(xmlNode.ChildNodes[i].InnerText);
						        break;
						    }
						}
					}

					var parameters = new List<CrystalReportDefinitionParameter>();
					// GetElementsByTagName searches the whole document, so Entry elements count
					// wherever they sit, not only under Parameters.
					var xmlListParameterNodes = xDoc.GetElementsByTagName(XmlStructure.ParameterEntry);
					for (var i = 0; i < xmlListParameterNodes.Count; i++)
					{
						var parameterNode = xmlListParameterNodes[i];
						var parameterName = string.Empty;
						var parameterValue = string.Empty;
                        var parameterRemarks = string.Empty;
						for (int k = 0; k < parameterNode.ChildNodes.Count; k++)
						{
							switch (parameterNode.ChildNodes[k].Name)
							{
							    case XmlStructure.ParameterEntryName:
							        parameterName = parameterNode.ChildNodes[k].InnerText;
							        break;
							    case XmlStructure.ParameterEntryValue:
							        parameterValue = parameterNode.ChildNodes[k].InnerText;
							        break;
							    case XmlStructure.ParameterEntryRemark:
							        parameterRemarks = StringHelper.ShortenString(parameterNode.ChildNodes[k].InnerText, 254);
							        break;
							}
						}

                        // Entries without a Name element, or with empty name text, are dropped.
                        // Imported parameters get an empty code rather than the file's code.
                        if (!string.IsNullOrEmpty(parameterName))
						{
							var singleReportDefinitionParameter = new CrystalReportDefinitionParameter(string.Empty, parameterName, parameterValue, parameterRemarks);
							parameters.Add(singleReportDefinitionParameter);
						}
					}
					return new CrystalReportDefinition(code, name, remarks, reportFile, reportOption, parameters);
				}
				throw new Exception("XML File does not appear to be a valid B1 Print Report Definition");
			}
			catch (Exception ex)
			{
				throw new Exception("Error parsing XML File (" + ex.Message + ")");
			}
		}

		/// <summary>
		/// Writes the definition to path, replacing an existing file. The encoding is the process's
		/// Encoding.Default, so the bytes written depend on the machine.
		/// </summary>
		private static void SetXmlData(string path, CrystalReportDefinition definition)
		{
			var writer = new XmlTextWriter(path, Encoding.Default) { Formatting = Formatting.Indented };
			writer.WriteStartDocument();

            writer.WriteStartElement(XmlStructure.Root);
            writer.WriteElementString(XmlStructure.Code, definition.Code);
            writer.WriteElementString(XmlStructure.Name, definition.Name);
            writer.WriteElementString(XmlStructure.Remarks, definition.Remarks);
            writer.WriteElementString(XmlStructure.ReportFile, definition.CrystalReportFilePath);
            // The enum is written as an invariant-culture integer, which the reader's
            // Convert.ToInt32 parses back.
            writer.WriteElementString(XmlStructure.ReportOption, Convert.ToInt32(definition.ReportDataSource).ToString(CultureInfo.InvariantCulture));

            writer.WriteStartElement(XmlStructure.Parameters);
            foreach (var parameter in definition.Parameters)
			{
                writer.WriteStartElement(XmlStructure.ParameterEntry);
                writer.WriteElementString(XmlStructure.ParameterEntryName, parameter.ParameterName);
                writer.WriteElementString(XmlStructure.ParameterEntryValue, parameter.ParameterValue);
                writer.WriteElementString(XmlStructure.ParameterEntryRemark, parameter.ParameterRemarks);
				writer.WriteEndElement();
			}
			// WriteEndDocument also closes the still-open Parameters and root elements.
			writer.WriteEndDocument();
			writer.Flush();
			writer.Close();
		}

		/// <summary>
		/// Creates the folder if needed and writes one file per definition. For code "CR-1" and
		/// name "A/B", the file is "Crystal Report Definition - CR-1 - A_B.xml". Definitions that
		/// give the same file name overwrite each other.
		/// </summary>
		public static void ExportAll(string folder, IEnumerable<CrystalReportDefinition> configurationsToExport)
		{
			if(!Directory.Exists(folder))
			{
				Directory.CreateDirectory(folder);
			}

			foreach (var configuration in configurationsToExport)
			{
				var fileName = MakeNameFileSafe(string.Format("Crystal Report Definition - {0} - {1}.xml", configuration.Code, configuration.Name));
				SetXmlData(string.Format("{0}\\{1}", folder, fileName), configuration);
			}
		}

		/// <summary>
		/// Adds each definition to the store. When a dictionary value is true, the definition's
		/// Code is replaced by the next "CR-" code, and the old/new pair is recorded before the
		/// add, so it remains even if the add then fails. On an error the user is asked whether to
		/// continue, and a refusal stops the loop.
		/// </summary>
		public static ImportResult ImportAll(Dictionary<CrystalReportDefinition, bool> definitionsToImport)
		{
			var canceled = false;
			var newCodeMappings = new List<KeyValuePair<string, string>>();

			foreach (var definitionImport in definitionsToImport)
			{
				var oldCode = definitionImport.Key.Code;

				// The cancel flag is checked at the start of the next iteration, so the definition
				// that failed is not retried.
				if (canceled) { break; }

				try
				{
					var definition = definitionImport.Key;

					if(definitionImport.Value)
					{
						var nextCode = SuggestNewMasterDataUdoController.GetNextCode("BOY_85_REP_DEF", "CR-", null);
						definition.Code = nextCode;
						newCodeMappings.Add(new KeyValuePair<string, string>(oldCode, nextCode));
					}
					
					CrystalReportDefinitionController.AddReportDefinitionToUdo(definition);
				}
				catch (Exception ex)
				{
					if (!Notification.Prompt(string.Format("Error during import of Crystal Report definition: {0} ({1}). {2}Continue import? ",
						definitionImport.Key.Name, ex.Message, Environment.NewLine)))
					{
						canceled = true;
					}
				}
			}

			return new ImportResult(canceled, newCodeMappings);
		}

		/// <summary>
		/// Replaces each character that Path reports as invalid in file names with '_'.
		/// </summary>
		private static string MakeNameFileSafe(string filename)
		{
			return Path
				.GetInvalidFileNameChars()
				.Aggregate(filename, (current, invalidFileNameChar) => current.Replace(invalidFileNameChar, '_'));
		}

		public void ExportToXml(B1Form eventForm, string path)
		{
			var definition = GetFormData(eventForm);
			SetXmlData(path, definition);
		}

		public void ImportFromXml(string path, B1Form eventForm, string matrixUid)
		{
			var definition = GetReportDefinitionFromXmlData(path);
			eventForm.SwitchToAdd();
			SetFormData(eventForm, matrixUid, definition);
		}

		/// <summary>
		/// Reads the current form data and writes it back in add mode, so the same values,
		/// including Code, appear as a new record.
		/// </summary>
		public void Duplicate(B1Form eventForm, string matrixUid)
		{
			var definition = GetFormData(eventForm);
            eventForm.SwitchToAdd();
			SetFormData(eventForm, matrixUid, definition);
		}

		/// <summary>
		/// Returns the values of the controller's definition dictionary as a list.
		/// </summary>
		public static List<CrystalReportDefinition> GetConfigurations()
		{
			return CrystalReportDefinitionController.GetCrystalReportDefinitions().Values.ToList();
		}
	}

	/// <summary>
	/// Holds the outcome of ImportAll: whether the user cancelled, and the old-to-new code pairs
	/// for definitions that were given new codes.
	/// </summary>
	public class ImportResult
	{
		public bool Canceled { get; private set; }
		public List<KeyValuePair<string, string>> NewCodeMappings { get; private set; }

		public ImportResult(bool canceled, List<KeyValuePair<string, string>> newCodeMappings)
		{
			Canceled = canceled;
			NewCodeMappings = newCodeMappings;
		}
	}
}
