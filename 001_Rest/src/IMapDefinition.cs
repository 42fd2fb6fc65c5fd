public interface IMapDefinition
{
}
