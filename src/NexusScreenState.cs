/*
 * A screen state bound to NexusScreenView that adds no behavior of its own.
 */
using UnityEngine;

public class NexusScreenState : ScreenState<NexusScreenView>
{
}
