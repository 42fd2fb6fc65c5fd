/*
 * Spins the attached iGUI element on Start by tweening its rotation from from to to in an endless
 * loop, passing each value to setRotation.
 */
using UnityEngine;
using System.Collections;

[RequireComponent(typeof(iGUI.iGUIElement))]
public class RotateGUI : MonoBehaviour
{
    private iGUI.iGUIElement myElement;
    public bool toggle;
    public float from = 0;
    public float to = 360;
    // Use this for initialization
    void Start()
    {
        myElement = GetComponent<iGUI.iGUIElement>();
        Act(myElement, new Hashtable());
    }

    // Update is called once per frame
    void Update()
    {
    }

    public void Act(iGUI.iGUIElement target, Hashtable ht)
    {
        target.setRotation(from);

        ht.Add("from", from);
        ht.Add("to", to);
        ht.Add("onUpdate", "setRotation");
        ht.Add("loopType", "loop");
        iTweeniGUI.ValueTo(target.gameObject, ht);

        // With toggle set, the angles swap after the tween starts, so the next Act call turns the
        // other way.
        if (toggle)
        {
            float temp = from;
            from = to;
            to = temp;
        }
    }
}
