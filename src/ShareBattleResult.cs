public class ShareBattleResult
{
}
