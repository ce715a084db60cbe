// The project's own small symmetric scheme for packets (JNetClient, chat, robot and the stand-in
// server) and for the saved login strings: each byte is XORed with a 16-byte key and with the
// previous cipher byte (start 0x5A).
using System;
using System.Text;

namespace UtilSys
{
	public static partial class JUtil
	{
		private static readonly byte[] s_byKey = new byte[]
		{
			0x3C, 0xA7, 0x19, 0xE4, 0x52, 0x8B, 0xD1, 0x06, 0x7F, 0x2E, 0xC8, 0x95, 0x41, 0xBA, 0x6D, 0xF3
		};

		public static byte[] EncryptData(byte[] bySrc)
		{
			byte[] byDst = new byte[bySrc.Length];
			byte byPrev = 0x5A;
			for (int i = 0; i < bySrc.Length; i++)
			{
				byDst[i] = (byte)(bySrc[i] ^ s_byKey[i & 15] ^ byPrev);
				byPrev = byDst[i];
			}
			return byDst;
		}

		public static void DecryptData(byte[] bySrc, out byte[] byDst)
		{
			byDst = new byte[bySrc.Length];
			byte byPrev = 0x5A;
			for (int i = 0; i < bySrc.Length; i++)
			{
				byDst[i] = (byte)(bySrc[i] ^ s_byKey[i & 15] ^ byPrev);
				byPrev = bySrc[i];
			}
		}

		public static string EncryptString(string strSrc)
		{
			return Convert.ToBase64String(EncryptData(Encoding.UTF8.GetBytes(strSrc ?? string.Empty)));
		}

		/// <summary>
		/// Reverses EncryptString. Text that EncryptString did not make gives no readable result:
		/// an empty string when it is not Base64.
		/// </summary>
		public static string DecryptString(string strSrc)
		{
			byte[] byData;
			try
			{
				byData = Convert.FromBase64String(strSrc ?? string.Empty);
			}
			catch (FormatException)
			{
				return string.Empty;
			}
			byte[] byPlain;
			DecryptData(byData, out byPlain);
			return Encoding.UTF8.GetString(byPlain);
		}
	}
}
