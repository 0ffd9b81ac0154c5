/*
 * Provides Rijndael encryption and decryption (128-bit blocks, CBC, PKCS7), SHA-256 and MD5 hex
 * digests, a repeating XOR over a 16-byte key, and calls into a native library that returns its
 * results as unmanaged buffers. The Rijndael pair shares the static _key and _iv. Encryption
 * stores its freshly generated key and IV there, and decryption falls back to them when no key or
 * IV is passed. Native results must be copied with IntPtrToByteArray before HossoFree releases
 * them.
 */
using System.Text;
using System;
using System.Security;
using System.Security.Cryptography;
using System.Runtime.InteropServices;
using UnityEngine;

namespace SELDANOR
{
	public class Encryption {
		// Rijndael을 위한 키 정보 저장
		public static byte[] _key = null;
		public static byte[] _iv = null;
		// Rijndael을 위한 키 정보 저장 끝
		[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
		public struct HossoResult {
			public System.IntPtr data;
			public int size;

			public void reset() {
				data = default(System.IntPtr);
				size = 0;
			}
		}

		[DllImport("HossoEncryption", EntryPoint="hosso_encrypt")]
		private static extern void hosso_encrypt(byte[] input, int inputSize, int seed, ref HossoResult result);

		[DllImport("HossoEncryption", EntryPoint="hosso_decrypt")]
		private static extern void hosso_decrypt(byte[] input, int inputSize, ref HossoResult result);

		[DllImport("HossoEncryption", EntryPoint="hosso_free")]
		private static extern void hosso_free(ref HossoResult result);

		public static string _debug = string.Empty;

		public static byte[] RijndaelEncrypt(byte[] plainBytes, byte[] key, byte[] iv) {
			RijndaelManaged rDel = new RijndaelManaged();			

			rDel.KeySize = 128;
			rDel.BlockSize = 128;
			rDel.Mode = CipherMode.CBC;
			rDel.Padding = PaddingMode.PKCS7;
			// A random key and IV are always made and saved to _key and _iv before any
			// caller-supplied values replace them on rDel.
			rDel.GenerateKey();
			rDel.GenerateIV();			

			_key = rDel.Key;
			_iv = rDel.IV;
			if(key != null) rDel.Key = key;
			if(iv != null) rDel.IV = iv;

			if(_key != null && _iv != null) {
				_debug = "_key("+(_key.Length)+"):"+Encoding.UTF8.GetString(_key)+"\n"+"_iv("+(_iv.Length)+"):"+Convert.ToBase64String(_iv);
			}

			if(key != null && iv != null) {
				_debug = "key("+(key.Length)+"):"+Encoding.UTF8.GetString(key)+"\n"+"iv("+(iv.Length)+"):"+Convert.ToBase64String(iv);
			}

			ICryptoTransform enc = rDel.CreateEncryptor();
			// PKCS7 always adds padding, so the output is the next multiple of 16 above the input
			// length: 20 bytes give 32, and 16 bytes also give 32.
			byte[] result = enc.TransformFinalBlock(plainBytes, 0, plainBytes.Length);
			enc.Dispose();

			return result;
		}

		public static byte[] RijndaelDecrypt(byte[] encryptBytes, byte[] key, byte[] iv) {
			RijndaelManaged rDel = new RijndaelManaged();			

			rDel.KeySize = 128;
			rDel.BlockSize = 128;
			rDel.Mode = CipherMode.CBC;
			rDel.Padding = PaddingMode.PKCS7;
			
			if(_key != null && _iv != null) {
				_debug = "_key("+(_key.Length)+"):"+Encoding.UTF8.GetString(_key)+"\n"+"_iv("+(_iv.Length)+"):"+Convert.ToBase64String(_iv);
			}

			if(key != null && iv != null) {
				_debug = "key("+(key.Length)+"):"+Encoding.UTF8.GetString(key)+"\n"+"iv("+(iv.Length)+"):"+Convert.ToBase64String(iv);
			}

			if(_key != null) rDel.Key = _key;
			if(_iv != null) rDel.IV = _iv;
			// Caller-supplied key and IV take precedence over the stored ones, because they are
			// assigned last.
			if(key != null) rDel.Key = key;
			if(iv != null) rDel.IV = iv;

			ICryptoTransform dec = rDel.CreateDecryptor();
			byte[] result = null;
			try {
				result = dec.TransformFinalBlock(encryptBytes, 0, encryptBytes.Length);
			}
			catch {
				Debug.Log("TransformFinalBlock:error");
			}
			dec.Dispose();

			return result;
		}

		public static string SHA256Encode(string value) {
			return SHA256Encode(Encoding.UTF8.GetBytes(value));
		}

		public static string SHA256Encode(byte[] bytes) {
			SHA256 shaM = SHA256.Create();
			byte[] result = shaM.ComputeHash(bytes);

			var sb = new StringBuilder();
			foreach (var b in result) {
				// Two lowercase hex digits per byte, giving 64 characters for SHA-256 and 32 for
				// MD5 below.
				sb.Append(b.ToString("x2"));
			}

			return sb.ToString();
		}
		
		public static string MD5Encode(byte[] bytes) {
			MD5 md5 = MD5.Create();
			byte[] result = md5.ComputeHash(bytes);

			var sb = new StringBuilder();
			foreach (var b in result) {
				sb.Append(b.ToString("x2"));
			}

			return sb.ToString();
		}

		public static byte[] ObfuscationEncode(byte[] value, byte[] keyBuffer, int timestamp, int indexMask, int rshiftValue) {
			byte[] result = new byte[value.Length];
			// Example: timestamp 0x1234, indexMask 0xF0 and rshiftValue 4 give 0x30 >> 4 = 3, so
			// byte i is XORed with keyBuffer[(3+i)%16]. keyBuffer must hold at least 16 bytes.
			// Applying the method twice with the same arguments restores the input.
			int startIndex = (timestamp & indexMask) >> rshiftValue;

			for (int i = 0; i < value.Length; i++) {
				byte keyValue = keyBuffer[(startIndex + i) % 16];
				result[i] = (byte)(value[i] ^ keyValue);
			}

			return result;
		}

		public static byte[] IntPtrToByteArray(System.IntPtr pointer, int length) {
			byte[] result = new byte[length];
			Marshal.Copy(pointer, result, 0, length);
			return result;
        }

		public static HossoResult HossoEncrypt(byte[] input) {
			_debug = string.Empty;

			HossoResult result = new HossoResult();
			result.reset();
			byte[] seedBytes = new byte[4];
			using (RandomNumberGenerator rng = RandomNumberGenerator.Create()) {
				rng.GetBytes(seedBytes);
			}
			// Clearing the sign bit keeps the seed non-negative; for example, 0xFFFFFFFF becomes
			// 0x7FFFFFFF.
			int seed = BitConverter.ToInt32(seedBytes, 0) & 0x7FFFFFFF;

			// The returned buffer belongs to the native library; pass the result to HossoFree once
			// its bytes have been copied.
			hosso_encrypt(input, input.Length, seed, ref result);

			return result;
        }

		public static HossoResult HossoDecrypt(byte[] input) {
			HossoResult result = new HossoResult();
			result.reset();

			hosso_decrypt(input, input.Length, ref result);

			return result;
		}

		public static void HossoFree(ref HossoResult result) {
			hosso_free(ref result);
			// Zeroing after the release leaves no stale pointer or size in the caller's copy.
			result.reset();
		}
	}
}
