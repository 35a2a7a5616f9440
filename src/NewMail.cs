public class NewMail
{
}
