/// <summary>
/// Callback that is handed an IInitializable instance as its only argument.
/// </summary>
public delegate void InstanceInitializedCallback(IInitializable instance);
