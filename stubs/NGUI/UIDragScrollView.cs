// Stand-in for NGUI's UIDragScrollView: lets drags on its object move a scroll view. There are no
// drags here; it keeps the scroll view it belongs to. Written from the game's callers; nothing is
// drawn.
using UnityEngine;

public class UIDragScrollView : MonoBehaviour
{
	public UIScrollView scrollView;
}
