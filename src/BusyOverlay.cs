using UnityEngine;

/// <summary>
/// One busy request; Show and Hide pair per instance, and the shared Manager counts active
/// requests.
/// </summary>
public class BusyOverlay
{
	public enum BusyOverlayMode
	{
		disabled,
		existing,
		rotatingTips,
		darkenedScreen
	};

	public const string DEFAULT_TIP_MESSAGE_KEY = "CLICKCATCHER_WAIT";
	public const float DEFAULT_AUTOMATIC_OVERLAY_DELAY = 0;

	[Inject]
	private CoroutineCreator _coroutineCreator;

	private bool _active;
	private bool _counted;
	private int _showGeneration;

	private static Manager busyOverlayManager => Injector.Instance.Get<Manager>();

	public static IInitializable Initializer { get { return busyOverlayManager; } }

	public void Show(BusyOverlayMode mode = BusyOverlayMode.darkenedScreen, float automaticDelay = DEFAULT_AUTOMATIC_OVERLAY_DELAY, string tipsMessageKey = DEFAULT_TIP_MESSAGE_KEY, UIC_Callback onShownCallback = null)
	{
		// A second Show on an active instance adds nothing to the count but still calls back.
		if (_active)
		{
			onShownCallback?.Invoke(null, true);
			return;
		}
		_active = true;
		int generation = ++_showGeneration;
		if (automaticDelay <= 0)
		{
			_counted = true;
			busyOverlayManager.ShowWaitMessage(mode, tipsMessageKey, onShownOrReadyToShowCallback: onShownCallback);
		}
		else
		{
			_coroutineCreator.DelayAction(() =>
			{
				// Hide during the delay drops the message; the callback still fires so callers are
				// not left waiting.
				if (_active && generation == _showGeneration)
				{
					_counted = true;
					busyOverlayManager.ShowWaitMessage(mode, tipsMessageKey, onShownOrReadyToShowCallback: onShownCallback);
				}
				else
				{
					onShownCallback?.Invoke(null, true);
				}
			}, automaticDelay);
		}
	}

	public void Hide()
	{
		// Hide without Show is ignored, so it never drops the count for another request.
		if (!_active)
			return;

		if (_counted)
			busyOverlayManager.ClearWaitMessage();
		_counted = false;
		_active = false;
	}

	public bool IsShowing()
	{
		return _active;
	}

	public static bool IsAnyWaitMessageShowing()
	{
		return busyOverlayManager.IsWaitMessageShowing();
	}

	public static bool IsAnyShowing()
	{
		return busyOverlayManager.IsAnyShowing();
	}

	public class Manager : IInitializable, ILifecycleAware, ILoggable
	{
		/// <summary>
		/// Number of outstanding wait messages; the overlay clears only when it reaches zero.
		/// </summary>
		private int _count;
		private BusyOverlayView _overlayView;

		public void Reset()
		{
			_count = 0;
			ClearWaitMessage();
			if(_overlayView != null)
			{
				_overlayView.Destroy();
				_overlayView = null;
			}
		}

		public void Initialize(System.Action initializedCallback = null)
		{
			initializedCallback?.Invoke();
		}

		public bool IsAnyShowing()
		{
			return _count != 0;
		}

		public bool IsWaitMessageShowing()
		{
			return _overlayView != null && _overlayView.Visible &&
					(_overlayView.currentMode == BusyOverlayMode.rotatingTips || _overlayView.currentMode == BusyOverlayMode.darkenedScreen);
		}

		public void ShowWaitMessage(BusyOverlayMode mode, string tipsMessageKey, bool showWhenReady = true, UIC_Callback onShownOrReadyToShowCallback = null)
		{
			// Counted at once, so a Clear before the view loads is matched.
			++_count;

			if (_overlayView == null)
			{
				_overlayView = UIC.ShowView<BusyOverlayView>(showWhenReady: false, onReadyToShowCallback: (view, result) =>
				{
					// This check is to prevent an exception caused by trying to add an overlay called before the overlayView was fully loaded.
					// Eventually we will hopfully have the overlay showing before any other ui is called and this will not be an issue.
					// However, we can't have an exception here that stop us from proceeding, so we check if we can still add new wait messages.
					// If we can't, we remove the call from the counter.
					if (_count > 0)
					{
						// The decrement undoes this call's first increment before the call repeats
						// with the view loaded.
						--_count;
						ShowWaitMessage(mode, tipsMessageKey, showWhenReady, onShownOrReadyToShowCallback);
					}
				});
			}
			else
			{
				_overlayView.ShowWaitMessage(mode, tipsMessageKey, onShownOrReadyToShowCallback);
			}
		}

		public void ClearWaitMessage()
		{
			--_count;
			// Clamped at zero so surplus clears cannot make later shows vanish early.
			if (_count < 0)
				_count = 0;

			if (_count > 0)
				return;

			if (_overlayView != null)
			{
				_overlayView.ClearWaitMessage();
			}
		}
	}
}
