/*
 * Holds the lookup tables for error correction codewords; the constructor fills the exponent and
 * log tables through BuildTables for npar, then runs BuildGenerator. CodewordEntry pairs a byte
 * with a flag.
 */
using System.Collections;

namespace Barcodes.Engine
{
	internal class CodewordEntry
	{
		public byte Value; //data byte
		public bool Flag;

		public CodewordEntry(byte s, bool b)
		{
			Value = s;
			Flag = b;
		}
	}

	internal class CodewordList : System.Collections.ArrayList
	{
		public CodewordList(int cap)
			: base(cap)
		{
		}
	}

	internal partial class ErrorCorrectionTables
	{
		ushort halfByteBits = 4;
		ushort byteBits = 8;
		int[] dataBuffer = new int[280];
		int[] expTable = new int[512];
		int[] logTable = new int[256];
		int[] generator = new int[140];
		public ErrorCorrectionTables(ushort npar)
		{
			BuildTables(npar);
			BuildGenerator();
		}
	}

}
