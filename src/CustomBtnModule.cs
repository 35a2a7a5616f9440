using UnityEngine;

/// <summary>
/// A tab button with a title; ChangeBtnState shows whether it is the chosen tab.
/// </summary>
public class CustomBtnModule : MonoBehaviour
{
	public UILabel Title;
	public GameObject SelectedMark;

	public void ChangeBtnState(bool bSelected)
	{
		this.SelectedMark.SetActive(bSelected);
	}
}
