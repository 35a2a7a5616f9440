/// <summary>
/// Where content comes from: local resources, downloaded from local, or from CDN.
/// </summary>
public enum ContentsType
{
	LocalResource,
	DownloadFromLocal,
	DownloadFromCDN
}
