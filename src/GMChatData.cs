public class GMChatData
{
}
