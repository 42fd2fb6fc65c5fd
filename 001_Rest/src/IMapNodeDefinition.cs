public interface IMapNodeDefinition
{
}
