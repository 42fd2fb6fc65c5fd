/*
 * Stages unit models for portrait icon capture: Awake lines up each active child of the models
 * root along world X, charSpacing apart, stops their action and character components, freezes
 * animators and swaps skinned meshes to a matcap shader. This object's transform is the capture
 * cube, stepped by charSpacing to frame one unit at a time, and currentUnitIndex must stay in step
 * with it through navigation and capture. OnGUI buttons and the A/D keys slide between units, and
 * a capture run advances one unit per Update frame. With gameData set, units also get faction and
 * rarity data that choose the shown background and border layers.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class CaptureCharIcons : MonoBehaviour
{
    /// <summary>
    /// Rarity per prefab name, copied from gameData in UpdateRarities and searched by
    /// ToggleBorderLayer.
    /// </summary>
    List<UnitRarityEntry> m_unitRarities = new List<UnitRarityEntry>();
    /// <summary>
    /// Particle systems from all staged units, simulated once in Awake.
    /// </summary>
    List<ParticleSystem> m_unitParticles = new List<ParticleSystem>();
    /// <summary>
    /// World X distance between staged units, and the step the capture cube moves per unit.
    /// </summary>
    public float charSpacing = 10.0f;
    public float particleSimTime = 10.0f;
    /// <summary>
    /// Number of units staged by RepositionUnit; also the upper bound for currentUnitIndex and the
    /// multiplier for wrap-around offsets.
    /// </summary>
    float m_loadedUnitCount = 0;
    public GameObject portrait_gen_layers;
    public GameObject portrait_faction_prefabs;
    public GameObject portrait_border_prefabs;
    public GameObject modelsForIcons;
    public List<Transform> allUnits = new List<Transform>();
    /// <summary>
    /// Cleaned unit names in the same order as allUnits, since both are appended in the same Awake
    /// loop, so one index addresses both.
    /// </summary>
    List<string> m_unitNames;
    /// <summary>
    /// Public move elements
    /// </summary>
    public Transform iconCaptureCube;
    public GameObject framingCube;
    public Camera iconCam;
    /// <summary>
    /// Awake replaces a component that is zero or above 1024 with 128, e.g. (0, 2048) becomes (128,
    /// 128).
    /// </summary>
    public Vector2 iconDimensions = new Vector2(256, 256);
    public static Vector2 UIArea = new Vector2(0, 0);
    public string newSuffix = "_pt";
    /// <summary>
    /// Cleared in Awake when the camera or the models root is missing; staging is then skipped.
    /// </summary>
    bool READY = true;
    bool captureComplete = false;
    public bool testCapture = true;
    bool running = false;
    string m_characterInfo = string.Empty;

    public Texture matCapTxr;

    public Portrait_Icon_GameData gameData;

    public float portraitTimeScale = 10f;

    Shader m_matCapShader;
    Shader m_VertexLitShader;
    private Material m_material;

    /// <summary>
    /// Values 1 to 5 line up with the digit strings that RarityIntToString maps to the same names.
    /// </summary>
    public enum ICON_RARITY
    {
        Common = 1,
        Uncommon,
        Rare,
        Epic,
        Legendary
    }

    /// <summary>
    /// Pairs a prefab name with its rarity, kept as the digit string from gameData.
    /// </summary>
    public struct UnitRarityEntry
    {
        public string unitName;
        public string unitRarity;

        public UnitRarityEntry(string n, string r)
        {
            unitName = n;
            unitRarity = r;
        }
    }

    void Awake()
    {
        int j = 0;

        // Go ultra high quality so models actually look the way they should
        QualitySettings.SetQualityLevel(QualitySettings.names.Length - 1, true);

        // The capture cube is always this object, whatever was assigned in the inspector.
        iconCaptureCube = gameObject.transform;
        if (iconCam == null)
        {
            READY = false;

        }
        if (modelsForIcons == null)
        {
            modelsForIcons = GameObject.Find("ModelsForIcons");
        }
        if (modelsForIcons == null)
        {
            READY = false;
        }
        if (framingCube == null)
        {
            framingCube = GameObject.Find("FramingCube");
        }
        if (iconDimensions.x == 0 || iconDimensions.x > 1024)
        {
            iconDimensions.x = 128;
        }
        if (iconDimensions.y == 0 || iconDimensions.y > 1024)
        {
            iconDimensions.y = 128;
        }
        m_unitNames = new List<string>();
        framingCube.renderer.enabled = false;
        iconCaptureCube.renderer.enabled = false;
        m_matCapShader = Shader.Find("MatCap/Vertex/Textured Multiply");
        m_VertexLitShader = Shader.Find("VertexLit");
        // Scales game time for the whole scene by portraitTimeScale.
        Time.timeScale = portraitTimeScale;

        if (READY)
        {
            foreach (Transform t in modelsForIcons.transform)
            {
                // Inactive children get no slot, no name and no X offset.
                if (!t.gameObject.activeInHierarchy) { continue; }

                allUnits.Add(t);

                //turn off front end activity and ai
                if (t.GetComponent<UnitActionsController>() != null)
                    t.GetComponent<UnitActionsController>().enabled = false;

                if (t.GetComponent<UnitCharacterBase>() != null)
                    t.GetComponent<UnitCharacterBase>().enabled = false;

                // Must run after allUnits.Add so the name lands at the same index; the k-th active
                // unit, counting from 0, moves k * charSpacing, e.g. the third moves 20 with
                // spacing 10.
                RepositionUnit(t);
                FixUnitShader(t.GetComponentsInChildren<SkinnedMeshRenderer>());

                ParticleSystem[] particles = t.gameObject.GetComponentsInChildren<ParticleSystem>();
                for (j = 0; j < particles.Length; j++)
                {
                    m_unitParticles.Add(particles[j]);
                }

                Animator anim = t.GetComponent<Animator>();

                // Animator speed 0 holds the current pose for the shot.
                if (anim)
                    anim.speed = 0;
            }

            // Runs after all units are gathered, so every effect is advanced particleSimTime
            // seconds and appears already in progress.
            for (j = 0; j < m_unitParticles.Count; j++)
            {
                m_unitParticles[j].Simulate(particleSimTime);
            }

            // Without gameData no unit gets a data component and the rarity list stays empty, so
            // the background layer is not switched and no rarity is found for borders.
            if (gameData != null)
            {
                SetAllUnitFactions();

                UpdateRarities();
            }

            // Shows the layers for index 0, which needs at least one staged unit.
            SetUnitBackground();

        }
        else
        {
            Debug.Log(">>>> FAIL. Improper setup. Make sure IconCaptureCube has CaptureCharIcon component with valid fields.");
        }
    }


    void Start()
    {
    }

    void Update()
    {
        // Captures one portrait per frame while a run is active.
        if (captureComplete != true && running == true)
        {
            CaptureNextPortrait();
        }
        // D steps back and A steps forward, only outside a capture run.
        if (running == false)
        {
            if (Input.GetKeyDown(KeyCode.D))
            {
                SlideToPrevPosition();
            }
            if (Input.GetKeyDown(KeyCode.A))
            {
                SlideToNextPosition();
            }

        }
    }

    void OnGUI()
    {
        if (running == false)
        {
            // A run begins at the current index; return skips the rest of the GUI for this frame.
            if (GUI.Button(new Rect(10, 0, 148, 32), "Take Screenshots"))
            {
                running = true;
                captureComplete = false;
                return;
            }
            if (GUI.Button(new Rect(10, 36, 148, 32), "Take Test Screenshots"))
            {
                running = true;
                captureComplete = false;
                testCapture = true;
                return;
            }
            if (GUI.Button(new Rect(10, 72, 50, 32), "Prev"))
            {
                SlideToPrevPosition();
            }
            if (GUI.Button(new Rect(10 + 52, 72, 50, 32), "Next"))
            {
                SlideToNextPosition();
            }
            // Lets the operator compare the screen aspect ratio with the capture size ratio, e.g.
            // 256 x 256 gives 1 against 1920/1080, about 1.78.
            GUI.Label(new Rect(10, 104, 160, 64), "Capture size: " + iconDimensions.x + " x " + iconDimensions.y + "\n" +
            "Screen size: " + Screen.width + " x " + Screen.height + "\n" +
            "Goal ratio: " + (iconDimensions.x / iconDimensions.y) + "\n" +
            "Current ratio: " + ((float)Screen.width / (float)Screen.height));

            // Refreshed on every GUI event before the info label is drawn.
            UpdateUnitInfoDisplay();
            GUI.Label(new Rect(10, 168, 250, 100), m_characterInfo);

            if (GUI.Button(new Rect(164, 0, 90, 32), "Load All"))
            {
                LoadAllFromMaterials(true);
            }

            if (GUI.Button(new Rect(164 + 90 + 2, 0, 90, 32), "Load Visible"))
            {
                LoadAllFromMaterials(false);
            }
        }
    }

    /// <summary>
    /// Loads all from ICD materials.
    /// </summary>
    private void LoadAllFromMaterials(bool loadAll)
    {
        // GetComponentsInChildren without includeInactive returns only units under active objects.
        UnitCharacterBase[] units = modelsForIcons.GetComponentsInChildren<UnitCharacterBase>();

        Debug.Log("modelsForIcons.unitCharBases.Length " + units.Length);

        // A material name maps to a unit name by swapping "_loc" for "_pre" and adding "unit.",
        // e.g. "knight_loc" matches object "unit.knight_pre"; each matching pair reapplies that
        // material's transform, and Load Visible also requires the unit object itself to be
        // active.
        for (int i1 = 0; i1 < units.Length; i1++)
        {
            for (int i2 = 0; i2 < transformMaterials.Count; i2++)
            {
                string material_name = transformMaterials[i2].name;
                material_name = material_name.Replace("_loc", "_pre");
                material_name = "unit." + material_name;
                if (loadAll)
                {
                    if (material_name == units[i1].gameObject.name)
                    {
                        LoadTransformFromMaterial(units[i1].gameObject.transform, transformMaterials[i2]);
                    }
                }
                else
                {
                    if (units[i1].gameObject.activeSelf)
                    {
                        if (material_name == units[i1].gameObject.name)
                        {
                            LoadTransformFromMaterial(units[i1].gameObject.transform, transformMaterials[i2]);
                        }
                    }
                }
            }

        }
    }

    public List<Material> transformMaterials = new List<Material>();

    /// <summary>
    /// Loads the pos rot scale from material.
    /// </summary>
    public void LoadTransformFromMaterial(Transform trans, Material mat)
    {
        // Reads nine float properties from the material: position and Euler rotation are set in
        // world space, scale in local space.
        Vector3 v3 = new Vector3(1, 1, 1);
        v3.x = trans.position.x;
        v3.x = mat.GetFloat("_PosX");
        v3.y = mat.GetFloat("_PosY");
        v3.z = mat.GetFloat("_PosZ");

        Debug.LogWarning(trans.gameObject.name + " >> trans.position " + trans.position + " -- pos " + v3);
        trans.position = v3;
        Debug.LogWarning(">>> trans.position " + trans.position);
        v3.x = mat.GetFloat("_RotX");
        v3.y = mat.GetFloat("_RotY");
        v3.z = mat.GetFloat("_RotZ");
        trans.eulerAngles = v3;

        v3.x = mat.GetFloat("_ScaleX");
        v3.y = mat.GetFloat("_ScaleY");
        v3.z = mat.GetFloat("_ScaleZ");
        trans.localScale = v3;

    }

    void UpdateUnitInfoDisplay()
    {
        string temp = string.Empty;
        // Only indices below count - 1 rebuild the text, so on the last unit the previous text
        // stays shown.
        if (currentUnitIndex < m_loadedUnitCount - 1)
        {
            temp += "\nFaction " + allUnits[currentUnitIndex].GetComponent<UnitCharacterBase>().GetFactionPrefabName();
            temp += "\nFactionIcon " + allUnits[currentUnitIndex].GetComponent<UnitCharacterBase>().UnitFactionIcon;

            m_characterInfo = currentUnitIndex.ToString() + "\t " + m_unitNames[currentUnitIndex] + "\n" + temp;
        }
    }

    void SlideToPrevPosition()
    {
        // Going below 0 wraps to the last unit and moves the cube forward over all gaps, e.g. 5
        // units at spacing 10 takes index 0 to 4 and moves the cube +40.
        currentUnitIndex--;

        if ((currentUnitIndex) < 0)
        {
            currentUnitIndex = System.Convert.ToInt32(m_loadedUnitCount - 1);
            iconCaptureCube.transform.Translate(currentUnitIndex * charSpacing, 0, 0);
        }
        else
        {
            MoveToPrevPosition();
        }

        SetUnitBackground();
    }

    void SlideToNextPosition()
    {
        currentUnitIndex++;

        if ((currentUnitIndex) > m_loadedUnitCount - 1)
        {
            // Stepping past the last unit wraps to index 0 and slides the cube back by (count - 1) *
            // charSpacing.
            iconCaptureCube.transform.Translate(-((currentUnitIndex - 1) * charSpacing), 0, 0);
            currentUnitIndex = 0;
        }
        else
        {
            MoveToNextPosition();
        }

        SetUnitBackground();
    }

    void RepositionUnit(Transform unitTrans)
    {
        // Strips "(Clone)", "_FBX" and "unit." for the stored name, e.g. "unit.knight_pre(Clone)"
        // becomes "knight_pre".
        string cleanName = unitTrans.name.Replace("(Clone)", string.Empty);
        cleanName = cleanName.Replace("_FBX", string.Empty);
        cleanName = cleanName.Replace("unit.", string.Empty);

        // Uses the count before incrementing, so the first unit stays put and each later one sits
        // one spacing further.
        unitTrans.Translate(m_loadedUnitCount * charSpacing, 0, 0, Space.World);

        m_unitNames.Add(cleanName);
        m_loadedUnitCount++;
    }

    void SnapIcon(string shipNameStr)
    {
    }

    /// <summary>
    /// Shared by navigation, capture, info text and layer selection; always paired with the cube's
    /// X offset.
    /// </summary>
    int currentUnitIndex = 0;
    /// <summary>
    /// Prefab names containing any of these keep their own shader in FixUnitShader.
    /// </summary>
    List<string> SpecialShaderUnits = new List<string>() { "spiritofvalor","enragedspirit","queenoftheblackmarsh" } ;

    void CaptureNextPortrait()
    {
        // Guards the index against m_unitNames, which matches allUnits in length.
        if (currentUnitIndex <= m_loadedUnitCount && currentUnitIndex <= m_unitNames.Count - 1)
        {
            //filenames can't have the same name as a prefab in our game
            string currentName = m_unitNames[currentUnitIndex];
            // E.g. "knight_pre" becomes "knight_pt" with the default suffix.
            currentName = currentName.Replace("_pre", newSuffix);


            // Layers are switched before the snapshot so the shot shows this unit's faction and
            // rarity.
            SetUnitBackground();
            SnapIcon(currentName);

            // Cube and index advance together, so the cube keeps framing unit currentUnitIndex.
            MoveToNextPosition();

            currentUnitIndex++;

            if (currentUnitIndex >= m_loadedUnitCount)
            {
                captureComplete = true;
                running = false;

                if (testCapture)
                {
                    testCapture = false;
                }

                // A run that starts at index 0 moves the cube once per unit, e.g. 5 units at
                // spacing 10 add +50 in total, so the translate below brings it back to the first
                // unit.
                currentUnitIndex = 0;

                //offset the unit if we ever have to take another set of shots
                iconCaptureCube.transform.Translate(-(m_loadedUnitCount * charSpacing), 0, 0);
            }
        }
    }

    void SetAllUnitFactions()
    {
        Debug.LogWarning(">> Loading faction prefab names from game data");
        // Each call adds another data component per unit; Awake calls it once.
        for (int i = 0; i < allUnits.Count; i++)
        {
            Portrait_Icon_DataUnit data = allUnits[i].gameObject.AddComponent<Portrait_Icon_DataUnit>();
            data.unitName = allUnits[i].gameObject.name;

            for (int j = 0; j < gameData.unitPrefabs.Count; j++)
            {
                // gameData.unitPrefabs, unitFactionPrefabs and unitGiants are read as parallel
                // lists by index; with duplicate names the last match wins, and giants always take
                // "faction_large_pre".
                if (allUnits[i].name == gameData.unitPrefabs[j])
                {
                    data.factionPrefabName = gameData.unitFactionPrefabs[j];
                    if (gameData.unitGiants[j])
                    {
                        data.factionPrefabName = "faction_large_pre";
                    }
                }
            }
        }

    }

    void UpdateRarities()
    {
        Debug.LogWarning(">> Loading rarities from game data for " + gameData.unitRarities.Count + " units");
        m_unitRarities.Clear();
        // Iterates over unitRarities, so unitPrefabs needs at least as many entries at matching
        // positions.
        for (int i = 0; i < gameData.unitRarities.Count; i++)
        {
            m_unitRarities.Add(new UnitRarityEntry(gameData.unitPrefabs[i], gameData.unitRarities[i]));
            Debug.Log(gameData.unitPrefabs[i] + " [ " + i + " ] using " + gameData.unitRarities[i] + " == " + RarityIntToString(gameData.unitRarities[i]));
        }
    }

    void SetUnitBackground()
    {
        // Needs the data component added in SetAllUnitFactions. Without gameData, that component
        // is absent and the background is left as it is.
        Portrait_Icon_DataUnit data = allUnits[currentUnitIndex].GetComponent<Portrait_Icon_DataUnit>();
        if (data != null)
        {
            ToggleBackgroundLayer(data.factionPrefabName);
        }
        ToggleBorderLayer(allUnits[currentUnitIndex].gameObject.name);
    }

    void MoveToNextPosition()
    {
        iconCaptureCube.transform.Translate(charSpacing, 0, 0);
    }

    void MoveToPrevPosition()
    {
        iconCaptureCube.transform.Translate(-charSpacing, 0, 0);
    }

    void ToggleBackgroundLayer(string factionPrefabName)
    {
        // Background children are named "prefab." plus the faction name, e.g.
        // "prefab.faction_large_pre"; the exact match is shown and every other child hidden, so an
        // unknown name hides all of them.
        factionPrefabName = "prefab." + factionPrefabName;
        Debug.Log("Updating background for faction " + factionPrefabName);
        foreach (Transform trans in portrait_faction_prefabs.transform)
        {
            if (trans.gameObject.name == factionPrefabName)
            {
                foreach (MeshRenderer mr in trans.GetComponentsInChildren<MeshRenderer>())
                {
                    mr.enabled = true;
                }
            }
            else
            {
                foreach (MeshRenderer mr in trans.GetComponentsInChildren<MeshRenderer>())
                {
                    mr.enabled = false;
                }
            }
        }
    }

    void ToggleBorderLayer(string unitName)
    {
        string borderPrefabName = string.Empty;
        Debug.Log("Updating border for " + unitName);
        // The first entry whose prefab name is a substring of the object name wins, so a short
        // name can match a longer unit's object and entry order matters.
        for (int i = 0; i < m_unitRarities.Count; i++)
        {
            if (unitName.Contains(m_unitRarities[i].unitName))
            {
                borderPrefabName = RarityIntToString(m_unitRarities[i].unitRarity);
                break;
            }
        }

        foreach (Transform trans in portrait_border_prefabs.transform)
        {
            // Border children match by containing the rarity word, e.g. "Epic"; all others are
            // hidden.
            if (trans.gameObject.name.Contains(borderPrefabName))
            {
                foreach (MeshRenderer mr in trans.GetComponentsInChildren<MeshRenderer>())
                {
                    mr.enabled = true;
                }
            }
            else
            {
                foreach (MeshRenderer mr in trans.GetComponentsInChildren<MeshRenderer>())
                {
                    mr.enabled = false;
                }
            }
        }
    }

    string RarityIntToString(string rarity)
    {
        string rarityString = string.Empty;
        
        // Anything other than "1" to "5", including null, falls back to Common.
        switch (rarity)
        {
            case "1":
            rarityString = "Common";
            break;

            case "2":
            rarityString = "Uncommon";
            break;

            case "3":
            rarityString = "Rare";
            break;

            case "4":
            rarityString = "Epic";
            break;

            case "5":
            rarityString = "Legendary";
            break;

            default:
            rarityString = "Common";
            break;
        }

        return rarityString;
    }

    static Dictionary<string, int> acd;

    void FixUnitShader(SkinnedMeshRenderer[] renderers)
    {
        bool check = true;
        
        
        // Without matCapTxr every renderer keeps its shader.
        if (matCapTxr != null)
        {
            for (int i = 0, maxi = renderers.Length; i < maxi; i++)
            {
                check = true;
                // Renderers under a parent whose name contains "wisp" are hidden and never
                // re-shaded; each renderer needs a parent here.
                if (renderers[i].gameObject.transform.parent.name.Contains("wisp"))
                {
                    renderers[i].enabled = false;
                    check = false;
                }

                // Walks up from the renderer, so each renderer must itself end in "_pre" or have
                // an ancestor that does.
                string prefabName = GetPrefabName(renderers[i].gameObject.transform);
                
                foreach(string s in SpecialShaderUnits){
                	if(prefabName.Contains(s)){
                		check = false;
                	}
                }

                if (check)
                {
                    //if it's already a matcap shader, don't change it
                    if (renderers[i].material.shader.name.Contains("MatCap"))
                    {
                        renderers[i].material.SetTexture("_MatCap", matCapTxr);
                    }
                    else
                    {
                        renderers[i].material.shader = m_matCapShader;
                        renderers[i].material.SetTexture("_MatCap", matCapTxr);
                    }
                }
            }
        }
    }

    public string GetPrefabName(Transform o)
    {
        // Returns the name of o itself or of its nearest ancestor that ends in "_pre".
        if (o.name.EndsWith("_pre"))
        {
            return o.name;
        }

        return GetPrefabName(o.transform.parent);
    }

    public float GetPosX()
    {
        // Each of the nine getters here reads one float from m_material and returns 0 when there
        // is no material or no such property.
        float offsetVal = 0;

        if (m_material && m_material.HasProperty("_PosX"))
        {
            offsetVal = m_material.GetFloat("_PosX");
        }

        return offsetVal;
    }

    public float GetPosY()
    {
        float offsetVal = 0;

        if (m_material && m_material.HasProperty("_PosY"))
        {
            offsetVal = m_material.GetFloat("_PosY");
        }

        return offsetVal;
    }

    public float GetPosZ()
    {
        float offsetVal = 0;

        if (m_material && m_material.HasProperty("_PosZ"))
        {
            offsetVal = m_material.GetFloat("_PosZ");
        }

        return offsetVal;
    }

    public float GetRotX()
    {
        float offsetVal = 0;

        if (m_material && m_material.HasProperty("_RotX"))
        {
            offsetVal = m_material.GetFloat("_RotX");
        }

        return offsetVal;
    }

    public float GetRotY()
    {
        float offsetVal = 0;

        if (m_material && m_material.HasProperty("_RotY"))
        {
            offsetVal = m_material.GetFloat("_RotY");
        }

        return offsetVal;
    }

    public float GetRotZ()
    {
        float offsetVal = 0;

        if (m_material && m_material.HasProperty("_RotZ"))
        {
            offsetVal = m_material.GetFloat("_RotZ");
        }

        return offsetVal;
    }

    public float GetScaleX()
    {
        // A missing scale property also yields 0, not 1.
        float offsetVal = 0;

        if (m_material && m_material.HasProperty("_ScaleX"))
        {
            offsetVal = m_material.GetFloat("_ScaleX");
        }

        return offsetVal;
    }

    public float GetScaleY()
    {
        float offsetVal = 0;

        if (m_material && m_material.HasProperty("_ScaleY"))
        {
            offsetVal = m_material.GetFloat("_ScaleY");
        }

        return offsetVal;
    }

    public float GetScaleZ()
    {
        float offsetVal = 0;

        if (m_material && m_material.HasProperty("_ScaleZ"))
        {
            offsetVal = m_material.GetFloat("_ScaleZ");
        }

        return offsetVal;
    }
}
