using SBO.UI;

using ValidationSystem.Model;

namespace ValidationSystem.Control
{
	/// <summary>
	/// The engine's call into the universal functions runtime (part 014). The function gets the
	/// event, so it can block it by clearing BubbleEvent.
	/// </summary>
	public partial class TriggerController
	{
		partial void ActivateUniversalFunction(ValidationConfig config, object pVal, B1Form form, string universalFunction)
		{
			Module.LastTriedB1ValidationNumber = config.DocEntry;
			UniversalFunctions.Module.ActivateUniversalFunction(_addonData, pVal, form, universalFunction);
		}
	}
}
