// Stand-in for NGUI's UIDrawCall: the batches NGUI draws with. Nothing is drawn here, so none is
// ever made and the list stays empty. Written from the game's callers.
using UnityEngine;

public class UIDrawCall : MonoBehaviour
{
	public static BetterList<UIDrawCall> list = new BetterList<UIDrawCall>();
}
