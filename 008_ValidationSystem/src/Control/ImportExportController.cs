/*
 * Rules move between the rule form's DB data sources, XML files and the BOY_40_CONFIG UDO. Export
 * turns either the form's current header record and line records, or a ValidationConfig through
 * GetValues, into one Header element of attributes and one Line element per result line. Import
 * and Read go the other way, treating missing attributes as empty strings. Fill writes them into
 * the data sources and reloads the matrix. ImportAll adds rules through the general service and
 * clears ConfigurationController's cache only after every rule was added.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml.Linq;

using SAPbobsCOM;

using SBO.Logging;
using SBO.UI;

using ValidationSystem.Model;

namespace ValidationSystem.Control
{
	/// <summary>
	/// Rules as XML files (root "B1ValidationConfig": one Header element with the rule's stored
	/// fields as attributes, one Line element per result line), read from and written to the rule
	/// form's data sources or the UDO.
	/// </summary>
	public static class ImportExportController
	{
		public const string RootElement = "B1ValidationConfig";
		public const string HeaderTable = "@BOY_40_CONFIG";
		public const string LinesTable = "@BOY_40_CONFIGLINES";

		/// <summary>
		/// The rule's stored fields (everything a file carries).
		/// </summary>
		public static readonly string[] HeaderFields =
		{
			"U_BOY_NAME", "U_BOY_AKT", "U_BOY_SORT", "U_BOY_CATE", "U_BOY_COMM", "U_BOY_USR", "U_BOY_USRS", "U_BOY_FORM", "U_BOY_EVT", "U_BOY_ITM", "U_BOY_COL",
			"U_BOY_ROW", "U_BOY_MENU", "U_BOY_MODE", "U_BOY_BEA", "U_BOY_ACS", "U_BOY_INE", "U_BOY_ITC", "U_BOY_BBE", "U_BOY_CHP", "U_BOY_MODI", "U_BOY_TYPE",
			"U_BOY_NUP", "U_BOY_SITM", "U_BOY_SCOL", "U_BOY_SCOM", "U_BOY_SVAL", "U_BOY_STYP", "U_BOY_SUF", "U_BOY_ASQL"
		};

		/// <summary>
		/// Export reads these fields from every line record and Import reads the same attribute
		/// names back from each Line element.
		/// </summary>
		public static readonly string[] LineFields = { "U_BOY_RES", "U_BOY_UF" };

		public static bool IsB1ValidationConfig(string file)
		{
			// Any load failure, such as a missing file or malformed XML, gives false, so
			// GetConfigurationsFromFolder skips such files instead of throwing.
			try
			{
				return XDocument.Load(file).Root.Name.LocalName == RootElement;
			}
			catch (Exception)
			{
				return false;
			}
		}

		/// <summary>
		/// Writes the rule shown on the form to a file.
		/// </summary>
		public static void Export(B1Form form, string file)
		{
			// Header values are read at header.Offset, the record the form currently shows.
			SAPbouiCOM.DBDataSource header = form.InnerForm.DataSources.DBDataSources.Item(HeaderTable);
			SAPbouiCOM.DBDataSource lines = form.InnerForm.DataSources.DBDataSources.Item(LinesTable);
			var lineValues = new List<Dictionary<string, string>>();
			// Every record of the lines data source is exported, and values are trimmed so the
			// file carries no surrounding blanks.
			for (int i = 0; i < lines.Size; i++)
			{
				lineValues.Add(LineFields.ToDictionary(field => field, field => lines.GetValue(field, i).Trim()));
			}
			Write(file, HeaderFields.ToDictionary(field => field, field => header.GetValue(field, header.Offset).Trim()), lineValues);
		}

		/// <summary>
		/// Writes a stored rule to a file.
		/// </summary>
		public static void Export(ValidationConfig configuration, string file)
		{
			Write(file, GetValues(configuration), configuration.SqlCondition.ConditionResults.Select(line => new Dictionary<string, string> { { "U_BOY_RES", line.ConditionResult }, { "U_BOY_UF", line.UniversalFunction } }).ToList());
		}

		/// <summary>
		/// Puts a file's rule into the form (already in add mode) and its lines into the matrix.
		/// </summary>
		public static void Import(string file, B1Form form, string matrixUid)
		{
			XElement root = XDocument.Load(file).Root;
			XElement headerElement = root.Element("Header");
			// An attribute missing from the file becomes an empty string, so Fill blanks that
			// field instead of keeping the form's old value.
			Fill(form, matrixUid, HeaderFields.ToDictionary(field => field, field => (string)headerElement.Attribute(field) ?? string.Empty),
			     root.Elements("Line").Select(line => LineFields.ToDictionary(field => field, field => (string)line.Attribute(field) ?? string.Empty)).ToList());
		}

		/// <summary>
		/// Copies the rule shown into a new one: the form goes to add mode with the same values.
		/// </summary>
		public static void Duplicate(B1Form form, string matrixUid)
		{
			string file = Path.GetTempFileName();
			try
			{
				// Matrix edits not yet flushed would be missing from the lines data source and so
				// from the copy.
				form.Matrixes[matrixUid].FlushToDataSource();
				Export(form, file);
				// Import expects the form in add mode, which this menu activation has to produce
				// before the values are filled back in.
				B1MenuItem.ActivateMenuItem("1282");
				Import(file, form, matrixUid);
			}
			finally
			{
				// The temporary file is deleted even when export, the menu or import throws.
				File.Delete(file);
			}
		}

		/// <summary>
		/// The rules of the XML files of a folder.
		/// </summary>
		public static List<ValidationConfig> GetConfigurationsFromFolder(string folder)
		{
			// Only .xml files directly in the folder whose root element is B1ValidationConfig are
			// read.
			return Directory.GetFiles(folder, "*.xml").Where(IsB1ValidationConfig).Select(Read).ToList();
		}

		/// <summary>
		/// Adds each rule as a new entry of the UDO. Returns true when the import failed and has to
		/// be rolled back.
		/// </summary>
		public static bool ImportAll(List<ValidationConfig> configurations)
		{
			try
			{
				GeneralService service = ((ICompanyService)SBO.DI.Connection.SboCompany.GetCompanyService()).GetGeneralService("BOY_40_CONFIG");
				foreach (ValidationConfig configuration in configurations)
				{
					// Each rule gets a fresh GeneralData, with its result lines added as
					// BOY_40_CONFIGLINES children.
					var data = (GeneralData)service.GetDataInterface(GeneralServiceDataInterfaces.gsGeneralData);
					foreach (KeyValuePair<string, string> value in GetValues(configuration))
					{
						data.SetProperty(value.Key, value.Value);
					}
					foreach (ValidationConfigLine line in configuration.SqlCondition.ConditionResults)
					{
						GeneralData child = data.Child("BOY_40_CONFIGLINES").Add();
						child.SetProperty("U_BOY_RES", line.ConditionResult);
						child.SetProperty("U_BOY_UF", line.UniversalFunction);
					}
					// Rules are added one by one, so a failure partway leaves the rules added
					// before it in the UDO while this method returns true.
					service.Add(data);
				}
				// Refresh makes the next GetConfigurations reload the rules, including the new
				// ones; it is skipped when an add throws.
				ConfigurationController.Refresh();
				return false;
			}
			catch (Exception e)
			{
				// The log gets the whole exception, while the status bar shows only its message.
				Log.WriteDefaultLogEntry("Import of B1 Validation configurations failed: " + e, LogEntryType.Error);
				Notification.StatusbarError(e.Message);
				return true;
			}
		}

		/// <summary>
		/// A rule's stored field values.
		/// </summary>
		public static Dictionary<string, string> GetValues(ValidationConfig c)
		{
			ValidationConfigTrigger t = c.Trigger;
			// Enums and numbers are stored as invariant integer text, e.g. Sort 5 becomes "5".
			// Active is stored as "Y" or "N" instead, and CreateConfiguration reads anything but
			// "N" as active.
			Func<object, string> n = value => Convert.ToInt32(value).ToString(CultureInfo.InvariantCulture);
			return new Dictionary<string, string>
			{
				{ "U_BOY_NAME", c.Name }, { "U_BOY_AKT", c.Active ? "Y" : "N" }, { "U_BOY_SORT", n(c.Sort) }, { "U_BOY_CATE", c.Category }, { "U_BOY_COMM", c.Comments },
				{ "U_BOY_USR", c.Users }, { "U_BOY_USRS", n(c.UserSetting) }, { "U_BOY_FORM", t.FormType }, { "U_BOY_EVT", n(t.EventType) }, { "U_BOY_ITM", t.ItemUid },
				{ "U_BOY_COL", t.ColumnUid }, { "U_BOY_ROW", n(t.RowIndex) }, { "U_BOY_MENU", t.MenuUid }, { "U_BOY_MODE", n(t.FormMode) }, { "U_BOY_BEA", n(t.BeforeAction) },
				{ "U_BOY_ACS", n(t.ActionSuccess) }, { "U_BOY_INE", n(t.InnerEvent) }, { "U_BOY_ITC", n(t.ItemChanged) }, { "U_BOY_BBE", n(t.BubbleEvent) },
				{ "U_BOY_CHP", n(t.CharPressed) }, { "U_BOY_MODI", n(t.CharPressedModifiers) }, { "U_BOY_TYPE", n(c.ConditionType) }, { "U_BOY_NUP", c.NoCondition.UniversalFunction },
				{ "U_BOY_SITM", c.SimpleCondition.ItemUid }, { "U_BOY_SCOL", c.SimpleCondition.ColumnUid }, { "U_BOY_SCOM", n(c.SimpleCondition.ConditionComparer) },
				{ "U_BOY_SVAL", c.SimpleCondition.Value }, { "U_BOY_STYP", n(c.SimpleCondition.ValueType) }, { "U_BOY_SUF", c.SimpleCondition.UniversalFunction },
				{ "U_BOY_ASQL", c.SqlCondition.Sql }
			};
		}

		private static ValidationConfig Read(string file)
		{
			XElement root = XDocument.Load(file).Root;
			XElement header = root.Element("Header");
			List<ValidationConfigLine> lines = root.Elements("Line").Select(line => new ValidationConfigLine((string)line.Attribute("U_BOY_RES") ?? string.Empty, (string)line.Attribute("U_BOY_UF") ?? string.Empty)).ToList();
			// A rule read from a file has no UDO entry yet, so its docEntry is 0.
			return ConfigurationController.CreateConfiguration(0, field => (string)header.Attribute(field) ?? string.Empty, lines);
		}

		private static void Write(string file, Dictionary<string, string> header, List<Dictionary<string, string>> lines)
		{
			// Null values are written as empty attributes, matching Read and Import, which turn
			// missing attributes into empty strings.
			var root = new XElement(RootElement, new XElement("Header", header.Select(value => new XAttribute(value.Key, value.Value ?? string.Empty))));
			root.Add(lines.Select(line => new XElement("Line", line.Select(value => new XAttribute(value.Key, value.Value ?? string.Empty)))));
			new XDocument(root).Save(file);
		}

		private static void Fill(B1Form form, string matrixUid, Dictionary<string, string> header, List<Dictionary<string, string>> lines)
		{
			SAPbouiCOM.DBDataSource headerSource = form.InnerForm.DataSources.DBDataSources.Item(HeaderTable);
			foreach (KeyValuePair<string, string> value in header)
			{
				// Header values go into the record at the current offset, the one the form shows.
				headerSource.SetValue(value.Key, headerSource.Offset, value.Value);
			}
			SAPbouiCOM.DBDataSource lineSource = form.InnerForm.DataSources.DBDataSources.Item(LinesTable);
			// Existing line records are cleared first so the file's lines replace them rather than
			// being appended. Records are inserted at indexes 0, 1, …, matching the SetValue row
			// index.
			lineSource.Clear();
			for (int i = 0; i < lines.Count; i++)
			{
				lineSource.InsertRecord(i);
				foreach (KeyValuePair<string, string> value in lines[i])
				{
					lineSource.SetValue(value.Key, i, value.Value);
				}
			}
			// The matrix only shows the new lines after it reloads from the data source.
			form.Matrixes[matrixUid].LoadFromDataSource();
		}
	}
}
