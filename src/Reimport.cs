/*
 * Declares an empty Reimport class with no members or behaviour.
 */
using UnityEngine;

public class Reimport{}
