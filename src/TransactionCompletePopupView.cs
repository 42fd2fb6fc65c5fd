/*
 * Shows queued delayed-purchase messages one at a time and claims each one through a service call.
 * InitPopup stores the list, places an enumerator on the first message, and fills the controls
 * from the store item whose Id matches the message key with the completion key removed. The claim
 * button sends the current message's Id. On success the message is removed from the domain, and
 * the popup either hands off to pack opening or moves to the next message; on failure it moves on
 * as well. When the enumerator runs out, the popup destroys itself.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TransactionCompletePopupView : PopupView
{
  private List<InterstitialMessageDO> _messageList;
  /// <summary>
  /// List enumerator kept in a field so each MoveNext advances the stored position; Current is the
  /// message being shown and claimed.
  /// </summary>
  private List<InterstitialMessageDO>.Enumerator _messageListEnumerator;
  private const string ASYNC_PAYMENT_COMPLETE_KEY = "COMPLETED_FACEBOOK_PAYMENT_PURCHASE_MESSAGE_KEY";
  private string _currentItemId;
  private string ASYNC_GEM_PURCHASE_FAILED_ID = "ASYNC_GEM_PURCHASE_FAILED";
  private string CONNECTION_ERROR_OK_ID = "CONNECTION_ERROR_OK";
  private string ALLY_CODE_INCENTIVE_CLAIM_BUTTON_ID = "ALLY_CODE_INCENTIVE_CLAIM_BUTTON";
  private string ASYNC_PACK_PURCHASE_COMPLETE_ID = "ASYNC_PACK_PURCHASE_COMPLETE";
  private string ADD_ALLY_INCENTIVE_CONGRATS_ID = "ADD_ALLY_INCENTIVE_CONGRATS";
  /// <summary>
  /// Sentinel quantity meaning no store item matched the message.
  /// </summary>
  private int QUANTITY_IS_ABSENT = -1;

  private TransactionCompletePopupElements Elements
  {
    get
    {
      return (TransactionCompletePopupElements)this._elements;
    }
  }

  public void InitPopup(List<InterstitialMessageDO> messageList)
  {
    LogExtensions.Log(this, "TransactionCompletePopupView.InitPopup called", null);
    this._messageList = messageList;
    this._messageListEnumerator = this._messageList.GetEnumerator();
    // Positions the enumerator on the first message. The result is not checked, so the list must
    // be non-empty.
    this._messageListEnumerator.MoveNext();
    this.InitCurrentPurchaseInfo();
  }

  /// <summary>
  /// Resets the outputs to absent and 0 and clears _currentItemId, then scans the store items for
  /// the first one whose Id equals the stripped key. A match fills quantity, type and
  /// _currentItemId. No match leaves quantity at -1, which InitControls shows as a failure and
  /// OnClaimRpcCallFailed reads through the empty _currentItemId.
  /// </summary>
  private void GetItemQuantityAndTypeFromMessage(InterstitialMessageDO msg, out int quantity, out int type)
  {
    quantity = QUANTITY_IS_ABSENT;
    type = 0;
    this._currentItemId = string.Empty;
    // Replace removes every occurrence of the key. For example, the key followed by "gems_100"
    // yields "gems_100".
    string itemId = msg.MessageKey.Replace(ASYNC_PAYMENT_COMPLETE_KEY, string.Empty);
    using (Dictionary<string, StoreItemDO>.Enumerator enumerator = this._domain.Store.StoreItems.GetEnumerator())
    {
      while (enumerator.MoveNext())
      {
        KeyValuePair<string, StoreItemDO> current = enumerator.Current;
        if (current.Value.Id == itemId)
        {
          quantity = current.Value.Quantity;
          type = current.Value.ItemType;
          this._currentItemId = current.Value.Id;
          break;
        }
      }
    }
  }

  private void InitCurrentPurchaseInfo()
  {
    int quantity;
    int itemType;
    this.GetItemQuantityAndTypeFromMessage(this._messageListEnumerator.Current, out quantity, out itemType);
    this.InitControls(itemType, quantity);
  }

  /// <summary>
  /// A quantity of -1 shows the failure text with an OK button. Item types 1 and 4 show the
  /// currency icon and amount, and CurrencyPack shows the pack container. Any other type leaves
  /// both containers as they were.
  /// </summary>
  private void InitControls(int itemType, int quantity = 0)
  {
    if (quantity == QUANTITY_IS_ABSENT)
    {
      this.Elements.CurrencyContainer.enabled = false;
      this.Elements.PackContainer.enabled = false;
      this.Elements.TitleLabel.enabled = false;
      this.Elements.MessageLabel.label.text = this._localizationManager.Localize(this.ASYNC_GEM_PURCHASE_FAILED_ID);
      this.Elements.ClaimButton.label.text = this._localizationManager.Localize(this.CONNECTION_ERROR_OK_ID);
    }
    else
    {
      this.Elements.TitleLabel.enabled = true;
      this.Elements.ClaimButton.label.text = this._localizationManager.Localize(this.ALLY_CODE_INCENTIVE_CLAIM_BUTTON_ID);
      // Types 1 and 4 are cast to CurrencyEnum to choose the icon; a quantity of 500 is displayed
      // as "+500".
      if (itemType == 1 || itemType == 4)
      {
        this.Elements.CurrencyContainer.enabled = true;
        this.Elements.PackContainer.enabled = false;
        // The icon loads asynchronously. If loading fails, the error is logged and the game
        // returns to MainScreenState.
        this._resourceCache.GetResource(CurrencyEnumHelper.GetIconFromEnum((CurrencyEnum) itemType), (handle, extraPayload) => this.Elements.CurrencyIconImage.image = (Texture2D) handle.Get(), null, (error, extraPayload) =>
        {
          LogExtensions.LogError(this, "Couldn't get transaction complete reward texture " + error, null);
          this._stateController.EnterState<MainScreenState>(null, BusyOverlay.BusyOverlayMode.darkenedScreen, 0.0f, "CLICKCATCHER_WAIT");
        }, null, true);
        this.Elements.CurrencyLabel.label.text = string.Format("+{0}", quantity);
        this.Elements.MessageLabel.label.text = this._localizationManager.Localize(this.ASYNC_PACK_PURCHASE_COMPLETE_ID);
      }
      else if (itemType == (int)StoreItemType.CurrencyPack)
      {
        this.Elements.CurrencyContainer.enabled = false;
        this.Elements.PackContainer.enabled = true;
        this.Elements.MessageLabel.label.text = this._localizationManager.Localize(this.ASYNC_PACK_PURCHASE_COMPLETE_ID);
      }
      this.Elements.TitleLabel.enabled = true;
    }
    // Reached in both branches, so the message and button appear once a message has been applied.
    this.Elements.MessageLabel.enabled = true;
    this.Elements.ClaimButton.enabled = true;
  }

  public override bool UIC_Initialize(UIC_Callback callback = null)
  {
    this.SetPrefab("TransactionCompletePopupV");
    return base.UIC_Initialize(callback);
  }

  public override void UIC_OnReadyToShow()
  {
    base.UIC_OnReadyToShow();
    this.Elements.ClaimButton.clickUpCallback = new iGUI.iGUIEventCallback(this.OnClaim);
    this.Elements.TitleLabel.label.text = this._localizationManager.Localize(this.ADD_ALLY_INCENTIVE_CONGRATS_ID);
    this.Elements.ClaimButton.label.text = this._localizationManager.Localize(this.ALLY_CODE_INCENTIVE_CLAIM_BUTTON_ID);
    this.Elements.ClaimButton.passive = false;
    this.Elements.CurrencyContainer.enabled = false;
    this.Elements.PackContainer.enabled = false;
    this.Elements.TitleLabel.enabled = false;
    this.Elements.MessageLabel.enabled = false;
    // All content stays hidden until InitControls enables what the current message needs.
    this.Elements.ClaimButton.enabled = false;
  }

  public override void UIC_OnFadeInComplete()
  {
  }

  /// <summary>
  /// Hides the popup without claiming the current message.
  /// </summary>
  public override bool OnBackPressed()
  {
    this.Hide();
    return true;
  }

  private void OnClaim(iGUI.iGUIElement element = null)
  {
    this.ClaimRewardRpcCall();
    AudioPoolSystem.Instance.PlayPopupCloseSound();
  }

  private void OnClose()
  {
    this.Destroy();
  }

  /// <summary>
  /// At the end of the list, destroys the popup and returns false. Otherwise, refreshes the
  /// controls for the next message and returns true.
  /// </summary>
  private bool MoveIteratorAndCheck()
  {
    if (!this._messageListEnumerator.MoveNext())
    {
      this.OnClose();
      return false;
    }
    this.InitCurrentPurchaseInfo();
    return true;
  }

  private void ClaimRewardRpcCall()
  {
    ServiceActions actions = new ServiceActions(null, null, null, true, true, true)
    {
      Succeeded = new Action(this.OnClaimRpcCallSucceeded),
      Failed = new Action<string>(this.OnClaimRpcCallFailed)
    };
    Services.ClaimDelayedPurchase(actions, new Protos.ClaimDelayedPurchaseRequest()
    {
      MessageId = this._messageListEnumerator.Current.Id
    });
  }

  private void OnClaimRpcCallSucceeded()
  {
    AudioPoolSystem.Instance.PlayStaminaRefreshSound();
    LogExtensions.Log(this, "TransactionCompletePopupView ClaimDelayedPurchase OnSucceeded", null);
    // The claimed message is dropped from the domain's interstitial list.
    this._domain.InterstitialMessages.InterstitialMessages.Remove(this._messageListEnumerator.Current);
    int quantity;
    int type = 0;
    // Re-reads the item type and _currentItemId for the message that was just claimed.
    this.GetItemQuantityAndTypeFromMessage(this._messageListEnumerator.Current, out quantity, out type);
    if (WebPlayerSettings.IsWebPlayerMode)
    {
      NanigansTelemetry instance = Injector.Instance.Get<NanigansTelemetry>(null, null);
      instance.PostPurchaseEvent(this._currentItemId, null);
    }
    // A pack with units opens the pack screen and destroys the popup without advancing, so later
    // messages are not shown here. The purchase count then rises by one, for example from 2 to 3,
    // or starts at 1.
    if (type == (int)StoreItemType.CurrencyPack && this._domain.PackContents.Units.Count > 0)
    {
      this._domain.PackOpenTransitionInfo.TransitionInfo.Add("PackOpeningScreenView.ReturnToMainCampScreen", true);
      this._stateController.EnterState<PackOpeningScreenState>(null, BusyOverlay.BusyOverlayMode.rotatingTips, 0.0f, "CLICKCATCHER_WAIT");
      this.OnClose();
      if (this._domain.Player.Purchases.ContainsKey(this._currentItemId))
      {
        Dictionary<string, int> purchases = this._domain.Player.Purchases;
        string key = this._currentItemId;
        int num2 = purchases[key] + 1;
        purchases[key] = num2;
      }
      else
        this._domain.Player.Purchases.Add(this._currentItemId, 1);
    }
    else if (!this.MoveIteratorAndCheck())
      this._domain.Player.ShowPendingPaymentIcon = false;
  }

  private void OnClaimRpcCallFailed(string s)
  {
    LogExtensions.Log(this, "TransactionCompletePopupView ClaimDelayedPurchase OnFailed: " + s, null);
    // Only messages with no matching store item are removed on failure. Matched ones stay in the
    // domain list, and the popup advances either way.
    if (string.IsNullOrEmpty(this._currentItemId))
      this._domain.InterstitialMessages.InterstitialMessages.Remove(this._messageListEnumerator.Current);
    this.MoveIteratorAndCheck();
  }
}
