/*
 * Screen state bound to PVENodeCompletionScreenView, adding no behaviour.
 */
using UnityEngine;

public class PVENodeCompletionScreenState : ScreenState<PVENodeCompletionScreenView>
{
}
