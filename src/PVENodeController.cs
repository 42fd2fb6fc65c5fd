using System.Collections;
using UnityEngine;

/// <summary>
/// The script on a map node's art: shows the node's status (locked, unlocked, defeated, mastered)
/// and plays the unlock progression and the boss lock animations.
/// </summary>
public class PVENodeController : MonoBehaviour
{
    private MapNodeStatus _status = MapNodeStatus.Locked;
    private bool _isGrind;
    private bool _isNexusNode;
    private GameObject _progressionVfx;

    public bool IsUnlocked
    {
        get { return _status != MapNodeStatus.Locked; }
    }

    public bool IsMastered
    {
        get { return _status == MapNodeStatus.Mastered; }
    }

    public bool IsGrind
    {
        get { return _isGrind; }
    }

    public bool IsNexusNode
    {
        get { return _isNexusNode; }
    }

    /// <summary>
    /// Takes the node's status; with playAnimation a newly unlocked node plays its progression at
    /// once.
    /// </summary>
    public void SetState(IQuestMapNodeDO node, bool playAnimation, bool isNexusNode)
    {
        _status = node.CurrentStatus;
        _isGrind = node.IsGrindNode;
        _isNexusNode = isNexusNode;
        if (playAnimation && IsUnlocked)
        {
            DoProgressionAnimation(0f, null);
        }
    }

    /// <summary>
    /// After the delay, puts the unlock effect (when one is given) on the node.
    /// </summary>
    public void DoProgressionAnimation(float delay, ResourceHandle unlockVfx)
    {
        StartCoroutine(ProgressionAnimation(delay, unlockVfx));
    }

    private IEnumerator ProgressionAnimation(float delay, ResourceHandle unlockVfx)
    {
        if (delay > 0f)
        {
            yield return new WaitForSeconds(delay);
        }
        if (unlockVfx != null)
        {
            _progressionVfx = unlockVfx.Get() as GameObject;
            if (_progressionVfx != null)
            {
                _progressionVfx.transform.position = transform.position;
                _progressionVfx.SetActive(true);
            }
        }
    }

    public void StopProgressionAnimation(ResourceHandle unlockVfx)
    {
        StopAllCoroutines();
        if (_progressionVfx != null)
        {
            _progressionVfx.SetActive(false);
            _progressionVfx = null;
        }
    }

    /// <summary>
    /// Shakes the boss node to show it is locked until the map's other nodes are beaten.
    /// </summary>
    public void BossLockAnimation(float duration)
    {
        iTweeniGUI.ShakePosition(gameObject, new Vector3(0.1f, 0f, 0f), duration);
    }
}
