/*
 * Plays an intro movie full screen and runs a callback when it ends. The movie texture is shown
 * through a GUITexture and a Camera on the same GameObject, and its audio track plays through an
 * AudioSource. Play stores the callback and attaches the movie's audio clip; playback itself
 * starts in Update. Each frame, Update fits the picture to the screen and starts playback once the
 * movie is ready. It stops playback when the movie ends, or on a left click or Escape while no
 * message is showing. StopPlaying halts audio and video, destroys the GameObject if a movie
 * texture is held, and runs the callback.
 */
using UnityEngine;
using System.Collections;
using System;

public class IntroWebPlayer : MonoBehaviour
{
    private Action _finishedCallback;
    private AudioSource _audioSource;
    private MovieTexture _movieTexture;
    [Inject] private MessageManager _messageManager;

    private bool _playing = false;

    /// <summary>
    /// Fits the video inside the screen at its own aspect ratio, with bars on two sides. For
    /// example, a 1280x720 video on a 1024x768 screen has a wider aspect (1.78 against 1.33), so
    /// scale = 1024/1280 = 0.8 and the inset is 1024x576.
    /// </summary>
    private void UpdateViewport(GUITexture guiTexture)
    {
        // Just fullscreen it
        int textureWidth = _movieTexture.width;
        int textureHeight = _movieTexture.height;

        float videoAspect = ((float)textureWidth) / ((float)textureHeight);
        float screenAspect = ((float)Screen.width) / ((float)Screen.height);

        float insetWidth;
        float insetHeight;
        // We want to fit the video inside of the screen.
        if (screenAspect >= videoAspect)
        {
            float scale = ((float)Screen.height) / ((float)textureHeight);
            insetWidth = scale * textureWidth;
            insetHeight = Screen.height;
        }
        else
        {
            float scale = ((float)Screen.width) / ((float)textureWidth);
            insetWidth = Screen.width;
            insetHeight = scale * textureHeight;
        }

        // The negative half-size offsets center the inset on the transform position, which Update
        // sets to (0.5, 0.5).
        guiTexture.pixelInset = new Rect(-insetWidth / 2, -insetHeight / 2, insetWidth, insetHeight);

        Camera camera = this.GetComponent<Camera>();
        float normalizedWidth = insetWidth / Screen.width;
        float normalizedHeight = insetHeight / Screen.height;
        // Applies the same fit to the camera viewport in normalized units. In the 1024x768 example
        // the height is 576/768 = 0.75, which gives y = (1 - 0.75) / 2 = 0.125.
        camera.rect = new Rect((1f - normalizedWidth) / 2f, (1f - normalizedHeight) / 2f, normalizedWidth, normalizedHeight);
    }

    void Start()
    {
        if (_messageManager == null)
        {
            // Falls back to the injector when field injection did not fill the manager.
            _messageManager = Injector.Instance.Get<MessageManager>();
        }
    }

    void Update()
    {
        GUITexture background = this.GetComponent<GUITexture>();
        if (_movieTexture != null)
        {
            UpdateViewport(background);
        }

        if (!_playing)
        {
            // The camera stays disabled and the texture unassigned until the movie reports it is
            // ready, so nothing is drawn before then.
            if (_movieTexture != null && _movieTexture.isReadyToPlay)
            {
                Camera camera = this.GetComponent<Camera>();
                camera.enabled = true;
                background.texture = _movieTexture;
                
                Transform video = this.GetComponent<Transform>();
                video.position = new Vector3(0.5f, 0.5f, 0f);
                
                _movieTexture.Play();
                _audioSource.Play();
                _playing = true;
            }
        }

        if (_playing)
        {
            if (!_movieTexture.isPlaying)
            {
                StopPlaying();
            }
        }

        if (Input.GetMouseButtonDown(0) || Input.GetKeyDown(KeyCode.Escape))
        {
            // Clicks and Escape do not skip the intro while a message is showing. StopPlaying
            // ignores any repeat call once playback has stopped.
            if (!_messageManager.IsMessageShowing())
            {
                StopPlaying();
            }
        }
    }

    IEnumerator Wait(float duration)
    {
        yield return new WaitForSeconds(duration);
        StopPlaying();
    }

    /// <summary>
    /// Only prepares playback. The Update loop starts the movie and audio later, once the texture
    /// is ready.
    /// </summary>
    public void Play(string url, Action finishedCallback = null)
    {
        _finishedCallback = finishedCallback;
        _audioSource = this.GetComponent<AudioSource>();
       
        _audioSource.clip = _movieTexture.audioClip;
    }

    private void StopPlaying()
    {
        // Returning early makes repeated stops harmless and keeps the callback from running twice.
        if (!_playing)
        {
            return;
        }

        if (_audioSource != null)
        {
            _audioSource.Stop();
            _audioSource = null;
        }

        if (_movieTexture != null)
        {
            _movieTexture.Stop();
            _movieTexture = null;
            Destroy(this.gameObject);
        }

        if (_finishedCallback != null)
        {
            // The callback is cleared after it runs, so a later stop cannot run it again.
            _finishedCallback();
            _finishedCallback = null;
        }

        _playing = false;
    }
}
