/*
 * Swaps a unit's skinned mesh to a grey semi-transparent placeholder material at start. Once the
 * shared container is available, it applies the real texture to the placeholder and fades the
 * placeholder's blend, transparency and fade values to zero. It then restores the original
 * material carrying that texture. The container comes either directly from UnitSharedController or
 * through its one-shot loaded callback.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[ExecuteInEditMode]
public class UnitTextureController : MonoBehaviour, ILoggable {
    public string UnitTexture;
    public float FadeInTime = 0.3f;
    /// <summary>
    /// The mesh's own material, saved before the placeholder replaces it and restored at the end of
    /// the fade.
    /// </summary>
    private Material meshMaterial;

    private UnitSharedController unitSharedController;
    private SkinnedMeshRenderer meshRenderer;

    private void Start() {
        LoadTextureInPlayMode();
    }

    public void ApplyTextureFromContainer(UnitSharedContainer container) {
        StartCoroutine(FadeIn(container));
    }

    private IEnumerator FadeIn(UnitSharedContainer container) {
        Texture _texture = container.GetTexture(UnitTexture);
        if (_texture == null) {
            this.LogError("[UnitTextureController] Unable to load Unit texture." + this.gameObject.name);
            yield break;
        }

        Material tempMat = meshRenderer.material;
        float currentTime = Time.time;
        float endTime = currentTime + FadeInTime;
        float startBlend = tempMat.GetFloat("_Blend");
        float startTransparency = tempMat.GetFloat("_Transparency");
        float startFade = tempMat.GetFloat("_Fade");
        tempMat.mainTexture = _texture;
        while (currentTime < endTime) {
            // With FadeInTime 0.3 and 0.15 seconds elapsed, normalizedTime is 0.5, so a start
            // _Blend of 0.3 is set to 0.15; a FadeInTime of zero skips the loop entirely.
            float normalizedTime = 1.0f - (endTime - currentTime) / FadeInTime;
            meshRenderer.material.SetFloat("_Blend", startBlend - startBlend * normalizedTime);
            meshRenderer.material.SetFloat("_Transparency", startTransparency - startTransparency * normalizedTime);
            meshRenderer.material.SetFloat("_Fade", startFade - startFade * normalizedTime);
            currentTime = Time.time;
            yield return null;
        }
        // Swapping back drops the placeholder even if the last loop step did not bring its values
        // to zero.
        meshRenderer.material = meshMaterial;
        meshMaterial.mainTexture = _texture;
    }

    private void LoadTextureInPlayMode() {
        unitSharedController = GetComponent<UnitSharedController>();

        // A missing child SkinnedMeshRenderer leaves this null, and the next line then throws.
        meshRenderer = (SkinnedMeshRenderer)transform.GetComponentInChildren(typeof(SkinnedMeshRenderer));
        meshMaterial = meshRenderer.material;
        Material m_temp_material = new Material(Shader.Find("Unlit/SemiTransparent Custom"));
        m_temp_material.SetColor("_Tint", Color.grey);
        m_temp_material.SetFloat("_Blend", 0.3f);
        m_temp_material.SetFloat("_Transparency", 0.3f);
        m_temp_material.SetFloat("_Fade", 0.5f);
        meshRenderer.material = m_temp_material;

        if (unitSharedController == null) {
            this.LogError("[UnitTextureController] No Shared Resource Controller Found on:" + this.gameObject.name);
            return;
        }

        // Covers both orders: a container that is already loaded is applied now, otherwise the
        // texture waits for the loader's callback.
        if (unitSharedController.GetContainer() != null) {
            ApplyTextureFromContainer(unitSharedController.GetContainer());
        } else {
            unitSharedController.SetContainerLoadedCallback(ApplyTextureFromContainer);
        }
    }

    private void OnDestroy() {
        if (!Application.isPlaying) {
            if (meshMaterial != null) {
                meshMaterial.mainTexture = null;
            }
        }
    }
}
