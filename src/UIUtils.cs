using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using iGUI;

class UIUtils
{
	private const string CLAIM_KEY = "ALLY_CODE_INCENTIVE_CLAIM_BUTTON";
	private const string FIND_KEY = "STORE_FIND_BUTTON";

    // Pattern used for swipe detection.
    private const float SWIPE_TOLERANCE = 0.05f;

	static public readonly Color StyleYellow = new Color(255f/255f,231f/255f,76f/255f);
	static public readonly Color StyleRed = new Color(232f/255f,43f/255f,43f/255f);
	static public readonly Color StyleGreen = new Color(77f/255f,136f/255f,52f/255f);
	static public readonly Color StyleBrightRed = new Color(255f/255f, 0, 0);
	static public readonly Color StyleBrightGreen = new Color(34f/255f, 204f/255f, 43f/255f);

	//Rainbow colors
	static public Color[] LeaderboardBracketColors = new Color[]{
		new Color(0.35294f, 1f, 0f),		//3rd 5th 7th
		new Color(1f, 0.282353f, 0f),		//4th 6th 8th
		new Color(1f, 0.77647f, 0f),		//2nd 9th 10th
		new Color(1f, 1f, 1f),		//Unbracketed (1st)
		new Color(1f, 0.5647f, 0f)		//Unbracketed (11th)
	};
	static private readonly Color _rankColorNoBracket = new Color(1f, 0f, 0.45884f);

	private const float DEFAULT_TEXT_ANIMATION_DURATION = 2f;
	public delegate int TextEasingDelegate(float count);
	private static TextEasingDelegate _Formula;

    public static void PulseElement(iGUIElement element, float fromOpacity, float toOpacity, float time)
    {
        GameObject obj = element.gameObject;

        Hashtable config = new Hashtable();
        config.Add("time", time);
        config.Add ("ignoretimescale", true);
        config.Add ("from", fromOpacity);
        config.Add ("to", toOpacity);
        config.Add ("onUpdate", "setOpacity");
        config.Add ("looptype", iTweeniGUI.LoopType.pingPong);
        iTweeniGUI.ValueTo(obj, config);
    }

    public static void RotateElement(iGUIElement element, float time)
    {
        GameObject obj = element.gameObject;

        Hashtable config = new Hashtable();
        config.Add("time", time);
        config.Add("ignoretimescale", true);
        config.Add("from", 0.0f);
        config.Add("to", 360.0f);
        config.Add("onUpdate", "setRotation");
        config.Add("looptype", iTweeniGUI.LoopType.loop);
        iTweeniGUI.ValueTo(obj, config);
    }

    public static Vector2 GetInputCoordinates()
    {
        if (Application.isEditor)
        {
            return new Vector2(Input.mousePosition.x, Input.mousePosition.y);
        }
        else if (Input.touchCount > 0)
        {
            return Input.GetTouch(0).position;
        }
        else
        {
            return Vector2.zero;
        }
    }
	
	/// <summary>
	/// Check swipe within a small distance.
	/// </summary>
    public static bool IsWithinSwipeTolerance(Vector2 downPosition, float tolerance = SWIPE_TOLERANCE)
    {
        // Checks for hold action
        Vector2 inputPosition = UIUtils.GetInputCoordinates();
        Vector2 diff = inputPosition - downPosition;
        float distance = diff.magnitude;

        // The tolerance is a fraction of screen height: with the default 0.05 on a 1080 px screen,
        // anything under 54 px counts as staying in place.
        return distance < Screen.height * tolerance;
    }

	public static bool IsOnSameSide(Vector3 p1, Vector3 p2, Vector3 a, Vector3 b)
	{
		Vector3 cp1 = Vector3.Cross(b-a, p1-a);
		Vector3 cp2 = Vector3.Cross(b-a, p2-a);
		
		// The two cross products point the same way when p1 and p2 lie on the same side of line
		// ab; a point on the line counts as the same side.
		return Vector3.Dot(cp1, cp2) >= 0;	
	}
	
	/// <summary>
	/// Checks the drag performed on the virtual deck.
	/// </summary>
	public static bool IsDragInAcceptableArea(Rect container, Vector3 lastPosition, Vector3 currentPosition) {
		// Any point to the right of the container accepts the drag at once.
		if (container.xMax < lastPosition.x || container.xMax < currentPosition.x) {
			return true;
		}
			
		Vector3 p2 = new Vector3(container.xMax, container.yMin);
		Vector3 p3 = new Vector3(container.xMax, container.yMax);
		
		// Accepts when the current position lies inside the triangle formed by the last position
		// and the container's right edge, or on its border.
		return IsOnSameSide(currentPosition, lastPosition, p2, p3) 
			&& IsOnSameSide(currentPosition, p2, lastPosition, p3)
			&& IsOnSameSide(currentPosition, p3, p2, lastPosition);
	}
	
	public static void ChangePanel(iGUISlidePanel slidePanel) {
		
		int activePanel = slidePanel.activePanel;
		
		if (GestureManager.gestureId == GestureManager.SwipeLeft) {
			activePanel --;
		} else {
			activePanel ++;
	 		
			// Moving forward wraps from the last panel to the first. Moving back does not wrap;
			// the clamp keeps it at 0.
			if (activePanel >= slidePanel.itemCount){
	 			activePanel = 0;}
		}
	 	
		activePanel = Mathf.Clamp(activePanel, 0, slidePanel.itemCount - 1);
		
		slidePanel.setActivePanel(activePanel);
	}

	
	public static bool BracketIndexHasRewardColor(int bracket){
		// Bracket indices from 0 up to the color table length minus one, currently 0 to 4, have a
		// color; any other index uses the fallback color.
		return ((bracket >= 0) && (bracket < LeaderboardBracketColors.Length));
	}

	public static Color FindRewardBracketColor(int bracket)
	{
		return FindRewardBracketColor(bracket, _rankColorNoBracket);
	}

	public static Color FindRewardBracketColor(int bracket, Color defaultUnbracketedColor)
	{
		if(BracketIndexHasRewardColor(bracket))
		{
			return LeaderboardBracketColors[bracket];
		}
		else
		{
			return defaultUnbracketedColor;
		}
	}


	// START ANIMATED TEXT //

	public static IEnumerator AnimateText(iGUILabel guiLabel, int startValue, int endValue, int maxValue = -1, float textAnimationDuration = DEFAULT_TEXT_ANIMATION_DURATION, TextEasingDelegate formula = null, Color? transitionColor = null)
	{
		float startTime = Time.time;
		guiLabel.label.text = startValue.ToString();
		if(formula == null)
		{
			// default to what we used previously (when the function was inlined)
			formula = Mathf.FloorToInt;
		}
		// start one frame later so that the text matches the state of the progress
		yield return(null);
		Color originalLabelColor = guiLabel.labelColor;

		if(transitionColor.HasValue)
		{
			guiLabel.labelColor = transitionColor.Value;
		}

		while (Time.time - startTime < textAnimationDuration)
		{
			// The value is interpolated linearly over time: with 0 to 100 over 2 s, at 0.5 s it
			// reads 25 with the default floor.
			int value = formula(startValue + ((Time.time - startTime) / textAnimationDuration) * (endValue - startValue));
			// A maxValue of -1 means plain text; any other value shows it as "value / max".
			if(maxValue == -1)
			{
				guiLabel.label.text = value.ToString();
			}
			else
			{
				guiLabel.label.text = string.Format("{0} / {1}", value.ToString(), maxValue.ToString());
			}
			yield return(null);
		}
		// The exact end value is written after the loop, because the last frame inside the loop
		// can stop short of it.
		if(maxValue == -1)
		{
			guiLabel.label.text = endValue.ToString();
		}
		else
		{
			guiLabel.label.text = string.Format("{0} / {1}", endValue.ToString(), maxValue.ToString());
		}
		// The original color is read after the first skipped frame and restored only when the
		// coroutine finishes; stopping it early leaves the transition color on the label.
		guiLabel.labelColor = originalLabelColor;
	}
	
	// END ANIMATED TEXT //

	/// <summary>
	/// Create Unity GUI Label for ScrollArea
	/// </summary>
	/// <param name="data"></param> The text that should go in the Scroll Area
	/// <param name="parentContainer"></param> The Scroll Area container object the text will be put inside of
	/// <param name="fontSize">Font size of the Label</param>
	/// <param name="labelPrefixName"></param>Controls how the label gets named
	/// <param name="posY"></param>Y position of the label the resulting label will be place
	/// <returns></returns>the resulting float spacing height between elements in the Scroll Area from the Label bundle
	///
	//Function to call for the new UI design
	public static float  CreateScrollAreaLabel(string data, iGUIContainer parentContainer, int fontSize, bool allowDynamicFontSize, string labelPrefixName = "",  bool addLine = false, float? width = null, Vector2? position = null, bool centered = false)
	{
		Vector2 localPosition = new Vector2(0f, 0f);
		if (position.HasValue)
		{
			localPosition = position.Value;
		}

		GameObject text = new GameObject();

		// If labelPrefixName is passed in we name it that way, else we count the children in 
		// parrent container for the name
		if (!string.IsNullOrEmpty(labelPrefixName) )
		{
			text.name = labelPrefixName + " - Label";
		}
		else
		{
			// Without a prefix, the name is the child count plus one, taken before this label is
			// added; labels made after reparenting elsewhere can get the same name.
			text.name = (parentContainer.gameObject.transform.childCount + 1).ToString() + " - Label";
		}
		
		iGUILabel iguiText = text.AddComponent<iGUILabel>();
		
		// Create the 2 stype styles
		iguiText.style = CreateTextGUIStyle (centered);
		iguiText.hoverStyle = CreateTextGUIStyle (false);
		GUIContent gc = new GUIContent(data);
		iguiText.label = gc;		

		//Figure out the bounds of the element. If we are inside of a scroll area pass the
		//rect size in, else use the width and height passed in.
		float rectWidth = parentContainer.rect.width;
		if (width != null)
		{
			// An explicit width takes precedence over the parent container's width.
			rectWidth = (float)width;
		}

		//Resize the iGUI text element to the size of the parent container then
		//measure the text and increase the height of the Element to fit the full text
		float labelHeight = iguiText.ConfigureNonRelativeLabelHeight(rectWidth, fontSize, allowDynamicFontSize, addLine);

		// Sets the reparented element to the parent container and it's position
		iguiText.forceReparentToContainer (parentContainer, false);
		iguiText.setPosition(localPosition);        
		
		return labelHeight;
		
	}

	public static float CreateScrollAreaLabel_Old(string data, iGUIContainer parentContainer, float relativeFontCharacterDensityFactor, string labelPrefixName = "",  bool addLine = false, float? width = null, Vector2? position = null)
	{
		Vector2 localPosition = new Vector2(0f, 0f);
		if (position != null)
		{
			localPosition = (Vector2)position;
		}

		GameObject text = new GameObject();
		
		// If labelPrefixName is passed in we name it that way, else we count the children in 
		// parrent container for the name
		if (!string.IsNullOrEmpty(labelPrefixName) )
		{
			text.name = labelPrefixName + " - Label";
		}
		else
		{
			text.name = (parentContainer.gameObject.transform.childCount + 1).ToString() + " - Label";
		}
		
		iGUILabel iguiText = text.AddComponent<iGUILabel>();
		
		// Create the 2 stype styles
		iguiText.style = CreateTextGUIStyle (false);
		iguiText.hoverStyle = CreateTextGUIStyle (false);
		GUIContent gc = new GUIContent(data);
		iguiText.label = gc;		
		
		float rectWidth = parentContainer.rect.width;
		if (width != null)
		{
			rectWidth = (float)width;
		}

		// Determine font size given the character density factor
		int fontSize = Mathf.FloorToInt(rectWidth / relativeFontCharacterDensityFactor);
		
		//Resize the iGUI text element to the size of the parent container then
		//measure the text and increase the height of the Element to fit the full text
		float labelHeight = iguiText.ConfigureNonRelativeLabelHeight(rectWidth, fontSize, true, addLine);

		// Sets the reparented element to the parent container and it's position
		iguiText.forceReparentToContainer (parentContainer, false);
		iguiText.setPosition(localPosition);        
		
		return labelHeight;
		
	}


	private static GUIStyle CreateTextGUIStyle(bool centered)
	{
		GUIStyle style = new GUIStyle();
		
		if (centered)
		{
			style.alignment = TextAnchor.UpperCenter;
		}
		else
		{
			style.alignment = TextAnchor.UpperLeft;
		}
		Color tempColor = Color.white;
		style.active.textColor = tempColor;
		tempColor = Color.white;
		style.normal.textColor = tempColor;
		tempColor = Color.white;
		style.hover.textColor = tempColor;
		tempColor = Color.white;
		style.focused.textColor = tempColor;
		style.wordWrap = true;
		style.richText = true;
        style.font = LocalizationManager.LoadAlternativeFontToInquisition();
		
		return style;		
	}	
	/// <summary>
	/// Counts how many vouchers the player has in her possession. Also checks each voucher that the ally has not
	/// bought a pack with it already.
	/// </summary>
	/// <returns>The number of usable vouchers.</returns>
	public static int GetNumberOfUsableVouchers() {
		Domain domain = Injector.Instance.Get<Domain> ();

		List<int> voucherTypesInWallet = domain.Player.GetAllVoucherTypesInWallet();

		// Counts store items whose price currency is a voucher type held in the wallet; the list
		// only shows which types are held, so each matching item is counted once.
		return  domain.Store.StoreItems.Where(item => voucherTypesInWallet.Contains(item.Value.Offer.CurrencyType)).Count<KeyValuePair<string, StoreItemDO>>();
	}

	public delegate void ScreenCapturedCallback(byte[] bytes);
	
	public static IEnumerator CaptureScreen(Rect area, UIUtils.ScreenCapturedCallback callback) {
		// We must wait until the end of the frame because we will take a screenshot of the GPU's current state
		// and we must make sure that the GPU will finish rendering the UI before that.
		yield return new WaitForEndOfFrame();
		
		// The area is truncated to whole pixels and read from the screen's current frame buffer.
		Texture2D screenChunk = new Texture2D((int)area.width, (int)area.height, TextureFormat.RGB24, false);
		screenChunk.ReadPixels(area, 0, 0, false);
		screenChunk.Apply();
		byte[] bytes = screenChunk.EncodeToPNG();
		// The texture is destroyed once encoded, so repeated captures do not pile up textures.
		GameObject.Destroy(screenChunk);
		
		callback(bytes);
	}

	///Create and Setup iGuiObject for Store Button
	public static void SetupStoreButton(iGUILabel priceLabel, iGUILabel fullLabel, iGUIImage currencyIcon, StoreItemDO storeItem, out string currencyIconName)
	{
		string localCurrencyIconName = string.Empty;
				
		// The voucher check comes first, so a voucher item shows Claim or Find even if it is free
		// or priced in merit.
		if (Injector.Instance.Get<Domain>().PackVoucherDefinitions.GetVoucherDefinition( storeItem.Offer.CurrencyType) != null)
		{
			priceLabel.setEnabled(false);
			currencyIcon.setEnabled(false);
			fullLabel.setEnabled(true);
			fullLabel.label.text = Injector.Instance.Get<Domain>().Player.CurrencyOnHand(storeItem.Offer.CurrencyType) > 0 ? 
				LocalizationManager.Instance.Localize(CLAIM_KEY) : LocalizationManager.Instance.Localize(FIND_KEY);
		}
		else if ( storeItem.Offer.Price == 0 )
		{
			priceLabel.setEnabled(false);
			currencyIcon.setEnabled(false);
			fullLabel.setEnabled(true);
			fullLabel.label.text = LocalizationManager.Instance.Localize("STORE_PACK_FREE");
		}
		else if ( storeItem.Offer.CurrencyType == (int)InventoryType.GuildMerit )
		{
			priceLabel.setEnabled(false);
			currencyIcon.setEnabled(false);
			fullLabel.enabled = true;
			// Without a cost key, the key is built from the item id with dashes turned into
			// underscores plus "_cost".
			fullLabel.label.text = LocalizationManager.Instance.Localize(storeItem.Offer.CostKey == null ? storeItem.Id.Replace("-", "_") + "_cost" : storeItem.Offer.CostKey);
		}
		else
		{
			fullLabel.setEnabled(false);
			priceLabel.setEnabled(true);
			priceLabel.label.text = storeItem.Offer.Price.ToString();
			currencyIcon.setEnabled(true);
			localCurrencyIconName = CurrencyEnumHelper.GetIconFromInventoryId(storeItem.Offer.CurrencyType, true);
		}
		
		// The icon name stays empty unless a numeric price is shown.
		currencyIconName = localCurrencyIconName;
	}
	
	public static string BuildBadgeDisplayString(int numberOfItems)
	{
		// Counts above 3 show "3+", and zero or negative counts show no badge.
		if (numberOfItems > 3)
		{
			return "3+";
			
		}
		else if (numberOfItems <= 0)
		{
			return string.Empty;
		}
		else
		{
			return numberOfItems.ToString();
		}
	}
}
