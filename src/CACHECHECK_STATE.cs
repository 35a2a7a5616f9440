/// <summary>
/// Cache check steps in order: CCS_EMPTY is -1, then connecting 0 through CCS_MAX 6.
/// </summary>
public enum CACHECHECK_STATE
{
	CCS_EMPTY = -1,
	CCS_HSP_CONNECTING,
	CCS_VERSION,
	CCS_CACHE_READY,
	CCS_CACHE_FILECHECK,
	CCS_CACHE_LOADING,
	CCS_FINISH,
	CCS_MAX
}
