/*
 * Holds references to the point-burst UI parts: a container and label plus buff, debuff and other
 * icons, with no behavior of its own.
 */
using UnityEngine;
using iGUI;

public class PointBurstSmartElements : Elements
{
    public iGUIContainer    pointBurstContainer;
    public iGUILabel        pointBurstLabel;
    public iGUIImage        debuffStun;
    public iGUIImage        debuffInit;
    public iGUIImage        buffInit;
    public iGUIImage        debuffStr;
    public iGUIContainer    container1;
    public iGUIImage        buffStr;
    public iGUIContainer    effectContainer;
    public iGUIImage        OtherIcon;
}
