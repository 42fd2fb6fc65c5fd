/// <summary>
/// A resource's name, "type.name" (for example "ui.LoginScreenV" or "tex.Ico_Power"). The type
/// picks the internal cache that serves it; the full name is what the asset loader loads.
/// </summary>
public class ResourceName
{
    public string TypeName { get; private set; }
    public string Name { get; private set; }
    public string BundleName { get; private set; }
    public string FullName { get; private set; }

    /// <summary>
    /// Parses a full name; a name with no "." is a type alone.
    /// </summary>
    public ResourceName(string fullName)
    {
        int dot = fullName.IndexOf('.');
        TypeName = dot < 0 ? fullName : fullName.Substring(0, dot);
        Name = dot < 0 ? string.Empty : fullName.Substring(dot + 1);
        BundleName = fullName;
        FullName = fullName;
    }

    public ResourceName(string typeName, string name, string bundleName, string fullName)
    {
        TypeName = typeName;
        Name = name;
        BundleName = string.IsNullOrEmpty(bundleName) ? fullName : bundleName;
        FullName = fullName ?? (string.IsNullOrEmpty(name) ? typeName : typeName + "." + name);
    }

    /// <summary>
    /// Null when the name does not follow "type.name".
    /// </summary>
    public static ResourceName ParseResourceName(string fullName)
    {
        if (string.IsNullOrEmpty(fullName))
        {
            return null;
        }
        int dot = fullName.IndexOf('.');
        if (dot <= 0 || dot == fullName.Length - 1)
        {
            return null;
        }
        return new ResourceName(fullName);
    }

    public override string ToString()
    {
        return FullName;
    }
}
