/*
 * Cycles an iGUI image through textures loaded by name, fading out, swapping to the next texture
 * and fading back in. Animate stores the image, names and colors, hides the image and requests the
 * textures from ResourceCache. TexturesLoaded collects the loaded textures, shows the current one
 * and starts the CycleContent coroutine. That coroutine idles until at least two textures are
 * loaded, then loops through fade out, increment and fade in. Enabling the component starts
 * cycling when StartCyclingOnEnable is set; disabling or destroying it stops cycling. Subclasses
 * hook into the virtual load, fade and increment steps.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using iGUI;

public class UIImageCycler: MonoBehaviour
{

	public enum ImageCyclerStates { FADE_IN, FADE_OUT };
	/// <summary>
	/// Times are in seconds. One cycle is a 0.25 fade out, then 2 of display plus a 0.25 fade in,
	/// so each image takes 2.5 seconds.
	/// </summary>
	protected const float FADE_IN_INTERVAL = 0.25f;
	protected const float FADE_OUT_INTERVAL = 0.25f;
	protected const float IMAGE_DISPLAY_INTERVAL = 2;
	protected const float FADE_OUT_DELAY = 1.75f;

	protected iGUIImage				_image;
	protected List<string>			_imageNames;
	protected List<UnityEngine.Color> _imageColors;
	protected int						_imageIndex;
	/// <summary>
	/// Animate copies this into the image index, so set StartIndex before calling Animate.
	/// </summary>
	protected int						_startIndex;
	protected ImageCyclerStates	_fadeState;
	protected List<Texture2D>		_textures = new List<Texture2D>();
	protected bool						_loadingTextures;
	public bool							StartCyclingOnEnable = true; 

	public int StartIndex
	{
		get { return _startIndex; }
		set { _startIndex = value; }
	}

	public bool IsLoadingTextures
	{
		get { return _loadingTextures; }
	}

	public ImageCyclerStates ImageCyclerState
	{
		get { return _fadeState; }
	}

	protected virtual void TexturesLoaded(ResourceCollection rc, List<object> payload)
	{
		foreach (string imageName in _imageNames)
		{
			// Only the first resource returned for each name is used. Names whose resource is not
			// a Texture2D are skipped, so _textures can hold fewer entries than _imageNames.
			Texture2D texture = rc.Get(imageName)[0].Get() as Texture2D;
			if (texture != null)
			{
				_textures.Add(texture);
			}
		}
		_image.setEnabled(true);
		// Falls back to the first texture if the start index is outside the loaded textures; the
		// image is left unset when no image loaded at all.
		if (_imageIndex < 0 || _imageIndex >= _textures.Count) _imageIndex = 0;
		if (_textures.Count > 0) _image.image = _textures[_imageIndex];
		if(_imageColors != null) _image.backgroundColor = _imageColors[_imageIndex];
        _image.setOpacity(1);
		_loadingTextures = false;
		// Restarting is safe even if OnEnable already started the coroutine, because StartCycling
		// stops any running instance first.
		StartCycling();
	}


	protected virtual void FadeOut()
	{
		_fadeState = ImageCyclerStates.FADE_OUT;

		if (_image != null)
		{
			_image.fadeTo(0, UIImageCycler.FADE_OUT_INTERVAL);
		}			
	}
	
	protected virtual void FadeIn()
	{
		_fadeState = ImageCyclerStates.FADE_IN;

        if (_image != null)
        {
            // Resetting opacity to 0 makes every fade in start from transparent, even if the
            // previous fade out had not finished.
            _image.setOpacity(0);
            _image.fadeTo(1, UIImageCycler.FADE_IN_INTERVAL);
        }			
	}

	protected virtual void IncrementIGUIElements()
	{
		_imageIndex++;
		// For example, with 3 textures, index 2 wraps back to 0.
		if(_imageIndex >= _textures.Count){
			_imageIndex = 0;
		}
		if(_image != null)
		{
			_image.image = _textures[_imageIndex];
			if (_imageColors != null) _image.backgroundColor = _imageColors[_imageIndex];	
		}
	}


	public virtual IEnumerator CycleContent ()
	{
		while (true)
		{	

			// With zero or one image, or fewer than two loaded textures (as while they load), this
			// yields and loops again each frame and never fades; otherwise the fade sequence runs.
			if (_imageNames == null || _imageNames.Count <= 1 || _loadingTextures || _textures.Count <= 1){
				yield return (false);
				continue;
			}
			
			// fade out
			FadeOut();
			yield return new WaitForSeconds(FADE_OUT_INTERVAL);
            // increment
            IncrementIGUIElements();
			// fade in
			FadeIn();
			yield return new WaitForSeconds(IMAGE_DISPLAY_INTERVAL + FADE_IN_INTERVAL);
		}
	}

	public void Animate(List<string> imageNames, iGUIImage image, List<Color> imageColors = null)
    {
        _image = image;
		_imageNames = imageNames;
        _imageColors = imageColors;
        _imageIndex = _startIndex;
        _fadeState = ImageCyclerStates.FADE_IN;
        // The image stays disabled and transparent until TexturesLoaded enables it.
        _image.setEnabled(false);
		_image.setOpacity(0);
        LoadTextures();
    }

	protected void LoadTextures()
	{
        _loadingTextures = true;
        // Clearing first means a repeated Animate call replaces the earlier textures instead of
        // appending to them.
        _textures.Clear();

        // TexturesLoaded is passed in as the completion callback. _loadingTextures stays true
        // until that callback runs, which keeps CycleContent idle.
        ResourceCache.Instance.GetResources(_imageNames, TexturesLoaded, null, null, null, false, true);			
    }


	private void OnDisable()
	{

		StopCycling();
	}

    private void OnDestroy()
    {
        StopCycling();
    }

	private void OnEnable ()
	{
		if (StartCyclingOnEnable)
		{
			StartCycling();
		}
	}

	public void StartCycling()
	{
		// Both calls use the method name, because Unity's string-based StopCoroutine only stops
		// coroutines that were started by name. Stopping before starting keeps a single
		// CycleContent running.
		StopCoroutine("CycleContent");
		StartCoroutine("CycleContent");
	}

	public virtual void StopCycling()
	{
		StopCoroutine("CycleContent");
		if(_image != null)_image.StopAllCoroutines();
	}	
}
