using System.Runtime.InteropServices;

/// <summary>
/// An item or soul by ID with its grade, level and star level, as characters and join packets carry it.
/// </summary>
[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct IDGL
{
	public int ID;
	public int GRADE;
	public int LEVEL;
	public int STARLEVEL;

	public IDGL(int id, int grade, int level, int starLevel = 0)
	{
		ID = id;
		GRADE = grade;
		LEVEL = level;
		STARLEVEL = starLevel;
	}
}
