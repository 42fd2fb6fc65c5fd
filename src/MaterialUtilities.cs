/*
 * Static helpers that read, write and swap shader textures on materials, swap shaders, and log
 * texture state for every Renderer under a GameObject, inactive children included. The texture
 * methods share one fixed list of property names, _textureProperties, so a texture property is
 * read, replaced or logged only if its name is in that list. GetTextures and SetTextures pair up
 * through index-aligned name and texture lists. The object-wide methods edit each renderer's
 * sharedMaterials, so changes land on the material assets and show on every renderer that uses
 * them. A colour cycle and a 2x2 solid texture maker supply test colours and textures.
 */
using UnityEngine;
using System.Collections.Generic;

public class MaterialUtilities : MonoBehaviour
{
    /// <summary>
    /// Builds two parallel lists. For each name in _textureProperties that mat has, it adds the
    /// name and the current texture (which may be null), in list order. A null mat yields two empty
    /// lists rather than null, so callers can loop over the output without checks.
    /// </summary>
    public static void GetTextures(Material mat, out List<string> names, out List<Texture> textures)
    {
        names = new List<string>();
        textures = new List<Texture>();

        if (mat == null) return;

        foreach (string texProperty in _textureProperties)
        {
            if (mat.HasProperty(texProperty))
            {
                names.Add(texProperty);
                Texture t = mat.GetTexture(texProperty);
                textures.Add(t);
            }
        }
    }

    /// <summary>
    /// Reverse of GetTextures: writes textures[i] to property names[i], so passing GetTextures
    /// output back restores what was read. textures must have at least as many entries as names. A
    /// name the material lacks is logged and skipped, and the rest are still applied.
    /// </summary>
    public static void SetTextures(Material mat, List<Texture> textures, List<string> names)
    {
        if (mat == null) return;
        
        for (int i = 0; i < names.Count; i++)
        {
            if (mat.HasProperty(names[i]))
            {
                mat.SetTexture(names[i], textures[i]);
            }
            else
            {
                Log.Warning("SetTextures: material " + mat.name + " does not have property " + names[i]);
            }
        }
    }

    /// <summary>
    /// Walks every renderer under a GameObject, inactive ones included, and reassigns each
    /// material's shader through Shader.Find. Any resource that is not a GameObject is ignored
    /// without a log.
    /// </summary>
    public static void ReplaceAllShadersOnObject(UnityEngine.Object resource, string replacementShaderName = null)
    {
        GameObject go = resource as GameObject;
        if (go != null)
        {
            Renderer[] renderers = go.GetComponentsInChildren<Renderer>(true);

            foreach (Renderer rend in renderers)
            {
                foreach (Material mat in rend.sharedMaterials)
                {
                    if (mat != null)
                    {
                        if (mat.shader != null)
                        {
                           // With no replacement name, the lookup uses the material's own shader
                           // name, so each material is rebound to the runtime shader of the same
                           // name. With a name, every material gets that one shader.
                           string shaderName = replacementShaderName != null ? replacementShaderName : mat.shader.name;
                            Shader shader = Shader.Find(shaderName);
                            // A failed lookup leaves the material's current shader in place and
                            // only logs a warning.
                            if (shader != null)
                            {
                                mat.shader = shader;
                            }
                            else
                            {
                                Log.Warning("Unable to find shader " + shaderName + " on object " + resource.name);
                            }
                        }
                        else
                        {
                            Log.Warning("Null shader on object " + resource.name);
                        }
                    }
                    else
                    {
                        Log.Warning("Unable to replace shader on object " + resource.name + " because it has a null material");
                    }
                }
            }
        }
    }

    /// <summary>
    /// Creates a simple 2x2 pixel TextureFormat.ARGB32 texture of the given color
    /// </summary>
    public static Texture2D CreateSolidColoredTexture(Color color)
    {
        // Mipmaps are off (last argument false), so the four SetPixel calls below fill the only
        // level there is.
        var texture = new Texture2D(2, 2, TextureFormat.ARGB32, false);

        // Set the 2x2 pixel texture to the solid color
        for (int x = 0; x < 2; x++)
        {
            for (int y = 0; y < 2; y++)
            {
                texture.SetPixel(x, y, color);
            }
        }

        // Apply the updated pixels
        texture.Apply();

        return texture;
    }

    /// <summary>
    /// Sets newTexture on each listed property that a material has. It runs one
    /// ReplaceTextureOnObject pass per entry in _textureProperties, so the renderers are walked
    /// once per name. Missing-property warnings are off, so the names a material lacks are skipped
    /// quietly.
    /// </summary>
    public static void ReplaceAllTexturesOnObject(Object resource, Texture newTexture)
    {
        foreach (string texProperty in _textureProperties)
        {
            ReplaceTextureOnObject(resource, texProperty, newTexture, false);
        }
    }

    /// <summary>
    /// Replaces one texture property on every material under a GameObject. A null shader or a null
    /// existing texture is only logged; the new texture is still set whenever HasProperty finds the
    /// property.
    /// </summary>
    public static void ReplaceTextureOnObject(UnityEngine.Object resource, string texProperty, Texture newTexture, bool logIfPropertyMissing = true)
    {
        GameObject go = resource as GameObject;
        if (go != null)
        {
            Renderer[] renderers = go.GetComponentsInChildren<Renderer>(true);

            foreach (Renderer rend in renderers)
            {
                foreach (Material mat in rend.sharedMaterials)
                {
                    if (mat != null)
                    {
                        // This is a warning, not an early exit: HasProperty below still decides
                        // whether this material is changed.
                        if (mat.shader == null)
                        {
                            Log.Warning("ReplaceTextureOnObject: " + resource.name + " material " + mat.name + " has a null shader");
                        }

                        if (mat.HasProperty(texProperty))
                        {
                            Texture tex = mat.GetTexture(texProperty);
                            if (tex == null)
                            {
                                Log.Warning("ReplaceTextureOnObject: " + resource.name + " material " + mat.name + " has a null " + texProperty + " texture");
                            }
                            mat.SetTexture(texProperty, newTexture);
                        }
                        else if (logIfPropertyMissing)
                        {
                            Log.Warning("ReplaceTextureOnObject: " + resource.name + " material " + mat.name + " does not have property " + texProperty);
                        }
                    }
                    else
                    {
                        Log.Warning("ReplaceTextureOnObject: " + resource.name + " has a null material");
                    }
                }
            }
        }
    }

    public static void PrintMaterialInfoOnObject(Object resource)
    {
        GameObject go = resource as GameObject;
        if (go != null)
        {
            Renderer[] renderers = go.GetComponentsInChildren<Renderer>(true);

            foreach (Renderer rend in renderers)
            {
                foreach (Material mat in rend.sharedMaterials)
                {
                    if (mat != null)
                    {
                        if (mat.shader == null)
                        {
                            Log.Info("PrintMaterialInfoOnObject: " + resource.name + " material " + mat.name + " has a null shader");
                        }

                        // Records whether any listed property matched, so a material with none
                        // gets one summary line instead of no output.
                        bool printedPropertyToLog = false;
                        foreach (string texProperty in _textureProperties)
                        {
                            if (mat.HasProperty(texProperty))
                            {
                                printedPropertyToLog = true;

                                Texture tex = mat.GetTexture(texProperty);
                                if (tex == null)
                                {
                                    Log.Info("PrintMaterialInfoOnObject: " + resource.name + " material " + mat.name + " has a null " + texProperty + " texture");
                                }
                                else
                                {
                                    Log.Info("PrintMaterialInfoOnObject: " + resource.name + " material " + mat.name + " property " + texProperty + " has texture " + tex.name);
                                }
                            }
                        }

                        if (!printedPropertyToLog)
                        {
                            Log.Info("PrintMaterialInfoOnObject: " + resource.name + " material " + mat.name + " has no texture properties");
                        }
                    }
                    else
                    {
                        Log.Info("PrintMaterialInfoOnObject: " + resource.name + " has a null material");
                    }
                }
            }
        }
    }

    /// <summary>
    /// Texture property names probed by GetTextures, ReplaceAllTexturesOnObject and
    /// PrintMaterialInfoOnObject. The order here is the order of GetTextures' output lists.
    /// </summary>
    private static string[] _textureProperties = new string[] {
        "_BackTex",
        "_BumpMap",
        "_BumpSpecMap",
        "_Control",
        "_Cube",
        "_DownTex",
        "_Detail",
        "_FrontTex",
        "_GlossMap",
        "_Illum",
        "_LeftTex",
        "_LightMap",
        "_MainTex",
        "_Normal0",
        "_Normal1",
        "_Normal2",
        "_Normal3",
        "_ParallaxMap",
        "_RightTex",
        "_ShadowOffset",
        "_ShadowTex",
        "_Splat0",
        "_Splat1",
        "_Splat2",
        "_Splat3",
        "_Tex",
        "_TranslucencyMap",
        "_UpTex",

        "_AlphaTex",
        "_Base_Diffuse",
        "_Base_Normal",
        "_Base_texture",
        "_Depth",
        "_DetailTex",
        "_Detail_tex_Red",
        "_Detail_tex_Green",
        "_Detail_tex_Blue",
        "_Diffuse",
        "_Diffuse_1",
        "_Diffuse_2",
        "_Diffuse_R",
        "_EffectTex",
        "_FalloffTex",
        "_FirstTex",
        "_glow_map",
        "_GlowTex",
        "_HeightmapTex",
        "_MainTex1",
        "_MainTex2",
        "_Mask",
        "_MaskTex",
        "_MatCap",
        "_MatCapB",
        "_MatCapMask",
        "_MSKTex",
        "_Noise",
        "_OneFourthRes",
        "_RimMatCap",
        "_ScrollTex",
        "_ScrollTexMask",
        "_SecondTex",
        "_Texture2"
    };

    /// <summary>
    /// Colours handed out in turn by NextTestColor.
    /// </summary>
    private static Color[] _nextColors = new Color[] {
        Color.red,
        Color.green,
        Color.blue,
        Color.cyan,
        Color.magenta,
        Color.yellow,
        Color.gray,
        Color.white,
    };
    /// <summary>
    /// Position of the next colour to hand out. It is static, so all callers share one sequence.
    /// </summary>
    private static int _nextColorIndex = 0;
    /// <summary>
    /// Cycles through _nextColors. The index resets to 0 once it reaches the array length, so after
    /// eight calls ending on white, the ninth returns red again.
    /// </summary>
    public static Color NextTestColor()
    {
        if (_nextColorIndex >= _nextColors.Length)
        {
            _nextColorIndex = 0;
        }

        // The post-increment reads the current slot and advances the index for the next call.
        Color nextColor = _nextColors[_nextColorIndex++];
        return nextColor;
    }
}
