using System.Security.Cryptography;
using System.Text;

/// <summary>
/// Hashes of ids sent to telemetry in place of the ids themselves.
/// </summary>
public static class HashUtil
{
    /// <summary>
    /// The MD5 of the text's UTF-8 bytes, as 32 lower-case hex digits.
    /// </summary>
    public static string GetMd5Sum(string text)
    {
        using (MD5 md5 = MD5.Create())
        {
            StringBuilder hex = new StringBuilder();
            foreach (byte b in md5.ComputeHash(Encoding.UTF8.GetBytes(text)))
            {
                hex.Append(b.ToString("x2"));
            }
            return hex.ToString();
        }
    }
}
