// Stand-in for the iOS native plug-in's result of restoring purchases (never sent: no store here).
public class IOSStoreKitRestoreResult
{
}
