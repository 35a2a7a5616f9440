public class RefineMatItem
{
}
