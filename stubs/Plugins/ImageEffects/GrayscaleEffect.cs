// Stand-in for the grayscale camera image effect: a component the game switches on and off.
// Nothing is drawn.
using UnityEngine;

public class GrayscaleEffect : MonoBehaviour
{
}
