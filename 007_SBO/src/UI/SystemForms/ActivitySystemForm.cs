/*
 * Base for the Activity system form: it passes form type "651" to the ModuleFormSystemForm
 * constructor and adds no controls of its own.
 */
using System.Runtime.CompilerServices;
using SBO.UI.FormItems;

namespace SBO.UI.SystemForms
{
	/// <summary>
	/// Activity
	/// </summary>
	public abstract class ActivitySystemForm : ModuleFormSystemForm
	{
		public const string FormType = "651";

		#region Controls
		
		#endregion

		#region Constructor

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected ActivitySystemForm() : base(FormType)
		{}

		#endregion
	}
}
