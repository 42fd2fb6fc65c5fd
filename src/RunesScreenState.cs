/*
 * Screen state bound to RunesScreenView, adding no behaviour of its own.
 */
using UnityEngine;

public class RunesScreenState : ScreenState<RunesScreenView>
{
}
