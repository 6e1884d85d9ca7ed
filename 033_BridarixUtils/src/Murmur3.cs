using System;

namespace Bridarix.Utils
{
	/// <summary>
	/// MurmurHash3, x64 128-bit variant: a fast non-cryptographic hash (fingerprints).
	/// </summary>
	public static class Murmur3
	{
		private const ulong C1 = 0x87c37b91114253d5UL;
		private const ulong C2 = 0x4cf5ad432745937fUL;

		/// <summary>The 16-byte hash of data: h1 then h2, each little-endian.</summary>
		public static byte[] Hash128(byte[] data, uint seed)
		{
			int len = data.Length, blocks = len / 16;
			ulong h1 = seed, h2 = seed;
			for (int i = 0; i < blocks; i++)
			{
				ulong k1 = BitConverter.ToUInt64(data, i * 16), k2 = BitConverter.ToUInt64(data, i * 16 + 8);
				h1 ^= mixK1(k1);
				h1 = rotl(h1, 27) + h2;
				h1 = h1 * 5 + 0x52dce729;
				h2 ^= mixK2(k2);
				h2 = rotl(h2, 31) + h1;
				h2 = h2 * 5 + 0x38495ab5;
			}

			int tail = blocks * 16, rest = len & 15;
			ulong t1 = 0, t2 = 0;
			for (int i = rest - 1; i >= 8; i--)
				t2 = (t2 << 8) | data[tail + i];
			for (int i = Math.Min(rest, 8) - 1; i >= 0; i--)
				t1 = (t1 << 8) | data[tail + i];
			if (rest > 8)
				h2 ^= mixK2(t2);
			if (rest > 0)
				h1 ^= mixK1(t1);

			h1 ^= (ulong)len;
			h2 ^= (ulong)len;
			h1 += h2;
			h2 += h1;
			h1 = fmix(h1);
			h2 = fmix(h2);
			h1 += h2;
			h2 += h1;

			byte[] result = new byte[16];
			BitConverter.GetBytes(h1).CopyTo(result, 0);
			BitConverter.GetBytes(h2).CopyTo(result, 8);
			return result;
		}

		private static ulong mixK1(ulong k) => rotl(k * C1, 31) * C2;
		private static ulong mixK2(ulong k) => rotl(k * C2, 33) * C1;
		private static ulong rotl(ulong x, int r) => (x << r) | (x >> (64 - r));

		private static ulong fmix(ulong k)
		{
			k ^= k >> 33;
			k *= 0xff51afd7ed558ccdUL;
			k ^= k >> 33;
			k *= 0xc4ceb9fe1a85ec53UL;
			k ^= k >> 33;
			return k;
		}
	}
}
