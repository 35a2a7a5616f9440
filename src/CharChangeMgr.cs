public class CharChangeMgr
{
}
