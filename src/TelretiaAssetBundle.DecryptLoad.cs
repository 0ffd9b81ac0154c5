// STAND-IN, DECODES NOTHING. The game keeps some of its asset bundles encrypted and decrypts them
// on load (DecryptLoad, with RS.Encryption). Those are the game's own hidden resources, so this
// stand-in decodes nothing: it reads the file and hands its bytes on unchanged.
using System.Collections;
using System.IO;

namespace RS.Encryption
{
	/// <summary>Stand-in for the asset decryption: hands the bytes on unchanged.</summary>
	public static class AssetDecryptor
	{
		public static byte[] Decrypt(byte[] data)
		{
			return data;
		}
	}
}

public partial class TelretiaAssetBundle
{
	/// <summary>
	/// Reads the bundle file at path into s_kDecryptedData (unchanged, see the top of this file);
	/// null when the file cannot be read.
	/// </summary>
	private static IEnumerator DecryptLoad(string path)
	{
		s_kDecryptedData = File.Exists(path) ? RS.Encryption.AssetDecryptor.Decrypt(File.ReadAllBytes(path)) : null;
		yield break;
	}
}
