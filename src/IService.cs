/// <summary>
/// A service that can be called with any request message; the implementation casts it to the
/// request type it expects.
/// </summary>
public interface IService
{
    void Call(ServiceActions serviceActions, ProtoBuf.IExtensible request);
}
