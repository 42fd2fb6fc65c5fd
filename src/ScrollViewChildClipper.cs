using UnityEngine;
using iGUI;

/// <summary>
/// Hides a list or scroll-view entry and deactivates its children while it is out of view, and
/// shows it again when it scrolls back in.
/// </summary>
public class ScrollViewChildClipper : MonoBehaviour
{
    public iGUIContainer ScrollViewChild;

    private iGUIRoot _relevantRoot;
    private IExposedBeforeDraw _registeredScrollWidget;

    void Start()
    {
        _relevantRoot = ScrollViewChild.root;
        ConfigureForiGUIListBoxExposedBeforeDraw();
    }

    void OnDestroy()
    {
        if (_registeredScrollWidget != null)
        {
            _registeredScrollWidget.OnBeforeDraw -= OnBeforeDraw;
            _registeredScrollWidget = null;
        }
    }

    private void ConfigureForiGUIListBoxExposedBeforeDraw()
    {
        if (ScrollViewChild != null && ScrollViewChild.container != null)
        {
            IExposedBeforeDraw newRegisteredWidget = ScrollViewChild.container as IExposedBeforeDraw;
            if (newRegisteredWidget != null)
            {
                // The new handler is subscribed before the old one is removed, so the widget stays
                // hooked up even when the new and old widget are the same object.
                newRegisteredWidget.OnBeforeDraw += OnBeforeDraw;

                if (_registeredScrollWidget != null)
                {
                    _registeredScrollWidget.OnBeforeDraw -= OnBeforeDraw;
                }

                _registeredScrollWidget = newRegisteredWidget;
            }
        }
    }

    private void OnBeforeDraw()
    {
        CheckVisibility();
    }

    /// <summary>
    /// If the container raises OnBeforeDraw, clipping runs from that event and Update only tracks
    /// root changes; otherwise Update does the check each frame.
    /// </summary>
    void Update()
    {
        //UberSafeguard just in case _relevantRoot ever does equal iGUIRoot.instance because of callback ordering 
        if (ScrollViewChild.root != iGUIRoot.instance)
        {
            // Forces the root to the current iGUIRoot instance, so the change check below always
            // compares against the live root.
            ScrollViewChild.root = iGUIRoot.instance;
        }
        
        //handle any changing of roots, and fully reconfigure it. 
        if (_relevantRoot != ScrollViewChild.root)
        {
            _relevantRoot = ScrollViewChild.root;
            // A new root can bring a new container, so the before-draw subscription is rebuilt.
            ConfigureForiGUIListBoxExposedBeforeDraw();
        }

        if (_registeredScrollWidget != null)
        {
            //skip the update, we're using the event to clip now
            return;
        }       
        CheckVisibility();
    }

    private void CheckVisibility()
    {
        // Nothing is drawn under a disabled root, so visibility is left as it is.
        if (_relevantRoot.enabled == false)
            return;

        // Get icon position
        Vector2 scrollPosition;
        iGUIElement parent = ScrollViewChild.container;
        if(parent is iGUIListBox)
        {
            scrollPosition = (parent as iGUIListBox).getScrollPosition();
        }
        else if(parent is iGUIScrollView)
        {
            scrollPosition = (parent as iGUIScrollView).scrollPosition;
        }
        else 
        {
            //unsupported ScrollViewChild! Just return out.  
            return;
        }

        //This fixes the last refresh (wins or losses are stored separately and the loss
        //window stays open after refresh) so it snaps like it should. 
        //Should really be a better fix. 
        if (_registeredScrollWidget != null)
        {
            Rect scrollArea = _registeredScrollWidget.GetScrollArea();
            // Clamps the scroll position to the scroll area height so a stale, too-large position
            // cannot hide every entry.
            if (scrollPosition.y > scrollArea.height)
            {
                scrollPosition.y = scrollArea.height;
            }

        }
        
        if (scrollPosition.y < 0)
        {
            scrollPosition.y = 0;
        }           
        
        float localY = ScrollViewChild.rect.y;
        float localLowerY = ScrollViewChild.rect.y + ScrollViewChild.rect.height;
        
        // Take into account element's position
        // Example:  1024 < 4000 && 4000 < 3000 +  1024?  So if our lower position is less than the top of the scroll view rect, and our top position is less than the scroll view rect + the height of the scroll view, we're in view.  
        bool visible = scrollPosition.y - parent.rect.height < localLowerY && localY < scrollPosition.y + parent.rect.height;

        // Disable
        if (ScrollViewChild.enabled && !visible)
        {
            ScrollViewChild.enabled = false;
            // The flag and the children change together only when visibility flips, so the
            // children are not toggled every frame.
            ScrollViewChild.gameObject.SetChildrenActive(false);
        }
        // Enable
        else if (!ScrollViewChild.enabled && visible)
        {
            ScrollViewChild.gameObject.SetChildrenActive(true);
            ScrollViewChild.enabled = true;
        }
    }
}
