/*
 * Maps one row of the @BOY_SBO_FEEDBACK user table to a flag that switches the feedback system on
 * or off, plus the row's Code and Name. The B1Table and B1Field attributes tie each property to
 * its table and column.
 */
using SBO;

namespace SBO.AddonLogic.Model
{
    [B1Table("@BOY_SBO_FEEDBACK")]
    public class FeedbackControl : IB1Object
    {
        [B1Field("U_BOY_USE_FEEDBACK")]
        public bool UseFeedbackSystem { get; set; }
		[B1Field("Code")]
        public string Code { get; private set; }
        [B1Field("Name")]
        public string Name { get; private set; }
		
		public FeedbackControl()
		{
		}
		
		public FeedbackControl(string code, string name, bool useFeedbackSystem) {
		    UseFeedbackSystem = useFeedbackSystem;
            Code = code;
            Name = name;
		}
    }
}
