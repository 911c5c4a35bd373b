/*
 * Holds a name, a WindowData, a list of Udf entries and three integer placement values, each set
 * once by the constructor behind a private setter; the list is kept by reference, so the caller's
 * later edits to it show through.
 */
using System.Collections.Generic;

using Udf = SBO.Businesslogic.UdfHelper.Udf;

namespace ValidationSystem.Model
{
	public class AddTab
	{
		public string Name { get; private set; }
		public WindowData WindowData { get; private set; }
		public List<Udf> Udfs { get; private set; }
		public int ParentMaxPane { get; private set; }
		public int PlacementOfLeftTab { get; private set; }
		public int TopPlacmentOfItems { get; private set; }

		public AddTab(string name, WindowData windowData, List<Udf> udfs, int parentMaxPane, int placementOfLeftTab, int topPlacmentOfItems)
		{
			Name = name;
			WindowData = windowData;
			Udfs = udfs;
			ParentMaxPane = parentMaxPane;
			PlacementOfLeftTab = placementOfLeftTab;
			TopPlacmentOfItems = topPlacmentOfItems;
		}
	}
}
