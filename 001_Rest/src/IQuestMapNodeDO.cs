public interface IQuestMapNodeDO
{
}
