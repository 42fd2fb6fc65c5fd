// Stand-in for the engine's player: makes the first scene's objects (those of Resources/first_scene
// and the game's start behaviour, GameStart) and runs frames. Lines on standard input stand in for
// the touch screen and the display:
//   tap NAME         clicks the shown iGUI element with that name (GameObject name or variableName);
//                    a switch flips its value; a passive element (or one in a passive element) is
//                    not clicked, as iGUI takes no finger there, and the player says so
//   type NAME TEXT   types into a shown text field: it takes focus (a keyboard its screen opened
//                    takes TEXT too), TEXT becomes its text (a value change), and it is left (blurred)
//   wait N           runs N frames
//   screen           prints every shown element: name, type, text (a switch's or a checkbox's
//                    [on] or [off] before it)
//   press NAME       a finger down and, a frame later, up on NAME: the centre of the shown iGUI
//                    element with that name (a button also gets its ClickDown, ClickUp and Click,
//                    a switch flips; not where passive, as for tap),
//                    or the point of the scene object with that name as the main camera shows it;
//                    PARENT/NAME picks an element under the element PARENT (a scene object: its
//                    path's end, e.g. TrainingGrid/Target)
//   drag FROM TO     a finger down on FROM (a button gets its ClickDown), held for a few frames,
//                    moved over four frames onto TO and lifted there (FROM, TO named as for press)
//   pause [off]      the device leaves the app (off: comes back to it), as the engine tells every script
//   send NAME METHOD [TEXT]  as the hosting web page does: calls METHOD (with TEXT) on the scripts of
//                    the scene object NAME through SendMessage
//   quit             ends the program
// Typed at a terminal, frames run in real time (30 a second) between commands. With input from a
// pipe or file they run as fast as they can; at the end of the input (or with no input at all)
// the player runs RUN_OUT_FRAMES more frames and ends, so it never waits for ever.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using iGUI;
using UnityEngine;

public static class Program
{
    const int RUN_OUT_FRAMES = 300;
    const int DRAG_HOLD_FRAMES = 5;
    const int DRAG_MOVE_FRAMES = 4;

    // What the finger does before each of the next frames (a press or a drag under way).
    static readonly Queue<Action> s_fingerSteps = new Queue<Action>();

    public static int Main(string[] args)
    {
        bool interactive = !System.Console.IsInputRedirected;
        BlockingCollection<string> lines = new BlockingCollection<string>();
        Thread reader = new Thread(() =>
        {
            string line;
            while ((line = System.Console.ReadLine()) != null)
            {
                lines.Add(line);
            }
            lines.CompleteAdding();
        });
        reader.IsBackground = true;
        reader.Start();

        // The start behaviour is looked up by name, as the engine finds a scene's scripts.
        Type start = Type.GetType("GameStart, Assembly-CSharp");
        if (start == null)
        {
            System.Console.WriteLine("player: the game's start behaviour GameStart is not built");
            return 1;
        }
        // The first scene's other objects that the scripts find by name (no scene file is written:
        // they ship as the text prefab Resources/first_scene).
        GameObject scene = Resources.Load<GameObject>("first_scene");
        if (scene != null)
        {
            UnityEngine.Object.Instantiate(scene).name = "first_scene";
        }
        new GameObject("GameStart").AddComponent(start);

        int waitFrames = 0;
        while (true)
        {
            if (s_fingerSteps.Count > 0)
            {
                try
                {
                    s_fingerSteps.Dequeue()();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
            else if (waitFrames == 0)
            {
                string line;
                while (lines.TryTake(out line))
                {
                    int wait = 0;
                    try
                    {
                        if (!Run(line.Trim(), out wait))
                        {
                            return 0;
                        }
                    }
                    catch (Exception e)
                    {
                        // As the engine does with a script's exception in an input event: logged, and
                        // the player goes on.
                        Debug.LogException(e);
                    }
                    if (wait > 0)
                    {
                        waitFrames = wait;
                        break;
                    }
                }
                if (waitFrames == 0 && lines.IsCompleted)
                {
                    FrameLoop.RunFrames(RUN_OUT_FRAMES);
                    return 0;
                }
            }
            FrameLoop.RunFrame();
            if (waitFrames > 0)
            {
                waitFrames--;
            }
            if (interactive)
            {
                Thread.Sleep((int)(FrameLoop.Step * 1000));
            }
        }
    }

    // Runs one command; false for quit. wait is the number of frames to run before the next one.
    static bool Run(string line, out int wait)
    {
        wait = 0;
        if (line.Length == 0)
        {
            return true;
        }
        string[] parts = line.Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
        switch (parts[0])
        {
            case "quit":
                return false;
            case "pause":
                foreach (GameObject go in UnityEngine.Object.FindObjectsOfType<MonoBehaviour>().Select(b => b.gameObject).Distinct().ToList())
                {
                    go.SendMessage("OnApplicationFocus", parts.Length > 1 && parts[1] == "off", SendMessageOptions.DontRequireReceiver);
                    go.SendMessage("OnApplicationPause", parts.Length < 2 || parts[1] != "off", SendMessageOptions.DontRequireReceiver);
                }
                return true;
            case "wait":
                if (parts.Length < 2 || !int.TryParse(parts[1], out wait) || wait < 0)
                {
                    System.Console.WriteLine("usage: wait N");
                    wait = 0;
                }
                return true;
            case "screen":
                foreach (iGUIElement element in ShownElements())
                {
                    System.Console.WriteLine(element.gameObject.name + "\t" + element.GetType().Name + "\t" + Text(element));
                }
                System.Console.WriteLine("--");
                return true;
            case "tap":
                {
                    iGUIElement element = parts.Length < 2 ? null : Find(parts[1]);
                    iGUIImage image = element as iGUIImage;
                    if (element == null || Passive(element, parts[1]))
                    {
                        return true;
                    }
                    if (image != null)
                    {
                        // An image answers a tap with its Click event, which runs its click callback, as it does when drawn.
                        image.triggerEvent("Click");
                    }
                    else if (element is iGUISwitch)
                    {
                        Flip((iGUISwitch)element);
                    }
                    else
                    {
                        element.triggerEvent("click");
                    }
                    return true;
                }
            case "type":
                {
                    iGUITextfield field = parts.Length < 2 ? null : Find(parts[1]) as iGUITextfield;
                    if (field == null)
                    {
                        System.Console.WriteLine("no text field " + (parts.Length < 2 ? string.Empty : parts[1]));
                        return true;
                    }
                    // As a user types: the field takes focus (its screen may open the keyboard), the
                    // text goes in on that keyboard and in the field, and a tap elsewhere leaves it.
                    string text = parts.Length < 3 ? string.Empty : parts[2];
                    field.focus();
                    TouchScreenKeyboard.Type(text);
                    field.value = text;
                    field.triggerEvent("ValueChange");
                    field.blur();
                    return true;
                }
            case "press":
            case "drag":
                {
                    string[] names = parts.Length < 2 ? new string[0] : line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries).Skip(1).ToArray();
                    if (names.Length != (parts[0] == "press" ? 1 : 2))
                    {
                        System.Console.WriteLine("usage: press NAME, drag FROM TO");
                        return true;
                    }
                    iGUIElement from = Find(names[0], false);
                    Vector2 start, end;
                    if (!Point(names[0], from, out start) || !Point(names[names.Length - 1], Find(names[names.Length - 1], false), out end))
                    {
                        return true;
                    }
                    if (from != null)
                    {
                        // The finger still touches the screen; iGUI only leaves a passive element's events out.
                        Passive(from, names[0]);
                    }
                    s_fingerSteps.Enqueue(() => { Input.SetTouch(start, true); Raise(from, "ClickDown"); });
                    if (names.Length == 1)
                    {
                        s_fingerSteps.Enqueue(() => { Input.SetTouch(end, false); Raise(from, "ClickUp"); Raise(from, "Click"); });
                        wait = s_fingerSteps.Count;
                        return true;
                    }
                    for (int i = 1; i < DRAG_HOLD_FRAMES; i++)
                    {
                        s_fingerSteps.Enqueue(() => { });
                    }
                    for (int i = 1; i <= DRAG_MOVE_FRAMES; i++)
                    {
                        Vector2 at = Vector2.Lerp(start, end, (float)i / DRAG_MOVE_FRAMES);
                        s_fingerSteps.Enqueue(() => Input.SetTouch(at, true));
                    }
                    s_fingerSteps.Enqueue(() => Input.SetTouch(end, false));
                    wait = s_fingerSteps.Count;
                    return true;
                }
            case "send":
                {
                    string[] message = parts.Length < 3 ? new string[0] : parts[2].Split(new[] { ' ' }, 2);
                    GameObject target = message.Length == 0 ? null : GameObject.Find(parts[1]);
                    if (target == null)
                    {
                        System.Console.WriteLine(message.Length == 0 ? "usage: send NAME METHOD [TEXT]" : "no scene object " + parts[1]);
                        return true;
                    }
                    target.SendMessage(message[0], message.Length < 2 ? null : message[1]);
                    return true;
                }
            default:
                System.Console.WriteLine("commands: tap NAME, type NAME TEXT, press NAME, drag FROM TO, send NAME METHOD [TEXT], wait N, screen, pause [off], quit");
                return true;
        }
    }

    static iGUIElement Find(string name, bool report = true)
    {
        string[] path = name.Split('/');
        iGUIElement found = ShownElements().FirstOrDefault(e => (e.gameObject.name == path[path.Length - 1] || e.variableName == path[path.Length - 1])
            && (path.Length == 1 || e.GetComponentsInParent<iGUIElement>(true).Any(p => p != e && p.gameObject.name == path[0])));
        if (found == null && report)
        {
            System.Console.WriteLine("no shown element " + name);
        }
        return found;
    }

    // Where the finger goes for NAME on the screen (pixels, y up): the centre of the shown element,
    // else the point of the active scene object as the main camera shows it.
    static bool Point(string name, iGUIElement element, out Vector2 point)
    {
        point = Vector2.zero;
        if (element != null)
        {
            Rect rect = element.getAbsoluteRect();
            point = new Vector2(rect.center.x, Screen.height - rect.center.y);
            return true;
        }
        GameObject go = UnityEngine.Object.FindObjectsOfType<Transform>().Select(t => t.gameObject).FirstOrDefault(g => g.name == name || PathOf(g.transform).EndsWith("/" + name));
        Vector3 seen = go == null || Camera.main == null ? Vector3.zero : Camera.main.WorldToScreenPoint(go.transform.position);
        if (go == null || seen.z <= 0f)
        {
            System.Console.WriteLine("no shown element or scene object " + name);
            return false;
        }
        point = seen;
        return true;
    }

    static string PathOf(Transform t)
    {
        return t.parent == null ? t.name : PathOf(t.parent) + "/" + t.name;
    }

    // A button's own handling of the finger (iGUI raises these on the button under it); a switch
    // flips when the finger is lifted on it. iGUI leaves out a passive element.
    static void Raise(iGUIElement element, string eventName)
    {
        if (element == null || Passive(element, null))
        {
            return;
        }
        if (element is iGUIButton)
        {
            element.triggerEvent(eventName);
        }
        else if (element is iGUISwitch && eventName == "Click")
        {
            Flip((iGUISwitch)element);
        }
    }

    static void Flip(iGUISwitch control)
    {
        control.value = !control.value;
        control.triggerEvent("ValueChange");
    }

    // Whether iGUI takes no finger on the element: it or an element it is drawn in is passive
    // (iGUI turns the controls off from there down), or it is an image that ignores clicks.
    // With a name, says so.
    static bool Passive(iGUIElement element, string name)
    {
        iGUIImage image = element as iGUIImage;
        bool passive = element.GetComponentsInParent<iGUIElement>(true).Any(e => e.passive) || (image != null && image.ignoreClicks);
        if (passive && name != null)
        {
            System.Console.WriteLine("passive element " + name);
        }
        return passive;
    }

    // The elements the player can see: enabled, under enabled elements only, in an active root.
    static IEnumerable<iGUIElement> ShownElements()
    {
        // iGUI draws from each active root down through its enabled items, whatever an item's own
        // object's active flag.
        foreach (iGUIElement element in UnityEngine.Object.FindObjectsOfType<iGUIElement>(true))
        {
            iGUIRoot root = element.GetComponentsInParent<iGUIRoot>(true).FirstOrDefault();
            if (root != null && root.gameObject.activeInHierarchy && element.enabled && ParentsEnabled(element))
            {
                yield return element;
            }
        }
    }

    static bool ParentsEnabled(iGUIElement element)
    {
        for (Transform parent = element.transform.parent; parent != null; parent = parent.parent)
        {
            iGUIElement container = parent.GetComponent<iGUIElement>();
            if (container != null && !container.enabled)
            {
                return false;
            }
        }
        return true;
    }

    static string Text(iGUIElement element)
    {
        iGUITextfield field = element as iGUITextfield;
        if (field != null)
        {
            return field.value;
        }
        string text = element.label != null ? element.label.text : string.Empty;
        iGUISwitch control = element as iGUISwitch;
        iGUIToggleButton toggle = element as iGUIToggleButton;
        if (control != null || toggle != null)
        {
            // A switch's or a checkbox's state, as its look shows it.
            return ((control != null ? control.value : toggle.Active) ? "[on] " : "[off] ") + text;
        }
        return text;
    }
}
