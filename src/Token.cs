using System.Security.Cryptography;
using System.Text;

/// <summary>
/// The server checks each request's token against the id sent with it: the lowercase hex MD5 of
/// the id's UTF-8 bytes.
/// </summary>
public static class Token {

	public static string Md5Sum(string text){
		return System.Convert.ToHexStringLower(MD5.HashData(Encoding.UTF8.GetBytes(text)));
	}
}
