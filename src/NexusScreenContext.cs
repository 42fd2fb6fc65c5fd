/*
 * Keeps a LocalPrefs flag saying a node progression animation is pending. The stored value is
 * loaded once, on first read, and then cached.
 */
using UnityEngine;

public class NexusScreenContext: ILoggable
{
	private const string PENDING_PROGRESS_ANIMATION_KEY = "PENDING_NEXUS_PROGRESS_ANIMATION";
	[Inject]
	private LocalPrefs _localPrefs;
	private bool? _hasPendingProgressAnimation;

	public NexusScreenContext()
	{
	}

	public bool GetHasPendingProgressAnimation()
	{
		if (!_hasPendingProgressAnimation.HasValue)
		{
			_hasPendingProgressAnimation = _localPrefs.GetBool(PENDING_PROGRESS_ANIMATION_KEY, false);
		}
		return _hasPendingProgressAnimation.Value;
	}

	public void SetHasPendingProgressAnimation(bool value)
	{
		// Compares through the getter so the cached value is loaded first, and only a real change
		// is written back.
		if (GetHasPendingProgressAnimation() != value)
		{
			_hasPendingProgressAnimation = value;
			_localPrefs.SetBool(PENDING_PROGRESS_ANIMATION_KEY, value, true);
		}
	}
}
