using UnityEngine;
using ProtoOutput;

/// <summary>
/// Holds no members, fields or methods.
/// </summary>
public class Reimport{}
