public class ItemOptionConvert
{
}
