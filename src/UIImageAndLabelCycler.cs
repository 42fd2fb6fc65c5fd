/*
 * Extends the image cycler so that a label's text, and optionally its background color, advance in
 * step with each image. Animate must be called first: it stores the label, values and colors,
 * hides the label, and then hands off to the base Animate, which loads the textures. When the load
 * completes, the label is filled in before the base starts cycling. Each fade, increment and stop
 * override runs the base step and then mirrors it on the label.
 */
using System.Collections.Generic;
using iGUI;
using UnityEngine;

public class UIImageAndLabelCycler : UIImageCycler
{
	iGUILabel	_label;
	int _valueIndex = 0;

	List<string> _values = new List<string>();
	List<Color> _valueColors = new List<Color>();


	public string ImageOpacity {
		get {
			return (_image != null)?_image.opacity.ToString():"<No Image>";
		}
	}
	public string LabelOpacity {
		get {
			return (_label != null)?_label.opacity.ToString():"<No Label>";
		}
	}

	public void Animate(List<string> imageNames, List<string> values, iGUIImage image, iGUILabel valueLabel, List<Color> imageColors = null, List<Color> valueColors = null)
	{
		this._label = valueLabel;
		// The label is hidden while the textures load, so it does not show before the
		// first image.
		_label.setOpacity(0);

		_values = values;
		_valueColors = valueColors;
		// The value index starts from the same StartIndex as the images, so StartIndex 2 shows
		// _values[2] first. _valueColors is read with the same index.
		_valueIndex = _startIndex;

		_loadingTextures = true;

		_imageIndex = _startIndex;
		Animate(imageNames, image, imageColors);

	}
	protected override void TexturesLoaded(ResourceCollection rc, List<object> payload)
	{
		if(_label != null)
		{
			// Runs before base.TexturesLoaded, so the label already has its text and full opacity
			// when the image appears and cycling begins.
			_label.label.text = _values[_valueIndex];
			if(_valueColors != null) _label.backgroundColor = _valueColors[_valueIndex];
            _label.setOpacity(1f);
		}
		base.TexturesLoaded(rc, payload);

	}

	protected override void FadeOut()
	{
		base.FadeOut();
		if(_label != null) _label.fadeTo(0, UIImageCycler.FADE_OUT_INTERVAL);
	}

	protected override void FadeIn()
	{
		base.FadeIn();
		if(_label != null) _label.fadeTo(1, UIImageCycler.FADE_IN_INTERVAL);
	}

	protected override void IncrementIGUIElements()
	{
		base.IncrementIGUIElements();

		_valueIndex++;
		// Wraps separately from the image index, so the value count need not match the image
		// count. For example, with 3 values, index 2 goes back to 0.
		if(_valueIndex >= _values.Count) _valueIndex = 0;
		if(_label != null)
		{
			_label.label.text = _values[_valueIndex];
			if(_valueColors != null) _label.backgroundColor = _valueColors[_valueIndex];
		}
	}

	public override void StopCycling()
	{
		// Stops coroutines on the label before the base stops the cycle coroutine and the image's
		// own coroutines.
		if(_label != null) _label.StopAllCoroutines();
        base.StopCycling();
	}
}
