using System.IO;
using System.Security.Cryptography;
using System.Text;

/// <summary>
/// MD5 of a stream as lower-case hex, the form md5.json holds.
/// </summary>
public class MD5Helper
{
	public static string getMD5ByStream(Stream stream)
	{
		using (MD5 md5 = MD5.Create())
		{
			StringBuilder sb = new StringBuilder();
			foreach (byte b in md5.ComputeHash(stream))
			{
				sb.Append(b.ToString("x2"));
			}
			return sb.ToString();
		}
	}
}
