using System;
using System.Text;
using SELDANOR;
using Xunit;

/// <summary>
/// SELDANOR.Encryption's calls into the native HossoEncryption library, the encoding of every TYPE1/TYPE2 request
/// body and answer.
/// </summary>
public class TrafficEncodingTests
{
	private static byte[] Take(Encryption.HossoResult result)
	{
		if (result.data == IntPtr.Zero)
		{
			return null;
		}
		byte[] bytes = Encryption.IntPtrToByteArray(result.data, result.size);
		Encryption.HossoFree(ref result);
		Assert.Equal(IntPtr.Zero, result.data);
		return bytes;
	}

	[Fact]
	public void BodyRoundTripsAndATamperedOneDoesNotDecode()
	{
		byte[] body = Encoding.UTF8.GetBytes("{\"registType\":1,\"userName\":\"騎士\"}");
		byte[] encoded = Take(Encryption.HossoEncrypt(body));
		Assert.NotEqual(body, encoded);
		Assert.Equal(body, Take(Encryption.HossoDecrypt(encoded)));

		encoded[encoded.Length - 1] ^= 1;
		Assert.Null(Take(Encryption.HossoDecrypt(encoded)));
	}
}
