using UnityEngine;
using iGUI;
using Protos;

/// <summary>
/// Elements holder for the runes screen; it declares no elements of its own.
/// </summary>
public class RunesScreenElements : Elements
{
	public RunesScreenElements() {}
}
