/*
 * Returns code and name recordsets for warehouses, items, users or business partners of one card
 * type, running a fresh query on each call. Only the partner list takes a value, passed as a named
 * parameter of a B1RecordsetCommand.
 */
using SAPbobsCOM;

namespace SBO.DI {
    /// <summary>
    /// The master data lists of the company: warehouses, items, partners of one type and users.
    /// </summary>
    public class B1BOB {
        public B1Recordset GetWareHouseList() {
            return B1Recordset.DoQuery("SELECT \"WhsCode\", \"WhsName\" FROM \"OWHS\"", QueryParsingOptions.NoConversion);
        }

        public B1Recordset GetItemList() {
            return B1Recordset.DoQuery("SELECT \"ItemCode\", \"ItemName\" FROM \"OITM\"", QueryParsingOptions.NoConversion);
        }

        public B1Recordset GetBpList(BoCardTypes cardType) {
            var cmd = new B1RecordsetCommand("SELECT \"CardCode\", \"CardName\" FROM \"OCRD\" WHERE \"CardType\" = @CardType", QueryParsingOptions.NoConversion);
            // cCustomer maps to "C", cSupplier to "S" and any other card type to "L"; cSupplier,
            // for example, is written into the statement as N'S'.
            cmd.AddParameter("@CardType", cardType == BoCardTypes.cCustomer ? "C" : cardType == BoCardTypes.cSupplier ? "S" : "L");
            return cmd.Execute();
        }

        public B1Recordset GetUserList() {
            return B1Recordset.DoQuery("SELECT \"USER_CODE\", \"U_NAME\" FROM \"OUSR\"", QueryParsingOptions.NoConversion);
        }
    }
}
