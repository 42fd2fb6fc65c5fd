/*
 * Opens the pack screen to show a given set of units as if they came from a pack, first staging
 * them in the domain's pack contents.
 */
using System.Collections;
using System.Collections.Generic;

public class PackOpeningScreenState : ScreenState<PackOpeningScreenView>
{
	public static void TransitionToWithUnit(UnitDO unit, Hashtable transitionInfo = null)
	{
		if (unit != null)
		{
			TransitionToWithUnits(new List<UnitDO>
			{
				unit
			}, transitionInfo);
		}
	}

	public static void TransitionToWithUnits(List<UnitDO> units, Hashtable transitionInfo = null)
	{
		// A null or empty list does nothing, leaving the domain untouched.
		if (units != null && units.Count != 0)
		{
			Domain domain = Injector.Instance.Get<Domain>(null);
			// The staged contents hold only these units, with no runes and no repurchase.
			// Transition info from any earlier opening is cleared before the caller's entries are
			// added.
			domain.PackContents.CanPurchaseAgain = false;
			domain.PackContents.Runes = new List<RuneDO>();
			domain.PackContents.Units = units;
			domain.PackOpenTransitionInfo.Clear();
			domain.PackOpenTransitionInfo.AddRange(transitionInfo);
			StateController.Instance.EnterState<PackOpeningScreenState>(null, BusyOverlay.BusyOverlayMode.disabled, 0f, "CLICKCATCHER_WAIT");
		}
	}
}
