/*
 * Asset that stores a plain array of strings as a ScriptableObject.
 */
using UnityEngine;

public class StringHolder : ScriptableObject {
    public string[] content;
}
