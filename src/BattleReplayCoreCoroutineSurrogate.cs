using UnityEngine;

/// <summary>
/// Hidden behaviour that runs the coroutines of the replay core, which is a plain class.
/// </summary>
public class BattleReplayCoreCoroutineSurrogate : MonoBehaviour
{
}
