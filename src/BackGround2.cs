/*
 * Cross-fades a background between two UISprites. A coroutine calls NextSprite every bgInterval
 * seconds. SetChangedSprite then loads the new sprite into Changed and raises m_bFade. Update
 * fades Current out and Changed in, then copies Changed into Current. With isTenTimer set, Update
 * also turns the PS_Starter page once showTimer, which NextSprite resets, passes ten seconds.
 */
using UnityEngine;
using System.Collections;

public class BackGround2 : MonoBehaviour {

	public UISprite Current;
	public UISprite Changed;

	public float FadeSpeed = 2.0f;
	private float m_fFade = 0;

	public string[] atlasPath = new string[2];
	private string IdxToAtlasName(int no)
	{
		// Indices above 3 use the second path, so idx 4 loads atlasPath[1] and idx 1 to 3 load
		// atlasPath[0].
		if(no > 3)
			return atlasPath[1];
		return atlasPath[0];
	}
	private int AtlasNameToIdx(string atlasName)
	{
		if(atlasName.Contains("Patcher1Atlas"))
		{
			return 0;
		}
		else
			return 1;
	}
	private string SpriteToAtlasName(string sprName)
	{
		// Only names containing C04, such as DownBG_C04, come from atlasPath[1].
		if(sprName.Contains("C04"))
			return atlasPath[1];
		else
			return atlasPath[0];
	}

	public bool m_bFade = false;


	public string m_strPreSprieName = "DownBG_C01";

	public string prefix_name = "DownBG_C";

	public float bgInterval = 5.0f;
	
	public bool isTenTimer = false;
	private float showTimer = 0;

	PS_Starter ps_starter = null;


	private int idx = 1;


	void Start()
	{
		FindObject();
		
		if(Current.atlas == null)
		{
			Current.atlas = Resources.Load<UIAtlas>(IdxToAtlasName(idx));
			Current.spriteName = "Down_BG_C01";
		}
		if(Changed.atlas == null)
		{
			Changed.atlas = Resources.Load<UIAtlas>(IdxToAtlasName(idx));
			Changed.spriteName = "Down_BG_C01";
		}
	}

	public void StartChageBkgnd()
	{
		StartCoroutine(ChageBkgnd());
	}
	
	IEnumerator ChageBkgnd()
	{
		while(enabled)
		{	
			yield return new WaitForSeconds(bgInterval);

			NextSprite();		
		}
	}


	void Update()
	{
		if (isTenTimer) {
			showTimer += Time.deltaTime;
			if(showTimer > 10.0f)
			{
				NextPage();
			}
		}

		if(m_bFade == true)
		{
			Current.alpha -= Time.deltaTime * FadeSpeed;
			Changed.alpha += Time.deltaTime * FadeSpeed;
			m_fFade += Time.deltaTime * FadeSpeed;
		
			// At FadeSpeed 2 this takes about half a second; Current then takes Changed's sprite
			// at full alpha, so the swap does not show.
			if(m_fFade > 1.0f)
			{
				Current.atlas = Resources.Load<UIAtlas>(SpriteToAtlasName(Changed.spriteName));
				Current.spriteName = Changed.spriteName;

				Changed.spriteName = string.Empty;

				Current.alpha = 1;
				Changed.alpha = 0;

				m_fFade = 0;
				m_bFade = false;
			}
		}
	}
	
	private void FindObject()
	{
		GameObject box = null;
		// Looks among the parent's children first, then scene-wide; ps_starter stays null if both
		// fail.
		box = PatcherUtil.findChild(gameObject.transform.parent.gameObject, "PS_Starter", false);
		
		if(null == box)
		{
			box = GameObject.Find("PS_Starter");
			
		}
		if (box) {
			ps_starter = box.GetComponent<PS_Starter>();
		}
	}



	void NextPage()//페이지 넘김
	{
		ps_starter.OnClickToRightPage();
	}
	public void NextSprite()
	{
		showTimer = 0;
		// Cycles idx 1 to 4 and back to 1; {1:00} pads it, so idx 3 yields DownBG_C03.
		if(idx < 4)
			idx ++	;
		else idx = 1;
		string spriteName = string.Format("{0}{1:00}", prefix_name, idx); 
			SetChangedSprite(spriteName);

	}
	public void SetChangedSprite(string spriteName)
	{
		
		// Repeating the last requested name does nothing, so no fade restarts for the same sprite.
		if(m_strPreSprieName != spriteName)
		{

			// Change Sprite
			Changed.atlas = Resources.Load<UIAtlas>(SpriteToAtlasName(spriteName));
			Changed.spriteName = spriteName;
			m_strPreSprieName = spriteName;
			
			m_bFade = true;
		}
	}
}
