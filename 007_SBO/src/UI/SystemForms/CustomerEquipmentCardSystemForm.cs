/*
 * Base for the Customer Equipment Card system form: it passes form type "60150" to the
 * ModuleFormSystemForm constructor and declares no controls.
 */
using System.Runtime.CompilerServices;
using SBO.UI.FormItems;

namespace SBO.UI.SystemForms
{
	/// <summary>
	/// Customer Equipment Card
	/// </summary>
	public abstract class CustomerEquipmentCardSystemForm : ModuleFormSystemForm
	{
		public const string FormType = "60150";

		#region Controls
		
		#endregion

		#region Constructor

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected CustomerEquipmentCardSystemForm() : base(FormType)
		{}

		#endregion
	}
}
