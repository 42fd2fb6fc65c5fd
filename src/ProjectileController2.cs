/*
 * Moves a projectile object in a straight line to Target at Speed, and when the tween finishes it
 * reports its index and object through ImpactCallback.
 */
using UnityEngine;
using System;

public class ProjectileController2 : MonoBehaviour {
    public float Speed = 1.0f;
    public Vector3 Target;
    public string ImpactAudioClip;
    public float ImpactAudioTimeLimit = 0.1f;
    public float ImpactAudioClipVolume = 1.0f;

    public bool isCritical = false;
    public Action<int, GameObject> ImpactCallback;
    public GameObject CriticalEffect;

    private GameObject criticalInstance = null;
    private int projectileInd = -1;

    public void Fire(int projectileIndex = -1) {
        projectileInd = projectileIndex;
        iTweeniGUI.MoveTo(this.gameObject, iTweeniGUI.Hash("name", "projectile_", "position", Target, "speed", Speed, "oncomplete", "OnImpact",
            "easetype", iTweeniGUI.EaseType.linear));
    }

    void OnImpact() {
        if (ImpactCallback != null) {
            ImpactCallback(projectileInd, this.gameObject);
            // Removes only this component, not the projectile object, which the callback's owner
            // releases; without a callback the component stays.
            Destroy(this);
        }
    }
}
