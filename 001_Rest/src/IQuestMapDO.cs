public interface IQuestMapDO
{
}
