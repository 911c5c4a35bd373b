/*
 * Base class for controls that lay out their own items on a B1Form. Subclasses must implement
 * Design and may override any event hook, each of which does nothing by default. PlaceFirstItem
 * anchors the control's first item, either by copying pixel coordinates from the placement or by
 * positioning it relative to another item. It passes the spacing on only when one is given, so
 * that otherwise the placement methods apply their own default.
 */
using SBO.UI.Events;
using SBO.UI.FormItems;

namespace SBO.UI
{
	public abstract class B1UserControl : IB1UserControl
	{
		/// <summary>
		/// Set once by the constructor; subclasses reach the host form through it.
		/// </summary>
		protected B1Form Form { get; private set; }

		protected B1UserControl(B1Form form)
		{
			Form = form;
		}

		public abstract void Design(B1UserControlPlacement placement);
		public virtual void EventItem(B1ItemEvent pVal){}
		public virtual void EventMenu(B1MenuEvent pVal){}
		public virtual void EventFormData(B1FormDataEvent pVal){}
		public virtual void EventRightClick(B1RightClickEvent pVal){}
		public virtual void EventExternal(ExternalEvent pVal){}
		public virtual void EventWidget(B1WidgetEvent pVal){}
		
		public virtual void PlaceFirstItem(B1Item firstItem, B1UserControlPlacement placement)
		{
			switch (placement.Type)
			{
				case B1UserControlPlacement.B1UserControlPlacementType.Pixel:
					// Pixel placement ignores the relative item, rule and spacing fields.
					firstItem.Top = placement.Top;
					firstItem.Left = placement.Left;
					break;
				case B1UserControlPlacement.B1UserControlPlacementType.Relative:
					// Relative placement needs an anchor item, so a null anchor is rejected before
					// the rule is read.
					if (placement.RelativePlacementItem == null)
						throw new System.ArgumentException("Relative placement object is null", "placement");
					switch (placement.PlacementRule)
					{
						case B1UserControlPlacementRule.Below:
							// A null spacing calls the one-argument overload, which keeps that
							// method's default gap.
							if (placement.RelativePlacementItemSpacing != null)
								firstItem.PlaceBelow(placement.RelativePlacementItem, placement.RelativePlacementItemSpacing.Value);
							else
								firstItem.PlaceBelow(placement.RelativePlacementItem);
							break;
						case B1UserControlPlacementRule.Above:
							if (placement.RelativePlacementItemSpacing != null)
								firstItem.PlaceAboveEx(placement.RelativePlacementItem, placement.RelativePlacementItemSpacing.Value);
							else
								firstItem.PlaceAboveEx(placement.RelativePlacementItem);
							break;
						case B1UserControlPlacementRule.LeftTo:
							if (placement.RelativePlacementItemSpacing != null)
								firstItem.PlaceLeftTo(placement.RelativePlacementItem, placement.RelativePlacementItemSpacing.Value);
							else
								firstItem.PlaceLeftTo(placement.RelativePlacementItem);
							break;
						case B1UserControlPlacementRule.RightTo:
							if (placement.RelativePlacementItemSpacing != null)
								firstItem.PlaceRightTo(placement.RelativePlacementItem, placement.RelativePlacementItemSpacing.Value);
							else
								firstItem.PlaceRightTo(placement.RelativePlacementItem);
							break;
						// Any rule other than Below, Above, LeftTo and RightTo raises
						// ArgumentOutOfRangeException, as does any type other than Pixel or
						// Relative below.
						default:
							throw new System.ArgumentOutOfRangeException();
					}
					break;
				default:
					throw new System.ArgumentOutOfRangeException();
			}
		}
	}
}
