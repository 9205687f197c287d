using System;
using System.Security.Cryptography;
using System.Text;


/// <summary>
///     Class for SHA1 hash computing
/// </summary>
public class SHA1
{
    private static String sol1 = "YOUR_SALT_HERE";

    public static string HashPure(string data)
    {
        return Encode(data);
    }

    /// <summary>
    ///     Hash compute
    /// </summary>
    /// <param name="data">
    ///     Value for hash compute
    /// </param>
    /// <returns>
    ///     string.
    /// </returns>
    public static string Hash(String data)
    {
        return Encode(sol1 + data);
    }

    /// <summary>
    ///     Hash Encoding
    /// </summary>
    /// <param name="unhashed">
    ///     Value for hash encoding
    /// </param>
    /// <returns>
    ///     string.
    /// </returns>
    private static string Encode(string unhashed)
    {
        var enc = new UTF8Encoding();
        byte[] data = enc.GetBytes(unhashed);
        var sHA1Managed = new SHA1Managed();
        byte[] result = sHA1Managed.ComputeHash(data);
        var sb = new StringBuilder();
        for (int i = 0; i < result.Length; i++)
        {
            sb.Append(result[i].ToString("x2"));
        }
        return sb.ToString();
    }
}
