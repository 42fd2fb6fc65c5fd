using UnityEngine;

/// <summary>
/// Data a battle environment carries for its scene: the ambient sound played while it is shown.
/// </summary>
public class BattleEnvironmentData : MonoBehaviour
{
    public AudioClip AmbientAudioClip;
}
