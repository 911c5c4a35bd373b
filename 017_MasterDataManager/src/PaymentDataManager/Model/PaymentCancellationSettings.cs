/*
 * Holds the inputs for a cancellation run: the originating form, the payment object type, the
 * transaction flag, the DocEntry keys, and whether to cancel on the current date or the original
 * document date.
 */
using System.Linq;
namespace MasterDataManager.PaymentDataManager.Model
{
    internal class PaymentCancellationSettings
    {
        public PaymentCancellationSettings(SBO.UI.B1Form form, string objectType, bool useTransaction, System.Collections.Generic.IEnumerable<int> docEntries)
        {
            this.Form        = form;
            this.UseTransaction = useTransaction;
            this.ObjectType  = objectType;
            // The keys are copied to an array so the controller can show a total count and is
            // unaffected by later changes to the source.
            this.DocEntries  = docEntries.ToArray();
        }

        public SBO.UI.B1Form                  Form { get; private set; }
        public bool               UseTransaction { get; private set; }
        public string                      ObjectType { get; private set; }
        public int[]                    DocEntries  { get; private set; }
        
        /// <summary>
        /// Left unset, this is CurrentSystemDate, the enum's first member.
        /// </summary>
        public CancellationDateOption CancellationDate { get; set; }

        public enum CancellationDateOption
        {
            CurrentSystemDate,
            OriginalDocumentDate
        }
    }
}
