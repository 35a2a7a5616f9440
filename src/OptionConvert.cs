using UnityEngine;

/// <summary>
/// The option reroll panel. It keeps the display index (base options first) of the option being
/// rerolled, which the item action reply uses to point its result at that option.
/// </summary>
public class OptionConvert : MonoBehaviour
{
	public int m_iOptionIndex = -1;
}
