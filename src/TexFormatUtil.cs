using System;

public static class TexFormatUtil
{
    /// <summary>
    /// Reads the server's texture format name; a name that is not a TexFormat gives the fallback.
    /// </summary>
    public static TexFormat ParseToTexFormat(string texFormat, TexFormat fallback)
    {
        TexFormat result;
        return Enum.TryParse(texFormat, true, out result) ? result : fallback;
    }
}
