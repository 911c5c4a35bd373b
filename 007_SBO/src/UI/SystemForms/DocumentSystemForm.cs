/*
 * Base for wrappers of system document forms, giving typed access to their standard folders,
 * matrices, edit texts, combo boxes and check boxes. The subclass supplies the form type through
 * the constructor, so one set of accessors serves every document form that shares this layout.
 * Each property looks its item up in the inherited collections (Folders, Matrixes, EditTexts,
 * ComboBoxes, CheckBoxes) by a fixed UID from the private Base constants. The lookup happens on
 * every read and nothing is cached here, so the result follows whatever the collections hold at
 * that moment.
 */
using System;
using SBO.UI.FormItems;

namespace SBO.UI.SystemForms
{
    public abstract class DocumentSystemForm : ModuleFormSystemForm
    {
        /// <summary>
        /// The nested structs serve only as namespaces for const UID strings grouped by item kind,
        /// and no instance is ever created. Because Base is private, subclasses reach the items
        /// only through the properties below.
        /// </summary>
        private struct Base
        {
            /// <summary>
            /// Check box UIDs, read through CheckBoxes. CreateOnlineQuotation has a long UID,
            /// unlike the short ones beside it, but it is read by the same lookup.
            /// </summary>
            public struct CheckBox
            {
                public const String ProcurementDocument = "104";
                public const String SplitPurchaseOrder = "106";
                public const String NetProcedure = "125";
                public const String PrintPickingSheet = "126";
                public const String Approved = "136";
                public const String AllowPartialDelivery = "137";
                public const String BlockDunningLetters = "144";
                public const String PaymentBlock = "149";
                public const String MaximumCashDiscount = "151";
                public const String CreateOnlineQuotation = "540002125";
            }

            /// <summary>
            /// Combo box UIDs, read through ComboBoxes. Their order here does not matter; only the
            /// string values are used as keys.
            /// </summary>
            public struct ComboBox
            {
                public const String DocumentType = "3";
                public const String ContactPerson = "85";
                public const String Currency = "70";
                public const String SummaryType = "75";
                public const String SalesEmployee = "20";
                public const String Project = "157";
                public const String PaymentTerms = "47";
                public const String PaymentMethod = "148";
                public const String Language = "216";
                public const String Series = "88";
                public const String ShippingType = "121";
                public const String Indicator = "120";
                public const String Status = "81";
            }

            public struct CopyButtons
            {
                public const String CopyTo = "10000329";
                public const String CopyFrom = "10000330";
            }

            /// <summary>
            /// Edit text UIDs, read through EditTexts. These are form-level keys, so BpCode "4"
            /// does not clash with the item matrix's Barcode column "4", which is in a different
            /// scope.
            /// </summary>
            public struct EditText
            {
                public const String BpCode = "4";
                public const String Number = "8";
                public const String BpName = "54";
                public const String CustomerRefNumber = "14";
                public const String Comments = "16";
                public const String PostingDate = "10";
                public const String DueDate = "12";
                public const String DeliveryDate = "12";
                public const String DocumentDiscountPercentage = "24";
            }

            /// <summary>
            /// Folder (tab) UIDs used by the three Folder properties.
            /// </summary>
            public struct Folder
            {
                public const String Content = "112";
                public const String Logistics = "114";
                public const String Accounting = "138";
            }

            /// <summary>
            /// Each matrix keeps its form-level UID in a Uid constant, with its own column UIDs in
            /// a Columns struct beside it.
            /// </summary>
            public struct Matrix
            {
                public struct ItemLines
                {
                    public const String Uid = "38";

                    /// <summary>
                    /// Column UIDs within matrix "38". They key the matrix's columns rather than
                    /// the form's item collections, so "0" (Hash) can appear here and in
                    /// ServiceLines.Columns as well.
                    /// </summary>
                    public struct Columns
                    {
                        public const String DiscountPercentage = "15";
                        public const String Project = "31";
                        public const String SalesEmployee = "27";
                        public const String ProfitCenter = "30";
                        public const String WarehouseCode = "24";
                        public const String VatCode = "18";
                        public const String Hash = "0";
                        public const String ItemCode = "1";
                        public const String BpCatalogNumber = "2";
                        public const String ItemName = "3";
                        public const String Barcode = "4";
                        public const String LineStatus = "40";
                        public const String LineType = "257";
                        public const String Quantity = "11";
                        /// <summary>
                        /// The five OcrCode columns count downward: OcrCode is "2004" and OcrCode5
                        /// is "2000".
                        /// </summary>
                        public const String OcrCode = "2004";
                        public const String OcrCode2 = "2003";
                        public const String OcrCode3 = "2002";
                        public const String OcrCode4 = "2001";
                        public const String OcrCode5 = "2000";
                        public const String DeliveredQty = "10000312";
                        public const String CogsOrcCo2 = "10002039";
                    }
                }

                /// <summary>
                /// Service-line matrix "39" is separate from the item-lines matrix and has its own
                /// short column set.
                /// </summary>
                public struct ServiceLines
                {
                    public const String Uid = "39";

                    public struct Columns
                    {
                        public const String Hash = "0";
                        public const String GlAccount = "94";
                        public const String Description = "1";
                    }
                }
            }
        }

        /// <summary>
        /// Passes the subclass's form type straight to ModuleFormSystemForm; this class adds no
        /// state of its own.
        /// </summary>
        protected DocumentSystemForm(String formType)
            : base(formType)
        {
        }

        /// <summary>
        /// The folder accessors index Folders with a Base.Folder UID; this one reads
        /// Folders["138"].
        /// </summary>
        public B1Folder FolderAccounting
        {
            get { return Folders[Base.Folder.Accounting]; }
        }

        public B1Folder FolderContent
        {
            get { return Folders[Base.Folder.Content]; }
        }

        public B1Folder FolderLogistics
        {
            get { return Folders[Base.Folder.Logistics]; }
        }

        /// <summary>
        /// Returns the whole item-lines matrix keyed "38"; the ItemLines.Columns UIDs belong to
        /// this matrix.
        /// </summary>
        public B1Matrix MatrixItemLines
        {
            get { return Matrixes[Base.Matrix.ItemLines.Uid]; }
        }

        public B1Matrix MatrixServiceLines
        {
            get { return Matrixes[Base.Matrix.ServiceLines.Uid]; }
        }

        /// <summary>
        /// Each edit text accessor reads EditTexts with one Base.EditText UID; for example,
        /// EditTextBpCode reads EditTexts["4"].
        /// </summary>
        public B1EditText EditTextBpCode
        {
            get { return EditTexts[Base.EditText.BpCode]; }
        }

        public B1EditText EditTextBpName
        {
            get { return EditTexts[Base.EditText.BpName]; }
        }

        public B1EditText EditTextComments
        {
            get { return EditTexts[Base.EditText.Comments]; }
        }

        public B1EditText EditTextCustomerRefNumber
        {
            get { return EditTexts[Base.EditText.CustomerRefNumber]; }
        }

        public B1EditText EditTextDeliveryDate
        {
            get { return EditTexts[Base.EditText.DeliveryDate]; }
        }

        public B1EditText EditTextDocumentDiscountPercentage
        {
            get { return EditTexts[Base.EditText.DocumentDiscountPercentage]; }
        }

        public B1EditText EditTextDueDate
        {
            get { return EditTexts[Base.EditText.DueDate]; }
        }

        public B1EditText EditTextNumber
        {
            get { return EditTexts[Base.EditText.Number]; }
        }

        public B1EditText EditTextPostingDate
        {
            get { return EditTexts[Base.EditText.PostingDate]; }
        }

        /// <summary>
        /// Each combo box accessor is keyed by one Base.ComboBox UID; for example, ComboBoxCurrency
        /// reads ComboBoxes["70"].
        /// </summary>
        public B1ComboBox ComboBoxContactPerson
        {
            get { return ComboBoxes[Base.ComboBox.ContactPerson]; }
        }

        public B1ComboBox ComboBoxCurrency
        {
            get { return ComboBoxes[Base.ComboBox.Currency]; }
        }

        public B1ComboBox ComboBoxDocumentType
        {
            get { return ComboBoxes[Base.ComboBox.DocumentType]; }
        }

        public B1ComboBox ComboBoxIndicator
        {
            get { return ComboBoxes[Base.ComboBox.Indicator]; }
        }

        public B1ComboBox ComboBoxLanguage
        {
            get { return ComboBoxes[Base.ComboBox.Language]; }
        }

        public B1ComboBox ComboBoxPaymentMethod
        {
            get { return ComboBoxes[Base.ComboBox.PaymentMethod]; }
        }

        public B1ComboBox ComboBoxPaymentTerms
        {
            get { return ComboBoxes[Base.ComboBox.PaymentTerms]; }
        }

        public B1ComboBox ComboBoxProject
        {
            get { return ComboBoxes[Base.ComboBox.Project]; }
        }

        public B1ComboBox ComboBoxSalesEmployee
        {
            get { return ComboBoxes[Base.ComboBox.SalesEmployee]; }
        }

        public B1ComboBox ComboBoxSeries
        {
            get { return ComboBoxes[Base.ComboBox.Series]; }
        }

        public B1ComboBox ComboBoxShippingType
        {
            get { return ComboBoxes[Base.ComboBox.ShippingType]; }
        }

        public B1ComboBox ComboBoxStatus
        {
            get { return ComboBoxes[Base.ComboBox.Status]; }
        }

        public B1ComboBox ComboBoxSummaryType
        {
            get { return ComboBoxes[Base.ComboBox.SummaryType]; }
        }

        /// <summary>
        /// Each check box accessor is keyed by one Base.CheckBox UID; for example, CheckBoxApproved
        /// reads CheckBoxes["136"].
        /// </summary>
        public B1CheckBox CheckBoxAllowPartialDelivery
        {
            get { return CheckBoxes[Base.CheckBox.AllowPartialDelivery]; }
        }

        public B1CheckBox CheckBoxApproved
        {
            get { return CheckBoxes[Base.CheckBox.Approved]; }
        }

        public B1CheckBox CheckBoxBlockDunningLetters
        {
            get { return CheckBoxes[Base.CheckBox.BlockDunningLetters]; }
        }

        public B1CheckBox CheckBoxCreateOnlineQuotation
        {
            get { return CheckBoxes[Base.CheckBox.CreateOnlineQuotation]; }
        }

        public B1CheckBox CheckBoxMaximumCashDiscount
        {
            get { return CheckBoxes[Base.CheckBox.MaximumCashDiscount]; }
        }

        public B1CheckBox CheckBoxNetProcedure
        {
            get { return CheckBoxes[Base.CheckBox.NetProcedure]; }
        }

        public B1CheckBox CheckBoxPaymentBlock
        {
            get { return CheckBoxes[Base.CheckBox.PaymentBlock]; }
        }

        public B1CheckBox CheckBoxPrintPickingSheet
        {
            get { return CheckBoxes[Base.CheckBox.PrintPickingSheet]; }
        }

        public B1CheckBox CheckBoxProcurementDocument
        {
            get { return CheckBoxes[Base.CheckBox.ProcurementDocument]; }
        }

        public B1CheckBox CheckBoxSplitPurchaseOrder
        {
            get { return CheckBoxes[Base.CheckBox.SplitPurchaseOrder]; }
        }
    }
}
