/// <summary>
/// Records whether a downloaded asset file is already cached.
/// </summary>
public class CacheFile
{
    /// <summary>
    /// Is Finish Cache
    /// </summary>
    public bool isCached;

    /// <summary>
    /// Asset File Name
    /// </summary>
    public string asset = string.Empty;

}
