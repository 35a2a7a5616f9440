public class ItemSmelt
{
}
