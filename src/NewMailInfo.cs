public class NewMailInfo
{
}
