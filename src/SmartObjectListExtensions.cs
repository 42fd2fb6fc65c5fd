using iGUI;
using UnityEngine;

/// <summary>
/// The smart object list calls of SmartObjectUtil in the form the views write them, on the list
/// container itself.
/// </summary>
public static class SmartObjectListExtensions
{
    public static TElements PushListItemWithAllocatedElement<TElements>(this iGUIElement containerElement, GameObject instancedObject = null, int insertIdx = SmartObjectUtil.INSERT_AT_TAIL) where TElements : Elements
    {
        return SmartObjectUtil.PushListItemWithAllocatedElement<TElements>(containerElement, instancedObject, insertIdx);
    }

    public static TElements PushListItemSilent<TElements>(this iGUIElement containerElement, Object listItemPrefab, GameObject instancedObject = null, int insertIdx = SmartObjectUtil.INSERT_AT_TAIL) where TElements : Elements
    {
        return SmartObjectUtil.PushListItemSilent<TElements>(containerElement, listItemPrefab, instancedObject, insertIdx);
    }

    public static void RefreshRectAfterOneFrame(this iGUIElement containerElement)
    {
        SmartObjectUtil.RefreshRectAfterOneFrame(containerElement);
    }
}
