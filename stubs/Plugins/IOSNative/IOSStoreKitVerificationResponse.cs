// Stand-in for the iOS native plug-in's receipt verification answer (never sent: no store here).
public class IOSStoreKitVerificationResponse
{
}
