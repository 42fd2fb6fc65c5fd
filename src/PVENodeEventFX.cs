using UnityEngine;

/// <summary>
/// The event marker on a map node: shown while the node is on an event, until EndTime (UTC
/// seconds), when it hides itself.
/// </summary>
public class PVENodeEventFX : MonoBehaviour
{
    public long EndTime;

    void Update()
    {
        if (EndTime > 0 && TimeUtil.CurrentTimestamp() >= EndTime)
        {
            gameObject.SetActive(false);
        }
    }

    public void Reset()
    {
        EndTime = 0;
    }
}
