/*
 * Fades the first child SkinnedMeshRenderer's material alpha in or out: Awake swaps the shader and
 * sets alpha to 0, a Start call sets a flag, and Update steps the fade each frame until it ends.
 */
using UnityEngine;

public class DoFadeInOut : MonoBehaviour
{
	
	public bool bInStart;
	public bool bOutStart;
	public float CountTIme = 1;
	private float t;
	private SkinnedMeshRenderer Changerenderer;
	private Color ChangeColor;

	void Awake()
	{
		string bundlename = "Effect/Hon_Fresnel+Tex2d_Last";
		Changerenderer = gameObject.GetComponentInChildren<SkinnedMeshRenderer>();
        Changerenderer.material.shader = Shader.Find(bundlename);
		ChangeColor=Changerenderer.material.color;
		ChangeColor.a = 0.0f;
		Changerenderer.material.color = new Color(ChangeColor.r, ChangeColor.g, ChangeColor.b, ChangeColor.a);
	}

	void Update()
	{
		if (bInStart)
		{
			// For CountTIme 2 at 60 fps t grows about 0.0083 a frame, reaching 1 after about 2
			// seconds; both fades share t.
			t += Time.deltaTime / CountTIme;
			FadeIn();
		}
		
		if (bOutStart)
		{
			t += Time.deltaTime / CountTIme;
			FadeOut();
		}
	}
	

	public void StartFadeIn(float CTime=1)
	{
		CountTIme = CTime;
		bInStart = true;
	}
	
	public void StartFadeOut(float CTime=1)
	{
		CountTIme = CTime;
		bOutStart = true;
	}

	void FadeIn()
	{
		float alpha = 0.0f;
		alpha = Mathf.Lerp(0.0f, 1.0f, t);
		ChangeColor.a = alpha;
		Changerenderer.material.color = new Color(ChangeColor.r, ChangeColor.g, ChangeColor.b, ChangeColor.a);
		
		// Lerp clamps t to 1, so alpha reaches exactly 1 and the fade stops with t reset to 0.
		if (alpha == 1.0f)
		{
			bInStart = false;
			t = 0;
		}
	}

	void FadeOut()
	{
		float alpha = 0.0f;
		alpha = Mathf.Lerp(1.0f, 0.0f, t);
		ChangeColor.a = alpha;
		Changerenderer.material.color = new Color(ChangeColor.r, ChangeColor.g, ChangeColor.b, ChangeColor.a);
		
		if (alpha == 0.0f)
		{
			bOutStart = false;
			t = 0;
		}
	}

}
