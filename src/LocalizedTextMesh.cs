using UnityEngine;

/// <summary>
/// Make Unity Text Mesh text autofit within background image resized to fit screen size.
/// Must be a child of the object with the MeshRender for the background image
/// </summary>
[RequireComponent(typeof(TextMesh))]
public class LocalizedTextMesh : MonoBehaviour, ILoggable
{
    public MeshRenderer BackgroundMesh;
    public string LocKey;

    private TextMesh _textMesh;
    private int _maxFontSize;

    public float DesiredWidthRelativeToBackground = 1f;
    public bool RunOnlyOnce = true;

    private void Awake()
    {
        _textMesh = GetComponent<TextMesh>();
        // The inspector font size is kept as the upper limit; every fit starts from it, so text
        // only shrinks.
        _maxFontSize = Mathf.Max(0, _textMesh.fontSize);

        DesiredWidthRelativeToBackground = Mathf.Clamp01(DesiredWidthRelativeToBackground);

        if (LocalizationManager.Instance != null)
        {
            // Localized once in Awake; a later language change does not update this text.
            _textMesh.text = LocalizationManager.Instance.Localize(LocKey);
        }
        else
        {
            this.LogError("Localization manager has not been initialized. LocalizedTextMesh (" + this.name + ") string could not be set.", this.gameObject);
        }
    }

    private void OnEnable()
    {
        if (BackgroundMesh != null)
        {
            ScaleFontToFitWidth();
        }
        else
        {
            this.LogError("Could not find BackgroundMesh in LocalizedTextMesh (" + this.name + "). Localized text could not be resized.", this.gameObject);
        }

        if (RunOnlyOnce)
        {
            // Once the text's position & size is set, this script is unnecessary, so destroy the component
            Destroy(this);
        }
    }

    /// <summary>
    /// Set the font size of the mesh text so that the text does not extend past the bounds of the background image
    /// </summary>
    private void ScaleFontToFitWidth()
    {
        // Start with max font size to keep as big as possible (step 1. shrink down to background's size instead of trying to expand text to background size)
        _textMesh.fontSize = _maxFontSize;

        float textWidth = GetComponent<Renderer>().bounds.size.x;
        // Clamped to 1 so text narrower than the target never grows. E.g. background 4, text 8,
        // ratio 1: scale 0.5 halves the font size.
        float scaleFontSize = Mathf.Clamp01(DesiredWidthRelativeToBackground * BackgroundMesh.bounds.size.x / textWidth);

        // Apply new font size (len step 2. go on with the regular non-max-size's font size)
        _textMesh.fontSize = Mathf.RoundToInt(scaleFontSize * _textMesh.fontSize);
    }
}
