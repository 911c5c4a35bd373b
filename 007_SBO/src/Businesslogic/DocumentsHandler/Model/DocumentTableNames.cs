/*
 * Holds a string name for each part of a document, such as header, rows, freight, tax,
 * installments, delivery packages and down payments; plain settable properties with no logic or
 * defaults, so each is null until set.
 */
using System.Xml.Serialization;

namespace SBO.Businesslogic.DocumentsHandler.Model {
    public class DocumentTableNames {
        public string Header { get; set; }
        public string Rows { get; set; }
        public string FreightRows { get; set; }
        public string Freight { get; set; }
        public string TaxAmountPerDocument { get; set; }
        public string WithHoldingTax { get; set; }
        public string Installments { get; set; }
        public string DeliveryPackages { get; set; }
        public string ItemsInPackage { get; set; }
        public string DrawnDpm { get; set; }
        public string RowStructure { get; set; }
        public string DrawnDpmDetail {get; set;}
        public string TaxExtension { get; set; }
    }
}
