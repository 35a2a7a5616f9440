/// <summary>
/// Which ends of a camera path link onward: none, head, tail or both.
/// </summary>
public enum CAMERA_PATH_LINK_TYPE
{
	NONE,
	HEAD,
	TAIL,
	BOTH
}
