/*
 * Builds the scrolling body of an announcement interstitial from a list of typed elements. SetData
 * chooses the old or new layout from the interstitial type, fills in the title, subtitle and
 * footer, and clears the previous items. It then gathers every image and card prefab the elements
 * need into one ResourceCache request. When that request finishes, whether it succeeds or fails,
 * CreateContent hands off to the new-style builder, which turns TEXT, IMAGE, GEAR, UNIT and
 * TWO_COLUMN elements into items, or to the old-style builder, which handles only TEXT and IMAGE.
 * Both builders end by sizing the scroll area from the created items, and the loaded resources
 * stay in _imageObjects until Shutdown releases them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using iGUI;
using UnityEngine;

public class AnnouncementSmartElements : Elements, ILoggable
{
    /// <summary>
    /// Filled by Injector in Initialize; Initialize falls back to Injector.Get when field injection
    /// leaves it null.
    /// </summary>
    [Inject]
    private IPlatformSupportPlugin _platformSupportPlugin;

    public const string ANNOUNCEMENT_SMART_PREFAB                = "ui.AnnouncementSmart";
    /// <summary>
    /// Card prefab keys that SetData requests once per element and that the card builders read back
    /// from _imageObjects.
    /// </summary>
    public const string ANNOUNCEMENT_GEAR_CARD_SMART_PREFAB      = "ui.AnnouncementGearCardSmart";
    public const string ANNOUNCEMENT_UNIT_CARD_SMART_PREFAB      = "ui.AnnouncementUnitCardSmart";
    public const string ANNOUNCEMENT_TWO_COLUMN_SMART_PREFAB     = "ui.AnnouncementTwoColumnSmart";

    /// <summary>
    /// Element type names, matched case-insensitively against element.type.
    /// </summary>
    public const string TEXT_STRING         = "TEXT";
    public const string IMAGE_STRING        = "IMAGE";
    public const string GEAR_STRING         = "GEAR";
    public const string UNIT_STRING         = "UNIT";
    public const string TWO_COLUMN_STRING   = "TWO_COLUMN";

    /// <summary>
    /// Modifier values, compared with == so they match case-sensitively, unlike the type names.
    /// </summary>
    public const string CENTERED_MODIFIER           = "CENTERED";
    public const string HORIZONTAL_STRETCH          = "HORIZONTAL_STRETCH";
    public const string PIXEL_PERFECT               = "PIXEL_PERFECT";

    [HideInInspector] public iGUIContainer  AnnouncementContainer;
    [HideInInspector] public iGUIContainer  FooterBarContainer;
    [HideInInspector] public iGUIContainer  AnnouncementHeaderBar;
    [HideInInspector] public iGUILabel      AnnouncementTitleLabel;
    [HideInInspector] public iGUILabel      AnnouncementNewsLabel;
    [HideInInspector] public iGUILabel      AnnouncementSubtitleLabel;
    [HideInInspector] public iGUIScrollView AnnouncementScrollView;
    [HideInInspector] public iGUIContainer  AnnouncementNewsContainer;
    [HideInInspector] public iGUIButton     FooterButton;
    [HideInInspector] public iGUILabel      FooterLabel;
    [HideInInspector] public iGUIAction     FooterButtonAction;

    /// <summary>
    /// Density value passed to the old-style label helper.
    /// </summary>
    readonly float  RELATIVE_FONT_CHARACTER_DENSITY_VALUE   = 35.0f;
    readonly int    LABEL_FONT_SIZE                         = 16;
    /// <summary>
    /// URL from the last SetData; it decides whether the footer bar shows and is what the footer
    /// button opens.
    /// </summary>
    string          _footerURL;

    /// <summary>
    /// Set by each SetData call from the interstitial type; it keeps its previous value when the
    /// type is invalid.
    /// </summary>
    private bool                _useNewStyleAnnouncement    = false;
    /// <summary>
    /// Read positions into _imageObjects, one per key. SetData resets them to zero before each
    /// build, and each card builder advances its counters once per card, so successive cards of the
    /// same type take successive handles under the same key.
    /// </summary>
    private int                 _gearDetailsPrefabIndex     = 0;
    private int                 _unitDetailsPrefabIndex     = 0;
    private int                 _announcementGearCardPrefabIndex = 0;
    private int                 _announcementUnitCardPrefabIndex = 0;
    private int                 _announcementTwoColumnPrefabIndex = 0;
    private LocalizationManager _localizationManager;
    /// <summary>
    /// Resources from the last successful request in SetData; null before that and after Shutdown.
    /// The image and card builders skip their item when it is null.
    /// </summary>
    private ResourceCollection  _imageObjects;

    /// <summary>
    /// Injects dependencies, wires the footer button, and calls initializedCallback synchronously
    /// before returning.
    /// </summary>
    public override void Initialize(Action initializedCallback)
    {
        Injector.Instance.Inject(this);

        _localizationManager            = LocalizationManager.Instance;
        FooterButton.clickUpCallback    = OnFooterButtonPress;

        // Fallback for when field injection did not set the plugin.
        if (_platformSupportPlugin == null)
        {
            _platformSupportPlugin = Injector.Instance.Get<IPlatformSupportPlugin>();
        }

        initializedCallback();
    }

    /// <summary>
    /// Rebuilds the whole announcement view. When resources are needed, content is built inside the
    /// request's callback, so the items may not exist yet when this method returns.
    /// </summary>
    public void SetData(InterstitialMessageDO interstitial, Hashtable transitionInfo)
    {
        if (interstitial.GetInterstitialType() == InterstitialMessageDO.InterstitialTypesEnum.ANNOUNCEMENT)
        {
            _useNewStyleAnnouncement = false;
            // The new layout adds a bottom margin of 10 to each item, and
            // SetAnnouncementScrollHeight counts this margin once per item.
            AnnouncementNewsContainer.itemsMargin.bottom = 0;
        }
        else if (interstitial.GetInterstitialType() == InterstitialMessageDO.InterstitialTypesEnum.ANNOUNCEMENT_V2)
        {
            _useNewStyleAnnouncement = true;
            AnnouncementNewsContainer.itemsMargin.bottom = 10;
        }
        else
        {
            // Only logs; the method goes on with whichever layout flag the previous call left.
            LogExtensions.LogError(this, "Invalid interstitial type: " + interstitial.GetInterstitialType());
        }
        
        if (!string.IsNullOrEmpty(interstitial.TitleKey))
        {
            AnnouncementTitleLabel.setEnabled(true);
            AnnouncementTitleLabel.label.text   = _localizationManager.Localize(interstitial.TitleKey);
        }
        else
        {
            // A missing title is logged and its label hidden, but the rest of the view is still
            // built.
            Debug.LogError("SetData: Missing title for interstitial");
            AnnouncementTitleLabel.setEnabled(false);
        }

        if (!string.IsNullOrEmpty(interstitial.SubtitleKey))
        {
            AnnouncementSubtitleLabel.setEnabled(true);
            AnnouncementSubtitleLabel.label.text    = _localizationManager.Localize(interstitial.SubtitleKey);
        }
        else
        {
            AnnouncementSubtitleLabel.setEnabled(false);
        }

        FooterButton.label.text     = _localizationManager.Localize(interstitial.AnnouncementButtonText);
        FooterLabel.label.text      = _localizationManager.Localize(interstitial.AnnouncementFooterText);
        _footerURL                  = interstitial.URLLink;

        // The footer bar is shown only with a URL. The scroll view height is the full 1.0 without
        // a URL and 0.87 with one.
        if (string.IsNullOrEmpty(_footerURL))
        {
            AnnouncementScrollView.setHeight(1.0f);
            FooterBarContainer.setEnabled(false);
        }
        else
        {
            AnnouncementScrollView.setHeight(0.87f);
            FooterBarContainer.setEnabled(true);
        }

        // Places the item container directly below the header bar.
        AnnouncementNewsContainer.positionAndSize.y = AnnouncementHeaderBar.rect.height;
        // Old items are removed before the counters reset and new items are pushed.
        DestroyOldNewsItems();

        // Restarts the counters so this build reads from the first handle under each key.
        _gearDetailsPrefabIndex             = 0;
        _unitDetailsPrefabIndex             = 0;
        _announcementGearCardPrefabIndex    = 0;
        _announcementUnitCardPrefabIndex    = 0;
        _announcementTwoColumnPrefabIndex   = 0;

        // Collects every resource key the builders will look up later; card prefabs are added once
        // per element so each card gets its own handle.
        List<string> resources = new List<string>();
        foreach (InterstitialMessageDO.AnnouncementElement element in interstitial.AnnouncementContent)
        {
            if (element.type.Equals(IMAGE_STRING, StringComparison.OrdinalIgnoreCase))
            {
                string imageFile;
                // An image element names its file in listData[0], or in data when there is no
                // list; CreateContent_New resolves it the same way.
                if (element.listData != null && element.listData.Count > 0)
                {
                    imageFile = element.listData[0];
                }
                else
                {
                    imageFile = element.data;
                }

                resources.Add(imageFile);
            }
            else if (element.type.Equals(GEAR_STRING, StringComparison.OrdinalIgnoreCase))
            {
                resources.Add("ui.GearDetailsSmart");
                resources.Add(ANNOUNCEMENT_GEAR_CARD_SMART_PREFAB);

                // For GEAR, listData[1] is the interstitial texture; listData[0] is the gear id,
                // which is not a resource.
                if (element.listData.Count >= 2)
                {
                    resources.Add(element.listData[1]);
                }
            }
            else if(element.type.Equals(UNIT_STRING, StringComparison.OrdinalIgnoreCase))
            {
                resources.Add("ui.UnitDetailsSmart");
                resources.Add(ANNOUNCEMENT_UNIT_CARD_SMART_PREFAB);

                // For UNIT, listData[1] is the texture; listData[0] is the unit id and listData[2]
                // the flavor text key.
                if (element.listData.Count >= 2)
                {
                    resources.Add(element.listData[1]);
                }
            }
            else if (element.type.Equals(TWO_COLUMN_STRING, StringComparison.OrdinalIgnoreCase))
            {
                resources.Add(ANNOUNCEMENT_TWO_COLUMN_SMART_PREFAB);

                // For TWO_COLUMN the texture is listData[0]; the later entries are text keys.
                if (element.listData.Count >= 1)
                {
                    resources.Add(element.listData[0]);
                }
            }
        }

        // With nothing to load, content is built at once and _imageObjects keeps its previous
        // value.
        if (resources.Count > 0)
        {
            ResourceCache.Instance.GetResources(
                resources,
                (resCollection, payload) =>
                {
                    // Stored before building so the builders can look up handles.
                    _imageObjects = resCollection;
                    CreateContent(interstitial.AnnouncementContent);
                },
                null,
                (error, payload) => {
                    // On failure content is still built, so text items still appear; _imageObjects
                    // is left as it was.
                    CreateContent(interstitial.AnnouncementContent);
                },
                null,
                false,
                true);
        }
        else
        {
            CreateContent(interstitial.AnnouncementContent);
        }
    }

    /// <summary>
    /// Dispatches on the layout chosen in SetData.
    /// </summary>
    private void CreateContent(List<InterstitialMessageDO.AnnouncementElement> announcementContent)
    {
        if (_useNewStyleAnnouncement)
        {
            CreateContent_New(announcementContent);
        }
        else
        {
            CreateContent_Old(announcementContent);
        }
    }

    /// <summary>
    /// New-layout builder. childIndex counts every element, including ones that are rejected or
    /// fail, so item names reflect each element's position in the list; the scroll height is set
    /// once, after all items exist.
    /// </summary>
    private void CreateContent_New(List<InterstitialMessageDO.AnnouncementElement> announcementContent)
    {
        int childIndex = 0;
        foreach (InterstitialMessageDO.AnnouncementElement element in announcementContent)
        {
            if (element.type.Equals(TEXT_STRING, StringComparison.OrdinalIgnoreCase))
            {
                // Single-key text uses data; a list of keys is localized one by one and joined
                // with spaces, so keys A and B give "a b".
                if (element.listData == null || element.listData.Count == 0)
                {
                    CreateNewsLabel(_localizationManager.Localize(element.data), element.modifier, childIndex);
                }
                else
                {
                    string[] lines = new string[element.listData.Count];
                    for (int i = 0; i < element.listData.Count; ++i)
                    {
                        lines[i] = _localizationManager.Localize(element.listData[i]);
                    }
                    string label = String.Join(" ", lines);
                    CreateNewsLabel(label, element.modifier, childIndex);
                }
            }
            else if (element.type.Equals(IMAGE_STRING, StringComparison.OrdinalIgnoreCase))
            {
                string imageFile;
                if (element.listData != null && element.listData.Count > 0)
                {
                    imageFile = element.listData[0];
                }
                else
                {
                   imageFile = element.data;
                }
                
                CreateNewsImage(imageFile, element.modifier, childIndex);
            }
            else if (element.type.Equals(GEAR_STRING, StringComparison.OrdinalIgnoreCase))
            {
                // GEAR needs exactly [gearId, textureName]; any other count is logged and skipped.
                if (element.listData.Count == 2)
                {
                    CreateNewsGearCard(element.listData[0], element.listData[1], childIndex);
                }
                else
                {
                    LogExtensions.LogError(this, "Incorrect number of data parameters for GEAR announcement type.  Found " + element.listData.Count + " but need 2.");
                }
            }
            else if(element.type.Equals(UNIT_STRING, StringComparison.OrdinalIgnoreCase))
            {
                // UNIT needs exactly [unitId, textureName, flavorTextKey]; only the flavor text is
                // localized here.
                if (element.listData.Count == 3)
                {
                    CreateNewsUnitCard(element.listData[0], element.listData[1], _localizationManager.Localize(element.listData[2]), childIndex);
                }
                else
                {
                    LogExtensions.LogError(this, "Incorrect number of data parameters for UNIT announcement type.  Found " + element.listData.Count + " but need 3.");
                }
            }
            else if (element.type.Equals(TWO_COLUMN_STRING, StringComparison.OrdinalIgnoreCase))
            {
                // TWO_COLUMN takes [textureName, textKey1, textKey2, ...]. The text keys are
                // localized and each goes on its own line, so [tex, K1, K2] gives two lines.
                if (element.listData.Count >= 2)
                {
                    string flavorText = String.Empty;
                    for (int i = 1; i < element.listData.Count; ++i)
                    {
                        // The newline goes before every line except the first, so no separator
                        // trails the text.
                        if (i != 1)
                        {
                            flavorText += "\n";
                        }
                        flavorText += _localizationManager.Localize(element.listData[i]);
                    }

                    CreateNewsTwoColumn(element.listData[0], flavorText, childIndex);
                }
                else
                {
                    LogExtensions.LogError(this, "Incorrect number of data parameters for TWO_COLUMN announcement type.  Found " + element.listData.Count + " but need 2 or more.");
                }
            }
            else
            {
                Debug.LogError("SetData: Encountered unexpected Announcement Element Type: " + element.type);
            }
            ++childIndex;
        }

        SetAnnouncementScrollHeight();
    }

    /// <summary>
    /// Children are gathered first because detaching them inside the same loop would shift the
    /// child indices. Each one is unparented before Destroy so it leaves the container at once,
    /// since Unity defers the actual destruction until the end of the frame.
    /// </summary>
    private void DestroyOldNewsItems()
    {
        var toDestroy = new List<GameObject>();
        for (int i = 0; i < AnnouncementNewsContainer.transform.childCount; ++i)
        {
            toDestroy.Add(AnnouncementNewsContainer.transform.GetChild(i).gameObject);
        }
        foreach (GameObject go in toDestroy)
        {
            go.transform.parent = null;
            UnityEngine.Object.Destroy(go);
        }
    }

    /// <summary>
    /// Scales the new-layout font with container width. A width of 600 gives 15, while a width of
    /// 100 would give 2 and is raised to the floor of 4.
    /// </summary>
    private int GetAnnouncementV2FontSize()
    {
        return Math.Max((int)(AnnouncementNewsContainer.rect.width / 40), 4);
    }

    private void CreateNewsLabel(string data, string modifier, int childIndex)
    {
        // Only an exact, case-sensitive match with CENTERED_MODIFIER centers the label; any other
        // modifier leaves it uncentered.
        bool isCentered = (modifier == CENTERED_MODIFIER);
        UIUtils.CreateScrollAreaLabel(data,  AnnouncementNewsContainer, _useNewStyleAnnouncement ? GetAnnouncementV2FontSize() : LABEL_FONT_SIZE, !_useNewStyleAnnouncement, childIndex.ToString(), false, null, null, isCentered);
    }

    /// <summary>
    /// New-layout image item. It is skipped with an error when there is no collection, when the
    /// file has no handle, or when the handle yields no texture.
    /// </summary>
    private void CreateNewsImage(string data, string modifier, int childIndex)
    {    
        ResourceHandle imageHandle  = _imageObjects != null ? _imageObjects.GetFirst(data) : null;
        if (imageHandle == null)
        {
            Debug.LogError("Announcement Image Failed to load: " + data);
            return;
        }

        // x 0.5 and y 0 are the position values used for every image in this method.
        Vector2 pos = new Vector2(0.5f, 0.0f);

        GameObject    iMessageImageGO   = new GameObject();
        iMessageImageGO.name            = childIndex.ToString() + " - Image";
        
        iGUIImage image = iMessageImageGO.AddComponent<iGUIImage>();
        image.image = (Texture)imageHandle.Get();
        
        if (image.image != null)
        {
            // HORIZONTAL_STRETCH uses width 1 with the texture's own height, PIXEL_PERFECT uses
            // the texture's pixel size, and any other modifier uses width 0.8 with the scroll view
            // height plus a 1.0 aspect ratio.
            if (modifier == HORIZONTAL_STRETCH)
            {
                image.setPositionAndSize(new Rect(pos.x, pos.y, 1, image.image.height));    
            }
            else if (modifier == PIXEL_PERFECT)
            {
                image.setPositionAndSize(new Rect(pos.x, pos.y, image.image.width, image.image.height));
            }
            else
            {
                image.setPositionAndSize(new Rect(pos.x, pos.y, 0.8f, AnnouncementScrollView.rect.height));    
                image.setAspectRatio(1.0f);    
            }
        
        
            // The image is attached to the news container only when a texture exists; otherwise
            // its GameObject stays detached.
            image.forceReparentToContainer(AnnouncementNewsContainer, true);
        }
        else
        {
            Debug.LogError("Announcement Image Failed to load: " + data);
        }
    }

    /// <summary>
    /// Builds a unit card from three loaded resources: the card prefab, the unit-details prefab and
    /// the interstitial texture. If any one is missing, the method logs and stops before the card
    /// is pushed; with no resource collection it returns silently.
    /// </summary>
    private void CreateNewsUnitCard(string unitId, string interstitialTextureName, string flavorText, int childIndex)
    {
        if (_imageObjects == null)
        {
            return;
        }

        // Get Announcement Card Prefab
        ResourceHandle announcementUnitCardPrefabHandle    = _imageObjects[ANNOUNCEMENT_UNIT_CARD_SMART_PREFAB][_announcementUnitCardPrefabIndex];
        // Advanced before the null check, so a missing handle still uses up its slot and the next
        // card reads the following handle.
        _announcementUnitCardPrefabIndex++;
        if (announcementUnitCardPrefabHandle == null)
        {
            Debug.LogError("Failed to load announcement prefab: " + ANNOUNCEMENT_UNIT_CARD_SMART_PREFAB);
            return;
        }
        GameObject announcementUnitCardPrefab = (GameObject)announcementUnitCardPrefabHandle.Get();

        // Get Unit Card  Prefab
        ResourceHandle unitDetailsPrefabHandle  = _imageObjects["ui.UnitDetailsSmart"][_unitDetailsPrefabIndex];
        _unitDetailsPrefabIndex++;
        if (unitDetailsPrefabHandle == null)
        {
            Debug.LogError("Failed to load announcement prefab: ui.UnitDetailsSmart");
            return;
        }
        GameObject unitDetailsPrefab            = (GameObject)unitDetailsPrefabHandle.Get();

        // Get Unit Card Interstitial Image
        ResourceHandle interstitialHandle = _imageObjects.GetFirst(interstitialTextureName);
        if (interstitialHandle == null)
        {
            Debug.LogError("Failed to load announcement image: " + interstitialTextureName);
            return;
        }
        Texture interstitialTexture = (Texture)interstitialHandle.Get();

        AnnouncementUnitCardSmartElements newItem = SmartObjectUtil.PushListItemWithAllocatedElement<AnnouncementUnitCardSmartElements>(AnnouncementNewsContainer, announcementUnitCardPrefab);
        announcementUnitCardPrefab.SetActive(true);
        announcementUnitCardPrefab.name = childIndex.ToString() + " - UnitDetails";

        iGUIContainer unitCardContainer = announcementUnitCardPrefab.GetComponent<iGUIContainer>();

        // The card takes the scroll view height before Initialize, so its contents lay out at that
        // height.
        unitCardContainer.setHeight(AnnouncementScrollView.rect.height);

        // Int32.Parse throws FormatException on a non-numeric id, which ends the loop in
        // CreateContent_New for the remaining elements.
        int unitIDNum = Int32.Parse(unitId);
        UnitDefinitionDO unitDefDO = _domain.UnitDefinitions.FindUnitDefinition(unitIDNum);

        newItem.Initialize(unitDefDO, unitDetailsPrefab, flavorText, interstitialTexture);
        
        // The font starts at the width-based size and is then shrunk until the text fits the label
        // with word wrap.
        newItem.FlavorText.style.fontSize = GetAnnouncementV2FontSize();
        newItem.FlavorText.ShrinkFontToFitWithWordWrap();
    }

    /// <summary>
    /// Gear counterpart of CreateNewsUnitCard, with the same early returns; its height comes from
    /// the texture's proportions rather than from the scroll view height.
    /// </summary>
    private void CreateNewsGearCard(string gearId, string interstitialTextureName, int childIndex)
    {
        if (_imageObjects == null)
        {
            return;
        }

        // Get Announcement Card Prefab
        ResourceHandle announcementGearCardPrefabHandle  = _imageObjects[ANNOUNCEMENT_GEAR_CARD_SMART_PREFAB][_announcementGearCardPrefabIndex];
        _announcementGearCardPrefabIndex++;
        if (announcementGearCardPrefabHandle == null)
        {
            Debug.LogError("Failed to load announcement prefab: " + ANNOUNCEMENT_GEAR_CARD_SMART_PREFAB);
            return;
        }
        GameObject announcementGearCardPrefab = (GameObject)announcementGearCardPrefabHandle.Get();

        // Get Detailed Gear Card Prefab
        ResourceHandle gearDetailsPrefabHandle  = _imageObjects["ui.GearDetailsSmart"][_gearDetailsPrefabIndex];
        _gearDetailsPrefabIndex++;
        if (gearDetailsPrefabHandle == null)
        {
            Debug.LogError("Failed to load announcement prefab: ui.GearDetailsSmart");
            return;
        }
        GameObject gearDetailsPrefab            = (GameObject)gearDetailsPrefabHandle.Get();

        // Get Gear Card Interstitial Image
        ResourceHandle interstitialHandle = _imageObjects.GetFirst(interstitialTextureName);
        if (interstitialHandle == null)
        {
            Debug.LogError("Failed to load announcement image: " + interstitialTextureName);
            return;
        }
        Texture interstitialTexture = (Texture)interstitialHandle.Get();

        AnnouncementGearCardSmartElements newItem = SmartObjectUtil.PushListItemWithAllocatedElement<AnnouncementGearCardSmartElements>(AnnouncementNewsContainer, announcementGearCardPrefab);
        announcementGearCardPrefab.SetActive(true);
        announcementGearCardPrefab.name = childIndex.ToString() + " - GearDetails";

        iGUIContainer gearCardContainer = announcementGearCardPrefab.GetComponent<iGUIContainer>();

        GearDefinitionDO gearDefDO = _domain.GearDefinitions.GetGearDefinition(gearId);
        newItem.Initialize(gearDefDO, gearDetailsPrefab, interstitialTexture, AnnouncementScrollView.rect.width);

        // Height of an image at half the view width, keeping its aspect ratio: a view width of 800
        // with a 1024x512 texture gives 800*512/2048 = 200.
        float height = AnnouncementScrollView.rect.width * newItem.InterstitialImage.image.height / (2 * newItem.InterstitialImage.image.width);
        gearCardContainer.setHeight(height);
    }

    /// <summary>
    /// Two-column card. The text is sized while the container has the scroll view height, and then
    /// the container is cut to the height derived from the image.
    /// </summary>
    private void CreateNewsTwoColumn(string interstitialTextureName, string text, int childIndex)
    {
        if (_imageObjects == null)
        {
            return;
        }

        // Get Announcement Card Prefab
        ResourceHandle twoColumnCardPrefabHandle    = _imageObjects[ANNOUNCEMENT_TWO_COLUMN_SMART_PREFAB][_announcementTwoColumnPrefabIndex];
        _announcementTwoColumnPrefabIndex++;
        if (twoColumnCardPrefabHandle == null)
        {
            Debug.LogError("Failed to load announcement prefab: " + ANNOUNCEMENT_TWO_COLUMN_SMART_PREFAB);
            return;
        }
        GameObject twoColumnCardPrefab = (GameObject)twoColumnCardPrefabHandle.Get();

        // Get Interstitial Image
        ResourceHandle interstitialHandle = _imageObjects.GetFirst(interstitialTextureName);
        if (interstitialHandle == null)
        {
            Debug.LogError("Failed to load announcement image: " + interstitialTextureName);
            return;
        }
        Texture interstitialTexture = (Texture)interstitialHandle.Get();

        AnnouncementTwoColumnSmartElements newItem = SmartObjectUtil.PushListItemWithAllocatedElement<AnnouncementTwoColumnSmartElements>(AnnouncementNewsContainer, twoColumnCardPrefab);
        twoColumnCardPrefab.SetActive(true);
        twoColumnCardPrefab.name = childIndex.ToString() + " - TwoColumn";

        iGUIContainer twoColumnContainer = twoColumnCardPrefab.GetComponent<iGUIContainer>();

        twoColumnContainer.setHeight(AnnouncementScrollView.rect.height);

        newItem.Initialize(text, interstitialTexture);

        newItem.Text.style.fontSize = GetAnnouncementV2FontSize();
        newItem.Text.ShrinkFontToFitWithWordWrap();

        // Same formula as the gear card: half the view width holds the image at its proportions.
        float height = AnnouncementScrollView.rect.width * newItem.InterstitialImage.image.height / (2 * newItem.InterstitialImage.image.width);
        twoColumnContainer.setHeight(height);
    }


    /// <summary>
    /// Scroll area height = sum of item heights + header bar height + item count × (top + bottom
    /// margin). Three items of 100, 200 and 50 with a 60 header and a bottom margin of 10 give 350
    /// + 60 + 30 = 440.
    /// </summary>
    private void SetAnnouncementScrollHeight()
    {
        float newsContainerHeight = 0.0f;
        foreach (iGUIElement element in AnnouncementNewsContainer.items)
        {
            float height = element.rect.height;
            newsContainerHeight += height;
        }

        var totalMargins = (AnnouncementNewsContainer.items.Length * (AnnouncementNewsContainer.itemsMargin.bottom + AnnouncementNewsContainer.itemsMargin.top));

        var scrollViewHeight = newsContainerHeight;
        scrollViewHeight += AnnouncementHeaderBar.rect.height;
        scrollViewHeight += totalMargins;

        AnnouncementScrollView.setAreaHeight(false, scrollViewHeight);
    }

    /// <summary>
    /// Bound as the footer button's click-up callback in Initialize; it opens the URL stored by the
    /// last SetData.
    /// </summary>
    public void OnFooterButtonPress(iGUIElement button)
    {
        if (!string.IsNullOrEmpty(_footerURL))
        {
            _platformSupportPlugin.OpenURL(_footerURL);
        }
        else
        {
            Debug.LogError("Bad/No URL for News Footer Button!!!");
        }
    }

    /// <summary>
    /// Releases the loaded resources and clears the field, so the builders see no collection until
    /// the next successful load.
    /// </summary>
    public override void Shutdown()
    {
        if (_imageObjects != null)
        {
            _imageObjects.ReleaseAll();
            _imageObjects = null;
        }
    }

    /// <summary>
    /// Old-layout builder. Consecutive TEXT elements are merged into one label separated by blank
    /// lines, and a label is emitted whenever an IMAGE interrupts the text or the list ends; other
    /// types are logged and ignored. TEXT, TEXT, IMAGE, TEXT gives a label, an image, a label, then
    /// the padding label.
    /// </summary>
    private void CreateContent_Old(List<InterstitialMessageDO.AnnouncementElement> announcementContent)
    {
        int childIndex = 0;
        bool accumulatingText = false;
        string currentLabel = String.Empty;
        foreach (InterstitialMessageDO.AnnouncementElement element in announcementContent)
        {
            if (element.type.Equals(TEXT_STRING, StringComparison.OrdinalIgnoreCase))
            {
                if (!accumulatingText)
                {
                    accumulatingText = true;
                    // Old-style text reads only element.data, never listData.
                    currentLabel = _localizationManager.Localize(element.data);
                }
                else
                {
                    currentLabel += "\n\n" + _localizationManager.Localize(element.data);
                }
            }
            else if (element.type.Equals(IMAGE_STRING, StringComparison.OrdinalIgnoreCase))
            {
                if (accumulatingText)
                {
                    CreateNewsLabel_Old(currentLabel, ref childIndex);
                    accumulatingText = false;
                }
                CreateNewsImage_Old(element.data, ref childIndex);
            }
            else
            {
                Debug.LogError("SetData: Encountered unexpected Announcement Element Type: " + element.type);
            }
        }

        if (accumulatingText)
        {
            CreateNewsLabel_Old(currentLabel, ref childIndex);
        }

        // Add bottom padding
        CreateNewsLabel_Old("  \n\n", ref childIndex);

        SetAnnouncementScrollHeight();
    }

    /// <summary>
    /// childIndex is passed by ref so each created item takes the next number; unlike the new
    /// layout, skipped elements do not use one up.
    /// </summary>
    private void CreateNewsLabel_Old(string data, ref int childIndex)
    {
        UIUtils.CreateScrollAreaLabel_Old(data, AnnouncementNewsContainer, RELATIVE_FONT_CHARACTER_DENSITY_VALUE, childIndex.ToString());
        childIndex++;
    }

    /// <summary>
    /// Old-layout image at the texture's pixel size, parented directly by its transform and then
    /// refreshed; childIndex advances only when the image is added.
    /// </summary>
    private void CreateNewsImage_Old(string data, ref int childIndex)
    {    
        ResourceHandle imageHandle  = _imageObjects != null ? _imageObjects.GetFirst(data) : null;
        if (imageHandle == null)
        {
            Debug.LogError("Announcement Image Failed to load: " + data);
            return;
        }

        Vector2 pos = new Vector2(0.5f, 0.0f);

        GameObject    iMessageImageGO   = new GameObject();
        iMessageImageGO.name            = childIndex.ToString() + " - Image";
        
        iGUIImage image = iMessageImageGO.AddComponent<iGUIImage>();
        image.image = (Texture)imageHandle.Get();
        
        if (image.image != null)
        {
            image.setPosition(pos);     
            image.setHeight(image.image.height);
            image.setWidth(image.image.width);
            iMessageImageGO.transform.parent = AnnouncementNewsContainer.transform;
            image.refreshRect();
        
            childIndex++;
        }
        else
        {
            Debug.LogError("Announcement Image Failed to load: " + data);
        }
    }
}
