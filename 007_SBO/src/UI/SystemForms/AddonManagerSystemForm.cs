/*
 * Base for the Add-on Manager system form: it passes form type "60059" to ModuleFormSystemForm and
 * exposes its Start and Stop buttons.
 */
using System.Runtime.CompilerServices;
using SBO.UI.FormItems;

namespace SBO.UI.SystemForms
{
	/// <summary>
	/// Add-on Manager
	/// </summary>
	public abstract class AddonManagerSystemForm : ModuleFormSystemForm
	{
		public const string FormType = "60059";

		#region Controls
		
		public B1Button ButtonStart
		{
			[MethodImpl(MethodImplOptions.NoInlining)] get { return Buttons[Base.Button.Start]; }
		}

		public B1Button ButtonStop
		{
			[MethodImpl(MethodImplOptions.NoInlining)] get { return Buttons[Base.Button.Stop]; }
		}

		#endregion
		#region Private Structs

		private struct Base
		{
			public struct Button
			{
				#region ItemUIDs

				/// <summary>
				/// Item UIDs used as keys into the inherited Buttons collection by ButtonStart and
				/// ButtonStop.
				/// </summary>
				public const string Start = "10";
				public const string Stop = "11";

				#endregion
			}
			
		}

		#endregion

		#region Constructor

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected AddonManagerSystemForm() : base(FormType)
		{}

		#endregion
	}
}
