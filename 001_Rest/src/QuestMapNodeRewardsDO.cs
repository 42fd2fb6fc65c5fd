public class QuestMapNodeRewardsDO : DomainObject
{
}
