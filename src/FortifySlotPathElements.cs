/*
 * Holds five serialized path entries, each with a path image and a highlight image, and lets
 * callers switch highlights by index and count how many are visible. A highlight's state lives
 * only in its image's enabled flag.
 */
using System;
using UnityEngine;
using iGUI;

public class FortifySlotPathElements : Elements, ILoggable
{
    [SerializeField] private Path _path1;
    [SerializeField] private Path _path2;
    [SerializeField] private Path _path3;
    [SerializeField] private Path _path4;
    [SerializeField] private Path _path5;

    public void HideAllHighlights()
    {
        _path1.ToggleHighlight( false );
        _path2.ToggleHighlight( false );
        _path3.ToggleHighlight( false );
        _path4.ToggleHighlight( false );
        _path5.ToggleHighlight( false );
    }

    /// <summary>
    /// Indices 0 to 4 map to _path1 through _path5, and any other value logs an error and changes
    /// nothing.
    /// </summary>
    public void ToggleHighlight(int index, bool show)
    {
        switch( index )
        {
            case 0:
                _path1.ToggleHighlight( show );
                break;
            case 1:
                _path2.ToggleHighlight( show );
                break;
            case 2:
                _path3.ToggleHighlight( show );
                break;
            case 3:
                _path4.ToggleHighlight( show );
                break;
            case 4:
                _path5.ToggleHighlight( show );
                break;
            default:
                this.LogError("Don't know what to do with index " + index);
                break;
        }
    }

    public int NumberOfVisibleHighlights
    {
        get
        {
            // Adds one for each path whose highlight image is enabled. For example, highlights
            // shown on indices 0 and 3 give 2.
            return ( ( _path1.HighlightIsVisible ? 1 : 0 ) +
                     ( _path2.HighlightIsVisible ? 1 : 0 ) +
                     ( _path3.HighlightIsVisible ? 1 : 0 ) +
                     ( _path4.HighlightIsVisible ? 1 : 0 ) +
                     ( _path5.HighlightIsVisible ? 1 : 0 ) );
        }
    }

    [Serializable]
    private class Path
    {
        [SerializeField] private iGUIImage _path;
        [SerializeField] private iGUIImage _highlight;
        [SerializeField] private bool _showHighlight;
         
        public void ToggleHighlight(bool showHighlight)
        {
            _highlight.setEnabled( showHighlight );
        }

        public bool HighlightIsVisible
        {
            // Reads the image's enabled flag, so a setEnabled call made elsewhere on the highlight
            // image also counts.
            get { return _highlight.enabled; }
        }
    }
}
