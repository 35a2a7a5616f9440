// Stand-in for NGUI's UIAtlas: a named set of sprites with the material they are drawn with.
// Written from the game's callers; nothing is drawn. The art is not here: an atlas that lists no
// sprites is a blank placeholder and answers every name with a blank sprite of that name, drawn
// with a blank material.
using System.Collections.Generic;
using UnityEngine;

public class UIAtlas : MonoBehaviour
{
	[SerializeField] Material mMaterial;
	public List<UISpriteData> spriteList = new List<UISpriteData>();

	[System.NonSerialized] List<UISpriteData> mBlank = new List<UISpriteData>();

	/// <summary>
	/// The material the sprites are drawn with; a blank one when the atlas has none.
	/// </summary>
	public Material spriteMaterial
	{
		get
		{
			if (mMaterial == null)
			{
				mMaterial = new Material(Shader.Find("Unlit/Transparent Colored"));
			}
			return mMaterial;
		}
		set { mMaterial = value; }
	}

	public UISpriteData GetSprite(string name)
	{
		if (string.IsNullOrEmpty(name))
		{
			return null;
		}
		foreach (UISpriteData sprite in spriteList)
		{
			if (sprite != null && sprite.name == name)
			{
				return sprite;
			}
		}
		if (spriteList.Count > 0)
		{
			return null;
		}
		foreach (UISpriteData sprite in mBlank)
		{
			if (sprite.name == name)
			{
				return sprite;
			}
		}
		UISpriteData blank = new UISpriteData();
		blank.name = name;
		mBlank.Add(blank);
		return blank;
	}
}
