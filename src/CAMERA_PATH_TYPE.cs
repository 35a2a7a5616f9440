/// <summary>
/// Camera path purposes: intro, trigger or stage start, values 0 to 2.
/// </summary>
public enum CAMERA_PATH_TYPE
{
	INTRO,
	TRIGGER,
	STAGE_START,
}
