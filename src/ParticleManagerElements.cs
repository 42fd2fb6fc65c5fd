/*
 * Keeps the template images used for reward particle effects and builds per-item copies of some of
 * them. Awake gathers the five gem and five gold images into lists and hides every template.
 * LoadParticles clones the key and voucher templates once per definition, storing each clone under
 * TempKeysAndVouchersContainer in a dictionary keyed by inventory id. ReleaseParticles destroys
 * those clones and empties the dictionaries. LoadParticles must not run twice without
 * ReleaseParticles in between, because Dictionary.Add throws on an inventory id already present.
 */
using System.Collections.Generic;
using iGUI;
using UnityEngine;

public class ParticleManagerElements : Elements
{
	[HideInInspector]
	public iGUIContainer TempContainer;

	[HideInInspector]
	public iGUIContainer TempKeysAndVouchersContainer;


	[HideInInspector]
	public iGUIImage GemParticle01;

	[HideInInspector]
	public iGUIImage GemParticle02;

	[HideInInspector]
	public iGUIImage GemParticle03;

	[HideInInspector]
	public iGUIImage GemParticle04;

	[HideInInspector]
	public iGUIImage GemParticle05;

	[HideInInspector]
	public iGUIImage GoldParticle01;

	[HideInInspector]
	public iGUIImage GoldParticle02;

	[HideInInspector]
	public iGUIImage GoldParticle03;

	[HideInInspector]
	public iGUIImage GoldParticle04;

	[HideInInspector]
	public iGUIImage GoldParticle05;

	[HideInInspector]
	public iGUIImage CommonRuneParticle;

	[HideInInspector]
	public iGUIImage UncommonRuneParticle;

	[HideInInspector]
	public iGUIImage RareRuneParticle;

	[HideInInspector]
	public iGUIImage EpicRuneParticle;

	[HideInInspector]
	public iGUIImage LegendaryRuneParticle;

	[HideInInspector]
	public iGUIImage CommonUnitParticle;

	[HideInInspector]
	public iGUIImage UncommonUnitParticle;

	[HideInInspector]
	public iGUIImage RareUnitParticle;

	[HideInInspector]
	public iGUIImage EpicUnitParticle;

	[HideInInspector]
	public iGUIImage LegendaryUnitParticle;

	[HideInInspector]
	public iGUIImage RevivePotionParticle;

	[HideInInspector]
	public iGUIImage KeyParticle01;

	[HideInInspector]
	public iGUIImage VoucherParticle01;


	/// <summary>
	/// Filled by Awake in order, so index 0 is GemParticle01 and index 4 is GemParticle05.
	/// </summary>
	[HideInInspector]
	public List<iGUIImage> _gemImages = new List<iGUIImage>();

	[HideInInspector]
	public List<iGUIImage> _coinImages = new List<iGUIImage>();

	/// <summary>
	/// Clones made by LoadParticles, one per key definition, keyed by InventoryId; emptied by
	/// ReleaseParticles.
	/// </summary>
	[HideInInspector]
	public Dictionary<int, iGUIImage> _keyImagesDictionary = new Dictionary<int, iGUIImage>();

	[HideInInspector]
	public Dictionary<int, iGUIImage> _voucherImagesDictionary = new Dictionary<int, iGUIImage>();

    private void Awake()
    {
        // Inject runs before any particle field is read below.
        this.Inject();
        // Clearing first leaves exactly the five listed images, whatever the list held before.
        this._gemImages.Clear();
        this._gemImages.Add(this.GemParticle01);
        this._gemImages.Add(this.GemParticle02);
        this._gemImages.Add(this.GemParticle03);
        this._gemImages.Add(this.GemParticle04);
        this._gemImages.Add(this.GemParticle05);
        using (List<iGUIImage>.Enumerator enumerator = this._gemImages.GetEnumerator())
        {
            while (enumerator.MoveNext())
            {
                iGUIImage current = enumerator.Current;
                // Gem and gold images get opacity 0 as well as being disabled; the rune, unit and
                // revive images below are only disabled, and the key and voucher templates are
                // left to LoadParticles.
                current.opacity = 0f;
                current.setEnabled(false);
            }
        }
        this._coinImages.Clear();
        this._coinImages.Add(this.GoldParticle01);
        this._coinImages.Add(this.GoldParticle02);
        this._coinImages.Add(this.GoldParticle03);
        this._coinImages.Add(this.GoldParticle04);
        this._coinImages.Add(this.GoldParticle05);
        using (List<iGUIImage>.Enumerator enumerator2 = this._coinImages.GetEnumerator())
        {
            while (enumerator2.MoveNext())
            {
                iGUIImage current2 = enumerator2.Current;
                current2.opacity = 0f;
                current2.setEnabled(false);
            }
        }
        this.CommonRuneParticle.setEnabled(false);
        this.UncommonRuneParticle.setEnabled(false);
        this.RareRuneParticle.setEnabled(false);
        this.EpicRuneParticle.setEnabled(false);
        this.LegendaryRuneParticle.setEnabled(false);
        this.CommonUnitParticle.setEnabled(false);
        this.UncommonUnitParticle.setEnabled(false);
        this.RareUnitParticle.setEnabled(false);
        this.EpicUnitParticle.setEnabled(false);
        this.LegendaryUnitParticle.setEnabled(false);
        this.RevivePotionParticle.setEnabled(false);
    }

	public void LoadParticles()
	{
		// The loops read definitions through _domain, while the tint delegate below looks the key
		// up again through this locally fetched domain.
		Domain domain = Injector.Instance.Get<Domain>(null, null);
        for (int i = 0; i < _domain.NexusKeyDefinitions.NexusKeyDefinitions.Count; i++)
        {
            // keyDef and keyImage are declared inside the loop body, so each delegate captures its
            // own iteration's values rather than the last ones.
            NexusKeyDefinitionDO keyDef = _domain.NexusKeyDefinitions.NexusKeyDefinitions[i];
            this.CloneParticle(this.KeyParticle01, keyDef.InventoryId, this._keyImagesDictionary);
            iGUIImage keyImage = this._keyImagesDictionary[keyDef.InventoryId];
            string icon = CurrencyEnumHelper.GetIconFromInventoryId(keyDef.InventoryId, true);
            // The delegate handed to the loader sets the clone's background to the key
            // definition's TintColor; voucher clones get white instead.
            ResourceCacheUtil.LoadTextureIntoIGUIImage(icon, keyImage, null, delegate
            {
                Color tintColor = domain.NexusKeyDefinitions.GetKeyDefinition(keyDef.InventoryId).TintColor;
                keyImage.backgroundColor = tintColor;
            }, null, true);
            keyImage.setEnabled(false);
        }
        // The template is disabled only after every clone is made; each clone was disabled
        // separately above.
        this.KeyParticle01.setEnabled(false);
        for (int j = 0; j < _domain.PackVoucherDefinitions.PackVoucherDefinitions.Count; j++)
        {
            PackVoucherDefinitionDO voucherDef = _domain.PackVoucherDefinitions.PackVoucherDefinitions[j];
            this.CloneParticle(this.VoucherParticle01, voucherDef.InventoryId, this._voucherImagesDictionary);
            iGUIImage voucherImage = this._voucherImagesDictionary[voucherDef.InventoryId];
            string icon2 = CurrencyEnumHelper.GetIconFromInventoryId(voucherDef.InventoryId, true);
            ResourceCacheUtil.LoadTextureIntoIGUIImage(icon2, voucherImage, null, delegate
            {
                voucherImage.backgroundColor = Color.white;
            }, null, true);
            voucherImage.setEnabled(false);
        }
        this.VoucherParticle01.setEnabled(false);
	}

	/// <summary>
	/// The suffix is the dictionary's count plus one, so the first key clone gets "_1" and the
	/// second "_2"; key and voucher clones number independently because each dictionary counts its
	/// own entries.
	/// </summary>
	private void CloneParticle(iGUIImage imageToClone, int inventoryId, Dictionary<int, iGUIImage> imagesDictionary)
	{
		iGUIImage value = this.CloneParticle(imageToClone, this.TempKeysAndVouchersContainer, (imagesDictionary.Count + 1).ToString());
		imagesDictionary.Add(inventoryId, value);
	}

	/// <summary>
	/// Instantiates a copy of the template's GameObject, moves it into parentContainer, then
	/// renames it and appends an underscore and the suffix to its variable name.
	/// </summary>
	public iGUIImage CloneParticle(iGUIImage imageToClone, iGUIContainer parentContainer, string variableNameSuffix)
	{
		GameObject original = imageToClone.gameObject;
		GameObject gameObject = UnityEngine.Object.Instantiate<GameObject>(original);
		gameObject.GetComponent<iGUIImage>().forceReparentToContainer(parentContainer, false);
		iGUIImage component = gameObject.GetComponent<iGUIImage>();
		// childCount is read after the reparent, so it includes the clone: with two children
		// already present the matched prefix becomes "3-". If the regex matches nothing, Replace
		// leaves the name unchanged.
		component.name = SmartObjectUtil._prefixRegex.Replace(component.name, parentContainer.transform.childCount.ToString() + "-");
		component.setVariableName(component.variableName + "_" + variableNameSuffix);
		return component;
	}

    /// <summary>
    /// Only clones are destroyed; the KeyParticle01 and VoucherParticle01 templates remain, so
    /// LoadParticles can run again afterwards.
    /// </summary>
    public void ReleaseParticles()
    {
        Dictionary<int, iGUIImage>[] array = new Dictionary<int, iGUIImage>[]
        {
            this._keyImagesDictionary,
            this._voucherImagesDictionary
        };
        Dictionary<int, iGUIImage>[] array2 = array;
        for (int i = 0; i < array2.Length; i++)
        {
            Dictionary<int, iGUIImage> dictionary = array2[i];
            using (Dictionary<int, iGUIImage>.ValueCollection.Enumerator enumerator = dictionary.Values.GetEnumerator())
            {
                while (enumerator.MoveNext())
                {
                    iGUIImage current = enumerator.Current;
                    // Unity's Destroy takes effect at the end of the frame, so the images still
                    // exist until then.
                    UnityEngine.Object.Destroy(current.gameObject);
                }
            }
            // Cleared after enumeration ends, because changing a Dictionary while enumerating its
            // values throws.
            dictionary.Clear();
        }
    }
}
