using UnityEngine;

/// <summary>
/// Marks the UI root of the patcher scene, whose layout AspectUtility leaves alone.
/// </summary>
public class PatcherScreen : MonoBehaviour
{
}
