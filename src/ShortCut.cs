public enum ShortCut
{
}
