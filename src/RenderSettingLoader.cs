/*
 * Holds lighting values set in the Inspector and writes them to Unity's global RenderSettings.
 * Unless bForTutorial is set, Start applies all of them. In tutorial mode nothing is applied at
 * start. ApplyTutorialSettings then changes only fog colour, density and distances.
 * RollbackTutorialSettings restores the values that LoadRenderSettings captured, so
 * LoadRenderSettings has to run before the tutorial values are applied.
 */
using UnityEngine;

public class RenderSettingLoader : MonoBehaviour
{
	public bool _Fog = false;

	public Color _FogColor;

	public FogMode _FogMode;

	public float _FogDensity = 0.0f;
	
	public float _LinearFogStart = 0.0f;
	
	public float _LinearFogEnd = 0.0f;

	public Color _AmbientLight;

	public float _HaloStrength = 0.0f;

	public float _FlareStrength = 0.0f;

	public Material _SkyboxMaterial;

	public bool bForTutorial = false;

	/// <summary>
	/// Backups filled only by LoadRenderSettings; until then they hold default zero values, and a
	/// rollback would write those.
	/// </summary>
	private Color ForColorBackup;
	private float FogDensityBackup;
	private float LinearFogStartBackup;
	private float LinearFogEndBackup;

	// Use this for initialization
	void Start ()
	{
		if(bForTutorial == false)
			ApplyRenderSettings();
	}

	public void ApplyTutorialSettings()
	{
		// Fog on/off, fog mode, ambient light and skybox are left unchanged here.
		RenderSettings.fogColor = _FogColor;
		RenderSettings.fogDensity = _FogDensity;
		RenderSettings.fogStartDistance = _LinearFogStart;
		RenderSettings.fogEndDistance = _LinearFogEnd;
	}
	
	public void RollbackTutorialSettings()
	{
		RenderSettings.fogColor = ForColorBackup;
		RenderSettings.fogDensity = FogDensityBackup;
		RenderSettings.fogStartDistance = LinearFogStartBackup;
		RenderSettings.fogEndDistance = LinearFogEndBackup;
	}

	public void ApplyRenderSettings()
	{
		RenderSettings.fog = _Fog;
		RenderSettings.fogColor = _FogColor;
		RenderSettings.fogMode = _FogMode;
		RenderSettings.fogDensity = _FogDensity;
		RenderSettings.fogStartDistance = _LinearFogStart;
		RenderSettings.fogEndDistance = _LinearFogEnd;
		RenderSettings.ambientLight = _AmbientLight;
		RenderSettings.skybox = _SkyboxMaterial;
		RenderSettings.haloStrength = _HaloStrength;
		RenderSettings.flareStrength = _FlareStrength;
	}

	public void LoadRenderSettings()
	{
		ForColorBackup = RenderSettings.fogColor;
		FogDensityBackup = RenderSettings.fogDensity;
		LinearFogStartBackup = RenderSettings.fogStartDistance;
		LinearFogEndBackup = RenderSettings.fogEndDistance;
	}
}
