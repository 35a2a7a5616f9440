/// <summary>
/// One asset bundle of the patch manifest: its name, version, CRC and the asset files built into it.
/// </summary>
public class BundleBuildState
{
	public string bundleName;
	public int version;
	public uint crc;
	public string[] lastBuildDependencies = new string[0];
}
