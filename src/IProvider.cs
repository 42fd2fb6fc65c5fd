/// <summary>
/// Hands out instances of T on request (the injector's provider). FortifyTableDefinitionCollectionDO
/// keeps a field of it.
/// </summary>
public interface IProvider<T>
{
}
