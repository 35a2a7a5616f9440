/// <summary>
/// GMCC chat states: enter, four content types, three votes; eGMCCChatMax is 8.
/// </summary>
public enum EGMCCChat
{
	eGMCCChatEnter,
	eGMCCChatContentType1,
	eGMCCChatContentType2,
	eGMCCChatContentType3,
	eGMCCChatContentType4,
	eGMCCChatVote1,
	eGMCCChatVote2,
	eGMCCChatVote3,
	eGMCCChatMax
}
