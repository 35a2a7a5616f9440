/*
 * Base for the weapon function panels. InitWeaponInfo does nothing here, and SetWeaponBG shows the
 * background and renames its sprites.
 */
using UnityEngine;
public class IWeaponBase : MonoBehaviour
{
	protected int m_iBGIndex;
	public virtual void InitWeaponInfo(GodWeaponItem _kItem, int _iWeaponID, int _iType)
	{
	}
	public virtual void SetWeaponBG(GameObject _kGameObject)
	{
		_kGameObject.SetActive(true);
		UISprite[] componentsInChildren = _kGameObject.GetComponentsInChildren<UISprite>();
		for (int i = 0; i < componentsInChildren.Length; i++)
		{
			if (i >= 4)
			{
				break;
			}
			// At most the first four sprites are renamed; with m_iBGIndex 2 they become
			// "UW_img02-1" to "UW_img02-4".
			componentsInChildren[i].spriteName = string.Format("UW_img0{0}-{1}", this.m_iBGIndex, i + 1);
		}
	}
}
