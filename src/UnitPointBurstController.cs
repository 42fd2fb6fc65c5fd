/*
 * Shows floating feedback over units. Each CreatePointBurst overload fills a caller-supplied
 * PointBurstSmartElements with an icon or coloured text and places its container at a screen
 * point. It then starts a coroutine that moves the container to a randomly offset, clamped target
 * and hands the elements to the cleanup callback afterwards. The GameObject overloads aim at a
 * point above the target's pivot, raised by half the height of its first SkinnedMeshRenderer's
 * bounds, convert it to screen space and call the Vector3 overloads. ShowPointBurst calls the
 * cleanup callback unconditionally, so SetCleanupCallback must be called before any burst
 * finishes.
 */
using UnityEngine;
using iGUI;
using System.Collections;

public class UnitPointBurstController : MonoBehaviour
{
    /// <summary>
    /// Both waits start together with the move. Icons move for 0.25 s and are handed to cleanup
    /// after 0.75 s; text moves for 1 s and is handed to cleanup after 1.25 s.
    /// </summary>
    const float ICON_POINT_BURST_DURATION = 0.75f;
    const float ICON_POINT_BURST_MOVE_TIME = 0.25f;

    const float TEXT_POINT_BURST_DURATION = 1.25f;
    const float TEXT_POINT_BURST_MOVE_TIME = 1f;

    /// <summary>
    /// Receives each set of elements when its display time ends, returning them to the caller.
    /// </summary>
    System.Action<PointBurstSmartElements> CleanupPointBurst;

    public enum StatusIcon
    {
        BuffInit,
        DebuffInit,
        BuffPwr,
        DebuffPwr,
        DebuffStun
    };

    /// <summary>
    /// Random ranges, in GUI pixels, for the target offset. Each x pair has equal bounds, so those
    /// offsets are fixed: 0 for text and 50 for icons. The y offset varies from 30 to 50.
    /// </summary>
    const float MIN_Y_BOUNDS = 30;
    const float MAX_Y_BOUNDS = 50;

    const float MIN_X_BOUNDS = 0;
    const float MAX_X_BOUNDS = 0;


    const float MIN_X_BOUNDS_ICON = 50;
    const float MAX_X_BOUNDS_ICON = 50;

    /// <summary>
    /// Lower clamp for the target's x and y. The upper clamps are the GUI root's width and height.
    /// </summary>
    const float MIN_SCREENSPACE_CLAMP = 2.1f;

    const float Y_OFFSET = -25;
    const float X_OFFSET = 0;

    const float CRIT_SCALE_DURATION = 0.45f;

    /// <summary>
    /// When injection has not filled this field, each use asks Injector.Instance for a
    /// CoroutineCreator instead.
    /// </summary>
    [Inject]
    private CoroutineCreator _coroutineCreator;

    public void SetCleanupCallback(System.Action<PointBurstSmartElements> cleanup)
    {
        CleanupPointBurst = cleanup;
    }

    [System.Obsolete("Use Texture2D version instead")]
    public void CreatePointBurst(GameObject targetObject, PointBurstSmartElements pbElements, StatusIcon icon,float yOffset = Y_OFFSET, float xOffset = X_OFFSET)
    {

        // bounds.extents.y is half the renderer's world height. For a pivot at y 0 and a mesh 2
        // units tall, this aims at y 1.
        Vector3 screenPos = Camera.main.WorldToScreenPoint(new Vector3(targetObject.transform.position.x, targetObject.GetComponentInChildren<SkinnedMeshRenderer>().bounds.extents.y + targetObject.transform.position.y, targetObject.transform.position.z));

        CreatePointBurst(screenPos, pbElements, icon, yOffset, xOffset);
    }

    [System.Obsolete("Use Texture2D version instead")]
    public void CreatePointBurst(Vector3 screenPos, PointBurstSmartElements pbElements, StatusIcon icon, float yOffset = Y_OFFSET, float xOffset = X_OFFSET)
    {
        pbElements.pointBurstContainer.setEnabled(true);

        switch (icon)
        {
            case StatusIcon.BuffPwr:
                pbElements.buffStr.setEnabled(true);
                break;
            case StatusIcon.DebuffPwr:
                pbElements.debuffStr.setEnabled(true);
                break;
            case StatusIcon.BuffInit:
                pbElements.buffInit.setEnabled(true);
                break;
            case StatusIcon.DebuffInit:
                pbElements.debuffInit.setEnabled(true);
                break;
            case StatusIcon.DebuffStun:
                pbElements.debuffStun.setEnabled(true);
                break;
        }

        PositionAndStartIconPointBurst(screenPos, pbElements, yOffset, xOffset);
    }

    public void CreatePointBurst(GameObject targetObject, PointBurstSmartElements pbElements, Texture2D icon, float yOffset = Y_OFFSET, float xOffset = X_OFFSET)
    {
        Vector3 screenPos = Camera.main.WorldToScreenPoint(new Vector3(targetObject.transform.position.x, targetObject.GetComponentInChildren<SkinnedMeshRenderer>().bounds.extents.y + targetObject.transform.position.y, targetObject.transform.position.z));

        CreatePointBurst(screenPos, pbElements, icon, yOffset, xOffset);
    }

    public void CreatePointBurst(Vector3 screenPos, PointBurstSmartElements pbElements, Texture2D icon, float yOffset = Y_OFFSET, float xOffset = X_OFFSET)
    {
        pbElements.pointBurstContainer.setEnabled(true);
        pbElements.OtherIcon.image = icon;
        pbElements.OtherIcon.setEnabled(true);

        PositionAndStartIconPointBurst(screenPos, pbElements, yOffset, xOffset);
    }

    void PositionAndStartIconPointBurst(Vector3 screenPos, PointBurstSmartElements pbElements, float yOffset = Y_OFFSET, float xOffset = X_OFFSET)
    {
        // Screen space counts y up from the bottom while the GUI counts down from the top, so y is
        // flipped using Screen.height. For example, screen y 200 on an 800-pixel screen with the
        // default offset of -25 gives a GUI y of 575.
        pbElements.pointBurstContainer.setPosition(new Vector2(xOffset + screenPos.x, yOffset + Screen.height - screenPos.y));

        Rect targetRect = new Rect();

        // The new Rect is overwritten at once. The target starts from the container's current
        // rect, so only x and y change.
        targetRect = pbElements.pointBurstContainer.rect;
        // Subtracting moves the icon 30 to 50 pixels up. Because both x bounds are 50, it also
        // moves exactly 50 pixels left.
        targetRect.y -= Random.Range(MIN_Y_BOUNDS, MAX_Y_BOUNDS);
        targetRect.x -= Random.Range(MIN_X_BOUNDS_ICON, MAX_X_BOUNDS_ICON);

        targetRect.y = Mathf.Clamp(targetRect.y, MIN_SCREENSPACE_CLAMP, iGUIRoot.screenHeight);
        targetRect.x = Mathf.Clamp(targetRect.x, MIN_SCREENSPACE_CLAMP, iGUIRoot.screenWidth);
        (_coroutineCreator??Injector.Instance.Get<CoroutineCreator>()).StartCoroutine(ShowPointBurst(pbElements, targetRect, ICON_POINT_BURST_MOVE_TIME, ICON_POINT_BURST_DURATION));

    }

    public void CreatePointBurst(GameObject targetObject, PointBurstSmartElements pbElements, string text, Color color, bool crit = false, bool factionOffset = false, float yOffset = Y_OFFSET, float xOffset = X_OFFSET)
    {
        Vector3 screenPos = Camera.main.WorldToScreenPoint(new Vector3(targetObject.transform.position.x, targetObject.GetComponentInChildren<SkinnedMeshRenderer>().bounds.extents.y + targetObject.transform.position.y, targetObject.transform.position.z));

        CreatePointBurst(screenPos, pbElements, text, color, crit, factionOffset, yOffset, xOffset);
    }

    public void CreatePointBurst(Vector3 screenPos, PointBurstSmartElements pbElements, string text, Color color, bool crit = false , bool factionOffset = false, float yOffset = Y_OFFSET, float xOffset = X_OFFSET)
    {
        pbElements.pointBurstContainer.setEnabled(true);
        pbElements.pointBurstLabel.label.text = text;
        pbElements.pointBurstLabel.labelColor = color;

        if (crit)
        {
            // Critical hits also call scaleTo with 2.5 and the 0.45 s crit duration, alongside the
            // move.
            pbElements.pointBurstContainer.scaleTo(2.5f, CRIT_SCALE_DURATION);
        }

        pbElements.pointBurstContainer.setPosition(new Vector2(xOffset + screenPos.x, yOffset + Screen.height - screenPos.y));

        Rect targetRect = new Rect();

        targetRect = pbElements.pointBurstContainer.rect;
        targetRect.y -= Random.Range(MIN_Y_BOUNDS, MAX_Y_BOUNDS);

		if(factionOffset)
		{
			// Random.Range(100f, 100f) always yields 100, so faction bursts shift 100 pixels
			// right. Other bursts use the zero x range and keep their x.
			targetRect.x += Random.Range(100f, 100f);
		}
		else
		{
        targetRect.x += Random.Range(MIN_X_BOUNDS, MAX_X_BOUNDS);
		}

        targetRect.y = Mathf.Clamp(targetRect.y, MIN_SCREENSPACE_CLAMP, iGUIRoot.screenHeight);
        targetRect.x = Mathf.Clamp(targetRect.x, MIN_SCREENSPACE_CLAMP, iGUIRoot.screenWidth);

        (_coroutineCreator??Injector.Instance.Get<CoroutineCreator>()).StartCoroutine(ShowPointBurst(pbElements, targetRect, TEXT_POINT_BURST_MOVE_TIME, TEXT_POINT_BURST_DURATION));
    }

    /// <summary>
    /// Runs on the CoroutineCreator's object rather than this component, so deactivating or
    /// destroying this object does not stop it.
    /// </summary>
    IEnumerator ShowPointBurst(PointBurstSmartElements pbElements, Rect targetRect, float moveTime, float duration)
    {
        // The coroutine does not wait for moveTo to finish. It waits for the full duration, which
        // is longer than the move time.
        pbElements.pointBurstContainer.moveTo(pbElements.pointBurstContainer.rect, targetRect, moveTime);
        yield return new WaitForSeconds(duration);
        CleanupPointBurst(pbElements);
    }
}
