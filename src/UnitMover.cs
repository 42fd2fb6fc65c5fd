using UnityEngine;

/// <summary>
/// Lazily created singleton that caches the position of the object named "BattleStage" once, when
/// it is first created.
/// </summary>
public class UnitMover
{
    private const float UNIT_SPEED_MULTIPLIER = 75f;
    private const float VECTOR3_DISTANCE_FP_ZERO_THRESHOLD = 0.001f;
    private const float UNIT_MOVE_TARGET_THRESHOLD = 3f;
    private const float UNIT_MOVE_HOP_UP_MIDDLE_FRACTION = .50f;
    private const float UNIT_MOVE_HOP_UP_MULTIPLIER = 2f;
    private const float PROJECTILE_SPEED_MULTIPLIER = 1f;
    private const float PI = 3.14159f;
    private static UnitMover movementUtil;
    private static Vector3 unitStagePosition;

    private UnitMover()
    {
        // Throws if no "BattleStage" object exists when the first instance is made; the cached
        // position is never refreshed afterwards.
        unitStagePosition = GameObject.Find("BattleStage").transform.position;
    }

    public static UnitMover GetInstance()
    {
        if (movementUtil == null)
        {
            movementUtil = new UnitMover();
        }
        return movementUtil;
    }

    /// <summary>
    /// Moves the unit to location.
    /// </summary>
    /// <returns><c>true</c>, if unit was moved to target location, <c>false</c> otherwise.</returns>
    /// <param name="gameObject">Game object.</param>
    /// <param name="targetLocation">Target location.</param>
    /// <param name="speed">Speed.</param>
    /// <param name="startingPosition">Starting position.</param>
    public bool MoveToLocation(GameObject gameObject, Vector3 targetLocation, float speed, Vector3 startingPosition)
    {
        var thisTransform = gameObject.transform;
        Vector3 currentPosition = thisTransform.position;
        // Distance is measured on the horizontal plane only, so the hop height added each frame
        // does not count toward reaching the target.
        currentPosition.y = startingPosition.y;
        targetLocation.y = startingPosition.y;
        float distanceToTarget = Vector3.Distance(currentPosition, targetLocation);
        // Within the threshold the unit snaps exactly onto the target, dropping any hop height,
        // and reports arrival.
        if (distanceToTarget < VECTOR3_DISTANCE_FP_ZERO_THRESHOLD)
        { // If we are almost at the target make sure we are subsequently exactly at the target.
            gameObject.transform.position = targetLocation;
            return true;
        }

        Vector3 newOrientation = Vector3.Lerp(currentPosition, targetLocation, GetMoveToLocationInterpolationFraction(distanceToTarget));

        thisTransform.position = CalculateHopVector(newOrientation, startingPosition); // include "hopping" as we move towards target

        // Reports arrival once within 3 units, before the unit has actually stopped; callers that
        // keep calling let it keep easing in.
        return distanceToTarget < UNIT_MOVE_TARGET_THRESHOLD;
    }


    /// <summary>
    /// Closer targets get a larger fraction, so motion slows less near the end. Example: at
    /// distance 2.5, (0.07 + 0.1) * 75 * 0.016 is about 0.2 of the remaining gap per 60 fps frame.
    /// </summary>
    private float GetMoveToLocationInterpolationFraction(float distanceToTarget)
    {
        
        float movementFraction = 0.07f + 
        (distanceToTarget > 3f ? 0.05f 
        : (distanceToTarget > 2f ? 0.1f
        : (distanceToTarget > 0.15f ? 0.25f
        : 0.5f)));

        // Scaled by frame time, so the result can exceed 1 on a long frame and Lerp then clamps to
        // the target.
        return movementFraction * UNIT_SPEED_MULTIPLIER * Time.deltaTime;
    }

    /// <summary>
    /// Hop height depends on how far the unit has travelled relative to its start's distance from
    /// the stage, not on the target distance.
    /// </summary>
    private Vector3 CalculateHopVector(Vector3 currentPosition, Vector3 startingPosition)
    {
        float originalDistance = Vector3.Distance(startingPosition, unitStagePosition);
        float currentDistance = Vector3.Distance(startingPosition, currentPosition); // slightly expensive to do every frame;
        // Guards the division when the start position equals the stage position; the hop then
        // stays at the first-half curve value for zero.
        float distanceFraction = originalDistance > 0 ? currentDistance/originalDistance : 0;
        // The first half rises with the easing curve over a doubled fraction, and the second half
        // follows sin(pi * f), which is 1 at f = 0.5 and 0 at f = 1.
        float additionalHop =  distanceFraction < UNIT_MOVE_HOP_UP_MIDDLE_FRACTION ? Easing.QuadraticEase(distanceFraction*2f) : Mathf.Sin(distanceFraction * PI);
        currentPosition.y = startingPosition.y + additionalHop;

        return currentPosition;
    }

    /// <summary>
    /// A move function that moves the object constantly towards the target
    /// until it is equal.
    /// </summary>
    /// <param name="gameObject">Game object.</param>
    /// <param name="targetLocation">Target location vector.</param>
    public bool SimpleMove(GameObject gameObject, Vector3 targetLocation, float speed)
    {
        float distance = Vector3.Distance(gameObject.transform.position, targetLocation);
        
        if (distance == 0) 
        {
            return true;
        }

        // Turning to face the target first makes the forward translation head straight for it.
        gameObject.transform.LookAt(targetLocation);
        gameObject.transform.Translate(Vector3.forward * speed * Time.deltaTime * PROJECTILE_SPEED_MULTIPLIER);

        float newDistance = Vector3.Distance(gameObject.transform.position, targetLocation);
        // If this step did not bring the object closer, it has overshot, so it snaps to the target
        // to stop it bouncing past.
        if (newDistance >= distance || distance < VECTOR3_DISTANCE_FP_ZERO_THRESHOLD) 
        { // sometimes when units are close to target we will oscillate between above and below target; this will correct that.
            gameObject.transform.position = targetLocation;
            return true;
        }

        return false;
    }

    /// <summary>
    /// Moves to location with the velocity decreasing along it's path.
    /// </summary>
    /// <returns><c>true</c>, if to location was moved, <c>false</c> otherwise.</returns>
    /// <param name="gameObject">Game object.</param>
    /// <param name="targetLocation">Target location.</param>
    /// <param name="speed">Speed.</param>
    [System.Obsolete("This method is OBSOLETE, as I'm currently standardizing it to MoveToLocation")]
    public bool MoveToLocationOld(GameObject gameObject, Vector3 targetLocation, float speed, Vector3 startingPosition)
    {
        Vector3 currentPosition = gameObject.transform.position;
        currentPosition.y = startingPosition.y;
        targetLocation.y = startingPosition.y;
        float distanceToTarget = Vector3.Distance(currentPosition, targetLocation);
        
        if (distanceToTarget == 0) 
        {
            return true;
        }
        float additionalSpeed;
        float movementFraction = 0.07f;
        if(distanceToTarget <= 0.15f)
        {
            additionalSpeed = 0.5f;
        }
        else
        {
            additionalSpeed = 0.25f;
        }

        if(distanceToTarget > 3f)
        {
            additionalSpeed = 0.05f;
        }
        else if(distanceToTarget > 2f)
        {
            additionalSpeed = 0.1f;
        }
        movementFraction = additionalSpeed + movementFraction;

        gameObject.transform.position = Vector3.Lerp(currentPosition, targetLocation, movementFraction * 45f * Time.deltaTime);
        float newDistance = Vector3.Distance(gameObject.transform.position, targetLocation);
        gameObject.transform.position = IncludeHopInY(gameObject, ref startingPosition); // include "hopping" as we move towards target

        if(newDistance >= distanceToTarget || distanceToTarget < VECTOR3_DISTANCE_FP_ZERO_THRESHOLD)
        { // sometimes when units are close to target we will oscillate between above and below target; this will correct that.
            gameObject.transform.position = targetLocation;
        }
        else if( newDistance >= distanceToTarget || distanceToTarget < 3f)
        {
            return true;
        }

        return false;
    }

    private static Vector3 IncludeHopInY(GameObject gameObject, ref Vector3 startingPosition)
    {
        Vector3 currentPosition =  gameObject.transform.position;
        float originalDistance = Vector3.Distance(startingPosition, unitStagePosition);
        float currentDistance = Vector3.Distance(startingPosition, currentPosition);
        // No zero guard here, so a start at the stage position makes this 0/0 and the height
        // becomes NaN.
        float distanceFraction = currentDistance/originalDistance;

        if(distanceFraction < UNIT_MOVE_HOP_UP_MIDDLE_FRACTION)
        {
            currentPosition.y = startingPosition.y + Easing.QuadraticEase(distanceFraction*2f);
        }
        else
        {
            currentPosition.y = startingPosition.y + Mathf.Sin(distanceFraction * 3.14159f);
        }
        
        return currentPosition;
    }
}
