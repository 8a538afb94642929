using System.Collections.Generic;

namespace Barcodes.Engine
{
	internal partial class ErrorCorrectionTables
	{
		int parityCount; // check codewords per block

		// Builds the GF(256) exponent and log tables over the prime polynomial 301.
		void BuildTables(ushort npar)
		{
			parityCount = npar;
			int x = 1;
			for (int i = 0; i < 255; i++)
			{
				expTable[i] = expTable[i + 255] = x;
				logTable[x] = i;
				x <<= 1;
				if (x > 255)
				{
					x ^= 301;
				}
			}
		}

		// Builds the generator polynomial with the roots a^1 .. a^npar; generator[j] is the factor of x^j.
		void BuildGenerator()
		{
			generator[0] = 1;
			for (int i = 1; i <= parityCount; i++)
			{
				for (int j = i; j > 0; j--)
				{
					generator[j] = generator[j - 1] ^ Multiply(generator[j], expTable[i]);
				}
				generator[0] = Multiply(generator[0], expTable[i]);
			}
		}

		int Multiply(int a, int b)
		{
			return a == 0 || b == 0 ? 0 : expTable[logTable[a] + logTable[b]];
		}

		// The check codewords of one block: the remainder of data(x) * x^npar divided by the generator.
		public byte[] CheckCodewords(List<byte> block)
		{
			byte[] check = new byte[parityCount];
			foreach (byte value in block)
			{
				int feedback = value ^ check[0];
				for (int k = 0; k < parityCount - 1; k++)
				{
					check[k] = (byte)(check[k + 1] ^ Multiply(feedback, generator[parityCount - 1 - k]));
				}
				check[parityCount - 1] = (byte)Multiply(feedback, generator[0]);
			}
			return check;
		}
	}
}
