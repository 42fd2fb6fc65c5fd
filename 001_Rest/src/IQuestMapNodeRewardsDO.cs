public interface IQuestMapNodeRewardsDO
{
}
