public class stCharacterInfo
{
}
