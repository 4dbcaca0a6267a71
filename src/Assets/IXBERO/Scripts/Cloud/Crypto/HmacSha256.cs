using System.Security.Cryptography;

namespace IXBERO.Cloud.Crypto
{
	/// <summary>
	/// HMAC-SHA256 with the given key.
	/// </summary>
	public class HmacSha256
	{
		private readonly byte[] _key;

		public HmacSha256(byte[] key)
		{
			_key = key;
		}

		public byte[] ComputeHash(byte[] data)
		{
			using (HMACSHA256 hmac = new HMACSHA256(_key))
			{
				return hmac.ComputeHash(data);
			}
		}
	}
}
