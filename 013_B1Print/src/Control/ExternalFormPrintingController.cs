/*
 * Classifies the form types of external print events and resolves dynamic syntax in text against
 * the printed record. The Is predicates compare a form type with fixed codes; the log, email and
 * business partner code branch on them. CorrectFormTypeForExternalPrinting and
 * GetFormTypeFromTable map a code to the form type whose table should be read.
 * TransformDynamicSyntax replaces company keywords, then item patterns, then datasource patterns,
 * reading single field values through the read-only data layer. It ends with special SQL and email
 * keyword handling, keying every lookup on one value chosen from the print source.
 */
using System;
using System.Globalization;
using System.Linq;
using B1Print.Model;
using SBO.Businesslogic;
using SBO.DataAccess;
using SBO.Enviroment;
using LRF = B1Print.LRF;

namespace B1Print.Control
{
    public static class ExternalFormPrintingController
    {
        /// <summary>
        /// Document printing takes its form type from the print table. The account balance preview
        /// code is mapped to the account balance code. Other form types come back as given.
        /// </summary>
        public static string CorrectFormTypeForExternalPrinting(string formType, ExternalFormPrintingData externalFormPrintingData)
        {
            if(IsFormTypeDocumentPrinting(formType))
            {
                formType = GetFormTypeFromTable(formType, externalFormPrintingData);
            }
            else if(formType == "BOY_95_ABPRE")
            {
                formType = "BOY_85_ACCTBAL";
            }
            else if(IsFormTypePickListGenerationWizard(formType))
            {
                formType = "85";
            }
            return formType;
        }

        /// <summary>
        /// Returns the form type passed in when the print data is null or the table has no mapped
        /// form type.
        /// </summary>
        public static string GetFormTypeFromTable(string formType, ExternalFormPrintingData externalFormPrintingData)
        {
            if(externalFormPrintingData != null)
            {
                var fromTable = SBO.ID.FormType.GetFromTable(externalFormPrintingData.Table);
                if (!string.IsNullOrEmpty(fromTable))
                {
                    formType = fromTable;
                }
            }
            return formType;
        }

        /// <summary>
        /// Four codes count as document printing, including the pick list generation wizard.
        /// Callers that test document printing first therefore also handle that wizard in the same
        /// branch.
        /// </summary>
        public static bool IsFormTypeDocumentPrinting(string formType)
        {
            return formType == "191" ||
                formType == "BOY_85_CDPRINT" ||
                formType == "BOY_85_CDPPF" ||
                IsFormTypePickListGenerationWizard(formType);
        }

        /// <summary>
        /// The table is derived from the form type, but custom item lookups use the print data's
        /// table instead. The key depends on the source. For example, for document printing of
        /// OITT, item code A'1 becomes 'A''1'; other document tables use the unquoted DocEntry.
        /// </summary>
        public static string TransformDynamicSyntax(string formType, string input, ExternalFormPrintingData externalFormPrintingData)
        {
            string primaryFieldValue;

            input = TransformSpecialCompanyKeywords(input);
            var table = SBO.ID.Table.GetFromFormType(formType);
            // A print source not listed here throws ArgumentOutOfRangeException, and no field
            // replacement happens.
            switch(externalFormPrintingData.ExternalPrintSource)
            {
                case ExternalPrintSource.DocumentPrinting:
                    if(externalFormPrintingData.Table == "OITT")
                    {
                        primaryFieldValue = QuoteSqlValue(externalFormPrintingData.DocumentData.ItemCode);
                    }
                    else
                    {
                        primaryFieldValue = externalFormPrintingData.DocumentData.DocEntry.ToString();
                    }
                    break;
                case ExternalPrintSource.AccountBalancePrinting:
                    primaryFieldValue = QuoteSqlValue(externalFormPrintingData.BpCardCode);
                    break;
                case ExternalPrintSource.DunningWizard:
                    primaryFieldValue = QuoteSqlValue(externalFormPrintingData.BpCardCode);
                    break;
                case ExternalPrintSource.CustomPrinting:
                    primaryFieldValue = QuoteSqlValue(externalFormPrintingData.CustomPrintingData.DocKey);
                    break;
                case ExternalPrintSource.InternalPrinting:
                    // Internal prints have no record, so the key is an empty quoted string.
                    primaryFieldValue = "''";
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }

            // Patterns with an empty item uid, or items that map to no database field, stay in the
            // text unchanged.
            foreach(var itemMatch in B1DynamicSyntax.GetItemPatternMatches(input))
            {
                if(!string.IsNullOrEmpty(itemMatch.ItemUid))
                {
                    if(externalFormPrintingData.ExternalPrintSource == ExternalPrintSource.CustomPrinting)
                    {
                        // Custom printing resolves the item against the print data's table. It
                        // keys on the custom primary field uid rather than a primary key looked up
                        // for the table.
                        var dbInfo = UiInformationFromFieldController.GetDatabaseFieldInformationFromUi(formType, itemMatch.ItemUid, externalFormPrintingData.Table);
                        if(dbInfo != null)
                        {
                            input = TransformDynamicSyntaxReplaceValueCustom(input, dbInfo.Table, dbInfo.Field,
                                primaryFieldValue, externalFormPrintingData.CustomPrintingData.PrimaryFieldUid, itemMatch.OriginalPattern, itemMatch.ReplaceType);
                        }
                    }
                    else
                    {
                        var dbInfo = UiItemToDatabaseFieldMapper.GetDatabaseFieldInformationFromUi(formType, itemMatch.ItemUid);
                        if(dbInfo != null)
                        {
                            input = TransformDynamicSyntaxReplaceValue(input, table, dbInfo.Field, primaryFieldValue, itemMatch.OriginalPattern,
                                itemMatch.ReplaceType);
                        }
                    }
                }
            }

            // Only datasource patterns for the form type's table that carry a field uid are
            // replaced. Aggregate feeds each replacement's output into the next.
            input = B1DynamicSyntax.GetDatasourceMatches(input)
                .Where(datasourceMatch => datasourceMatch.TableUid == table && !string.IsNullOrEmpty(datasourceMatch.FieldUid))
                .Aggregate(input, (current, datasourceMatch) =>
                    TransformDynamicSyntaxReplaceValue(current, table, datasourceMatch.FieldUid, primaryFieldValue, datasourceMatch.OriginalPattern,
                        datasourceMatch.ReplaceType));

            input = B1DynamicSyntax.HandleSpecialSqlReplacement(input);

            input = EmailKeywordMapperController.ReplaceEmailKeywords(input);

            return input;
        }

        /// <summary>
        /// Converts the value to a string, doubles any single quotes and wraps the result in single
        /// quotes; null becomes ''. For example, O'Neil gives 'O''Neil'.
        /// </summary>
        static string QuoteSqlValue(object value)
        {
            return "'" + (Convert.ToString(value) ?? string.Empty).Replace("'", "''") + "'";
        }

        /// <summary>
        /// User, database, company, server and folder keywords are always replaced. Date, time,
        /// system, installation, language, localization and period keywords are replaced only when
        /// add-on data exists and is connected to the UI; otherwise they stay in the text.
        /// </summary>
        public static string TransformSpecialCompanyKeywords(string input)
        {
            input = B1DynamicSyntax.SpecialKeywords.ReplaceUser(input);
            input = B1DynamicSyntax.SpecialKeywords.ReplaceUserName(input);
            input = B1DynamicSyntax.SpecialKeywords.ReplaceDatabaseName(input);
            input = B1DynamicSyntax.SpecialKeywords.ReplaceSchemaCrystalSyntax(input);
            input = B1DynamicSyntax.SpecialKeywords.ReplaceCompanyName(input);
            input = B1DynamicSyntax.SpecialKeywords.ReplaceServerName(input);
            input = B1DynamicSyntax.SpecialKeywords.ReplaceAttactmentFolder(input);
            input = B1DynamicSyntax.SpecialKeywords.ReplaceWordFolder(input);
            input = B1DynamicSyntax.SpecialKeywords.ReplaceBitmapFolder(input);
            input = B1DynamicSyntax.SpecialKeywords.ReplaceExcelFolder(input);
            input = B1DynamicSyntax.SpecialKeywords.ReplaceExtensionFolder(input);
            input = B1DynamicSyntax.SpecialKeywords.ReplaceXmlFolder(input);
            if(SBO.AddonLogic.Addon.AddonData != null && SBO.AddonLogic.Addon.AddonData.ConnectedToUi)
            {
                input = B1DynamicSyntax.SpecialKeywords.ReplaceServerDate(input);
                input = B1DynamicSyntax.SpecialKeywords.ReplaceServerTime(input);
                input = B1DynamicSyntax.SpecialKeywords.ReplaceSystemId(input);
                input = B1DynamicSyntax.SpecialKeywords.ReplaceInstallationId(input);
                input = B1DynamicSyntax.SpecialKeywords.ReplaceCurrentLanguage(SBO.AddonLogic.Addon.CurrentRunningLanguage, input);
                input = B1DynamicSyntax.SpecialKeywords.ReplaceLocalization(input);
                input = B1DynamicSyntax.SpecialKeywords.ReplacePeriod(input);
            }
            return input;
        }

        /// <summary>
        /// Returns the input unchanged when the table, field or the table's primary key uid is
        /// empty. With NoCheck, the value type is taken from the field's database type. Dates are
        /// written as yyyy-MM-dd and numbers in invariant culture, so 1234.5 stays "1234.5" on any
        /// locale. Every occurrence of the pattern gets the same value.
        /// </summary>
        static string TransformDynamicSyntaxReplaceValue(string input, string table, string field, string primaryFieldValue, string originalPattern,
            ReplaceType replaceType)
        {
            var primaryKeyUid = SBO.ID.Table.GetPrimaryKeyUid(table);
            if(!string.IsNullOrEmpty(table) && !string.IsNullOrEmpty(field) && !string.IsNullOrEmpty(primaryKeyUid))
            {
                string valueAsString;
                var query = $"SELECT {field} FROM {table} WHERE {primaryKeyUid} = {primaryFieldValue}";
                if(replaceType == ReplaceType.NoCheck)
                {
                    replaceType = B1DynamicSyntax.GetTypeOfField(table, field);
                }
                switch(replaceType)
                {
                    case ReplaceType.Date:
                        valueAsString = DataLayer.GetConfiguredReadOnlyInstance().GetValueAsDateTime(query).ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
                        break;
                    case ReplaceType.Integer:
                    case ReplaceType.Double:
                        valueAsString = DataLayer.GetConfiguredReadOnlyInstance().GetValueAsDouble(query).ToString(CultureInfo.InvariantCulture);
                        break;
                    default:
                        valueAsString = DataLayer.GetConfiguredReadOnlyInstance().GetValueAsString(query);
                        break;
                }
                input = input.Replace(originalPattern, valueAsString);
            }
            return input;
        }

        /// <summary>
        /// Works like the standard replacement, except the key column is the passed primary field
        /// uid. That uid, rather than a looked-up primary key, must be non-empty.
        /// </summary>
        static string TransformDynamicSyntaxReplaceValueCustom(string input, string table, string field, string primaryFieldValue,
            string primaryFieldUid, string originalPattern, ReplaceType replaceType)
        {
            if(!string.IsNullOrEmpty(table) && !string.IsNullOrEmpty(field) && !string.IsNullOrEmpty(primaryFieldUid))
            {
                string valueAsString;
                var query = $"SELECT {field} FROM {table} WHERE {primaryFieldUid} = {primaryFieldValue}";
                if(replaceType == ReplaceType.NoCheck)
                {
                    replaceType = B1DynamicSyntax.GetTypeOfField(table, field);
                }
                switch(replaceType)
                {
                    case ReplaceType.Date:
                        valueAsString = DataLayer.GetConfiguredReadOnlyInstance().GetValueAsDateTime(query).ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
                        break;
                    case ReplaceType.Integer:
                    case ReplaceType.Double:
                        valueAsString = DataLayer.GetConfiguredReadOnlyInstance().GetValueAsDouble(query).ToString(CultureInfo.InvariantCulture);
                        break;
                    default:
                        valueAsString = DataLayer.GetConfiguredReadOnlyInstance().GetValueAsString(query);
                        break;
                }

                input = input.Replace(originalPattern, valueAsString);
            }
            return input;
        }

        public static bool IsFormTypeAccountBalancePrinting(string formType)
        {
            return formType == "BOY_85_ACCTBAL";
        }

        public static bool IsFormTypePickListGenerationWizard(string formType)
        {
            return formType == "1470000152";
        }

        public static bool IsFormTypeAccountBalancePreviewPrinting(string formType)
        {
            return formType == "BOY_95_ABPRE";
        }

        public static bool IsFormTypeDunningWizard(string formType)
        {
            return formType == "60014";
        }

        /// <summary>
        /// Dunning wizard and all document-printing form types, pick list included, count as
        /// ignored.
        /// </summary>
        public static bool ShouldIgnore(string formType)
        {
            return IsFormTypeDunningWizard(formType)
                || IsFormTypeDocumentPrinting(formType);
        }

        /// <summary>
        /// Right-click is ignored only for the dunning wizard form type.
        /// </summary>
        public static bool ShouldIgnoreRightClick(string typeEx)
        {
            return IsFormTypeDunningWizard(typeEx);
        }

        /// <summary>
        /// Internal prints are marked by the form type "-1". The log and email code handle them
        /// without reading any record.
        /// </summary>
        public static bool IsFormTypeInternal(string formType)
        {
            return formType == "-1";
        }
    }
}
