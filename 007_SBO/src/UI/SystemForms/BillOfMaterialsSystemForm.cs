/*
 * Base for the Bill Of Materials system form: it passes form type "672" to the
 * ModuleFormSystemForm constructor and declares no controls.
 */
using System.Runtime.CompilerServices;
using SBO.UI.FormItems;

namespace SBO.UI.SystemForms
{
	/// <summary>
	/// Bill Of Materials
	/// </summary>
	public abstract class BillOfMaterialsSystemForm : ModuleFormSystemForm
	{
		public const string FormType = "672";

		#region Controls
		
		#endregion

		#region Constructor

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected BillOfMaterialsSystemForm() : base(FormType)
		{}

		#endregion
	}
}
