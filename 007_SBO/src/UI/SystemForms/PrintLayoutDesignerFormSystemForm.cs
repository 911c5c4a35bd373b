/*
 * Base for the print layout designer system form: it passes form type "60213" to the
 * ModuleFormSystemForm constructor and declares no controls.
 */
using System.Runtime.CompilerServices;
using SBO.UI.FormItems;

namespace SBO.UI.SystemForms
{
	/// <summary>
	/// PrintLayoutDesignerForm
	/// </summary>
	public abstract class PrintLayoutDesignerFormSystemForm : ModuleFormSystemForm
	{
		public const string FormType = "60213";

		#region Controls
		
		#endregion

		#region Constructor

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected PrintLayoutDesignerFormSystemForm() : base(FormType)
		{}

		#endregion
	}
}
