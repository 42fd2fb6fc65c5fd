using System;
using System.Reflection;
using UnityEngine;
using iGUI;

/* iGUIContext.
 * 
 * Add this component directly onto a game object to act as a self-contained view.
 * This component will set up the iGUIContainers described in the attached manual code file.
 * 
 * This allows us to use true references in code instead of hardcoded RelativePath-style accesses to views.
 */

public class iGUIContext : MonoBehaviour
{    
    /***********************
     * COMPONENT VARIABLES *
     ***********************/

    //This is the manual code file exported from an iGUILayout
    public TextAsset ManualCodeFile;

    /*********************
     * COMPONENT METHODS *
     *********************/

    //Set up the iGUIElements provided in the attached manual code file.
    public void Setup()
    {
        if (ManualCodeFile == null)
            return;

        SetupElements(ManualCodeFile);
    }

    /* SetupElements
     * 
     * This is the meat of the constructor and performs the following actions:
     *      - assign our custom monobehaviour generated from the iGUILayout as the 
     *        attached monobehaviour via AddComponent<>
     *      - Iterate through all public fields of our custom monobehaviour, and identify
     *        any iGUIElement of our custom monobehaviour's type
     *      - Find the iGUIElement in our gameObject's children, and set it to the a field.
     */
    private void SetupElements(TextAsset manualCodeFile)
    {
        // Any existing Elements components are destroyed first, so there is only ever one to fill.
        Elements elements = ApplyManualCodeFile(manualCodeFile);        
        if (elements == null)
            return;

        FieldInfo[] fields = elements.GetType().GetFields();
        foreach (FieldInfo field in fields)
        {
            if (!field.IsPublic)
                continue;

            iGUIElement element = FindElementReference(field.FieldType, field.Name);
            if (element == null)
                continue;

            // A field is set only when a child matches both its name and its exact type; fields
            // with no match keep their previous value.
            field.SetValue(elements, element);
        }
    }

    private Elements ApplyManualCodeFile(TextAsset manualCodeFile)
    {
        if (manualCodeFile == null)
            return null;

        //clean up any existing components
        Elements[] existingComponents = gameObject.GetComponents<Elements>();
        foreach (Elements component in existingComponents)
        {
            DestroyImmediate(component);
        }

        //attach our new component
        Component newComponent = gameObject.AddComponent(Type.GetType(ManualCodeFile.name));

        //assert that the new component is an Elements component
        if (!(newComponent is Elements))
        {
            // A type that is not Elements is removed again, so no stray component is left behind.
            DestroyImmediate(newComponent);
            return null;
        }

        return (Elements)newComponent;
    }

    //Given an iGUIElement-derived type and a prospective variable name,
    //find the first iGUIElement containing the given name and type.
    private iGUIElement FindElementReference(Type iguiType, string variableName)
    {
        iGUIElement[] allchildren = gameObject.GetComponentsInChildren<iGUIElement>();
        foreach (iGUIElement child in allchildren)
        {
            // An exact type match is required, so a subclass of the field's type does not match.
            if (variableName == child.variableName && iguiType == child.GetType())
                return child;
        }
                
        return null;
    }
}
