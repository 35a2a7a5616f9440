public class RankingInfo
{
}
