/*
 * Base for the Employee Master Data system form: it passes form type "60100" to the
 * ModuleFormSystemForm constructor and declares no controls.
 */
using System.Runtime.CompilerServices;
using SBO.UI.FormItems;

namespace SBO.UI.SystemForms
{
	/// <summary>
	/// Employee Master Data
	/// </summary>
	public abstract class EmployeeMasterDataSystemForm : ModuleFormSystemForm
	{
		public const string FormType = "60100";

		#region Controls
		
		#endregion

		#region Constructor

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected EmployeeMasterDataSystemForm() : base(FormType)
		{}

		#endregion
	}
}
