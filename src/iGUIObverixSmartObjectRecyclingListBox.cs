using System.Collections.Generic;
using UnityEngine;
using iGUI;

/**
 * Recycling listbox that can work with Unity Pool Manager through the use of SmartObject's.
 * 
 * Unlike the stock recycling listbox, this class properly cleans up the state of its elements and allows for finite scrolling.
 * Additionally, this class will error out when called without an active element pool. 
 * */
public class iGUIObverixSmartObjectRecyclingListBox : iGUIRecyclingListBox
{
    public List<Elements> SetupForFiniteScrolling(SmartObjectPool pool, ScrollRegionFirstIndexChanged indexChangedCallback, int paddingEntryCount, int maximumNumberOfEntries)
    {
        return SetupListBox(pool, indexChangedCallback, paddingEntryCount,
            maximumNumberOfEntries, false);
    }

    public List<Elements> SetupForInfiniteScrolling(SmartObjectPool pool, ScrollRegionFirstIndexChanged indexChangedCallback, int paddingEntryCount, int maximumNumberOfEntries)
    {
        return SetupListBox(pool, indexChangedCallback, paddingEntryCount,
            maximumNumberOfEntries, true);
    }

    private List<Elements> SetupListBox(SmartObjectPool pool, ScrollRegionFirstIndexChanged indexChangedCallback, int paddingEntryCount, int maximumNumberOfEntries, bool infiniteScrolling)
    {
        List<Elements> loadedElements = new List<Elements>();

        // One element is pushed first so the scroll area can be measured with a real entry.
        GameObject instance = pool.GetElement();
        Elements monoElements = SmartObjectUtil.PushListItemWithAllocatedElement<Elements>(this, instance, -2);
        monoElements.gameObject.SetChildrenActive(true);
        loadedElements.Add(monoElements);

        //trying to fix up our positioning so we get a proper scroll region.
        refreshRect();

        //compute how many things we need 
        Rect mainRect = rect;
        Rect scrollRegion = GetScrollArea();
        // Number of entries that fit one view height. For example, a rect of 500 and an entry of
        // 120 give ceil(4.17) = 5.
        int entriesToFillScrollview = Mathf.CeilToInt(mainRect.height / scrollRegion.height);

        //generate enough items to fill a single screenful + the padding entries at the top and bottom.
        int entriesToGenerate = entriesToFillScrollview + (paddingEntryCount * 2);
        
        // Never creates more elements than there are entries. With 5 entries visible and padding
        // 3, 11 are wanted; with 7 entries in the data, only 7 are made.
        if(entriesToGenerate > maximumNumberOfEntries)
        {
            entriesToGenerate = maximumNumberOfEntries;
        }

        // Starts at 1 because the measuring element is already in the list.
        for (int i = 1; i < entriesToGenerate; i++)
        {
            instance = pool.GetElement();
            monoElements = SmartObjectUtil.PushListItemWithAllocatedElement<Elements>(this, instance, -2);
            monoElements.gameObject.SetChildrenActive(true);
            loadedElements.Add(monoElements);
        }

        if(infiniteScrolling)
        {
            setupVirtualScrollRegionForInfiniteScrolling(indexChangedCallback);
        }
        else
        {
            setupVirtualScrollRegionForFiniteScrolling(maximumNumberOfEntries, indexChangedCallback);
        }

        return loadedElements;
    }
}
