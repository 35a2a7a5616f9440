public class SoulListSortInfo
{
}
