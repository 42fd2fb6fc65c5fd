/*
 * Holds two flags, one for a pending progress animation and one for a pending guide dialog, each
 * read from LocalPrefs on first use and cached in a nullable field; the setters update the cache
 * and write to LocalPrefs only when the value changes.
 */
using UnityEngine;

/// <summary>
/// コンテキストです。
/// </summary>
public class BattleMapScreenContext : ILoggable
{
	#region 《 定数 》
	/// <summary>
	/// 進捗アニメーション表示保留中キー
	/// </summary>
	private const string PENDING_PROGRESS_ANIMATION_KEY = "PENDING_PVE_PROGRESS_ANIMATION";

	/// <summary>
	/// ガイドダイアログ表示保留中キー
	/// </summary>
	private const string PENDING_GUIDE_DIALOG_KEY = "PENDING_PVE_GUIDE_DIALOG";
	#endregion

	#region 《 フィールド 》
	/// <summary>
	/// Must be injected before any Get or Set call, since each one reads it.
	/// </summary>
	[Inject]
	private LocalPrefs _localPrefs;

	/// <summary>
	/// 進捗アニメーション表示保留中
	/// </summary>
	private bool? _hasPendingProgressAnimation;

	/// <summary>
	/// ガイドダイアログ表示保留中
	/// </summary>
	private bool? _hasPendingGuideDialog;
	#endregion

	#region 《 メソッド 》
	/// <summary>
	/// 進捗アニメーション表示保留中を返します。
	/// </summary>
	public bool GetHasPendingProgressAnimation()
	{
		// Null means not loaded yet, so LocalPrefs is read only once.
		if( _hasPendingProgressAnimation == null )
		{
			_hasPendingProgressAnimation = _localPrefs.GetBool( PENDING_PROGRESS_ANIMATION_KEY, false );
		}
		return _hasPendingProgressAnimation.Value;
	}

	/// <summary>
	/// 進捗アニメーション表示保留中を設定します。
	/// </summary>
	public void SetHasPendingProgressAnimation( bool value )
	{
		// Calling the getter loads the cache first, so setting true while true is stored writes
		// nothing.
		if( GetHasPendingProgressAnimation() != value )
		{
			_hasPendingProgressAnimation = value;
			_localPrefs.SetBool( PENDING_PROGRESS_ANIMATION_KEY, value, true );
		}
	}

	/// <summary>
	/// ガイドダイアログ表示保留中を返します。
	/// </summary>
	public bool GetHasPendingGuideDialog()
	{
		if( _hasPendingGuideDialog == null )
		{
			// Defaults to true, so the dialog counts as pending until false is stored.
			_hasPendingGuideDialog = _localPrefs.GetBool( PENDING_GUIDE_DIALOG_KEY, true );
		}
		return _hasPendingGuideDialog.Value;
	}

	/// <summary>
	/// ガイドダイアログ表示保留中を設定します。
	/// </summary>
	public void SetHasPendingGuideDialog( bool value )
	{
		if( GetHasPendingGuideDialog() != value )
		{
			_hasPendingGuideDialog = value;
			// Cache and stored value are updated together so they stay equal.
			_localPrefs.SetBool( PENDING_GUIDE_DIALOG_KEY, value, true );
		}
	}
	#endregion
}

/// <summary>
/// クエストマップ画面の状態です。
/// </summary>
public class BattleMapScreenState : ScreenState< BattleMapScreenView >
{	
}
