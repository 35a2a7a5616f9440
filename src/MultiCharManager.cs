public class MultiCharManager
{
}
