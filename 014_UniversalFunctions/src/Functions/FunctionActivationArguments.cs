using SBO.AddonLogic;
using SBO.UI;
using SBO.UI.Events;

namespace UniversalFunctions
{
    /// <summary>
    /// What a universal function is run with: its code, the add-on, the event that started it and
    /// the form it runs on (and the form before that, if any).
    /// </summary>
    public interface IFunctionActivationArguments
    {
        string Code { get; }
        AddonData AddOnData { get; }
        CommonEventObject CommonEvent { get; }
        B1Form CurrentForm { get; }
        B1Form PreviousForm { get; }
    }

    public class FunctionActivationArguments : IFunctionActivationArguments
    {
        public FunctionActivationArguments(string code)
        {
            Code = code;
        }

        public string Code { get; private set; }
        public AddonData AddOnData { get; set; }
        public CommonEventObject CommonEvent { get; set; }
        public B1Form CurrentForm { get; set; }
        public B1Form PreviousForm { get; set; }
    }

    /// <summary>
    /// The client event that started a universal function, whatever its kind: whether it may
    /// still be cancelled, the row and event type, the form type, the item and the raw event.
    /// </summary>
    public class CommonEventObject
    {
        public CommonEventObject(bool bubbleEvent, int row, int eventType, string formTypeEx, string itemUid, object rawEvent)
        {
            BubbleEvent = bubbleEvent;
            Row = row;
            EventType = eventType;
            FormTypeEx = formTypeEx;
            ItemUid = itemUid;
            RawEvent = rawEvent;
        }

        /// <summary>
        /// The event as the caller got it: an item event with its row, type and item; any other
        /// event only for its form.
        /// </summary>
        public static CommonEventObject FromEvent(object pVal, B1Form form)
        {
            var itemEvent = pVal as B1ItemEvent;
            if (itemEvent != null)
                return new CommonEventObject(itemEvent.BubbleEvent, itemEvent.Row, (int)itemEvent.EventType, itemEvent.FormTypeEx, itemEvent.ItemUID, itemEvent.RawEventInfo);
            return new CommonEventObject(true, 0, 0, form == null ? null : form.TypeEx, null, pVal);
        }

        public bool BubbleEvent { get; set; }
        public int Row { get; private set; }
        public int EventType { get; private set; }
        public string FormTypeEx { get; private set; }
        public string ItemUid { get; private set; }
        public object RawEvent { get; private set; }
    }
}
