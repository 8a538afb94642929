/*
 * Holds the renderer's settings with their defaults, the fixed codeword values, and the mode
 * lookup tables. The constructor creates the module grid, the size description and a codeword
 * buffer, builds brushes from the default colours, and calls EncodeSettings last. DrawMatrix packs
 * modules one bit each and applies the orientation only when a module is read. SymbolInfo
 * describes one symbol size, and SymbolTable lists every size in order, ending with a sentinel
 * entry.
 */
using System.Drawing;
using System.Drawing.Printing;
using System.Text;

using Barcodes.DataMatrix;

namespace Barcodes.Engine
{
	internal sealed partial class MatrixRenderer
	{
		// Converts data to an encoded data codewords
		PreferredFormats preferredFormat = PreferredFormats.fAuto; // preferred matrix format
		EncodingModes encodingMode = EncodingModes.eBASE256; 		   // Encoding mode
		Orientations orientation = Orientations.Degrees0;             // Specifies orientation for display

		/// <summary>
		/// Initial text comes from the embedded string resource, so the renderer has data to encode
		/// when the constructor calls EncodeSettings.
		/// </summary>
		string dataToEncode = EmbeddedStrings.ReadText214();
		bool freezeEncode = false; // Freezes encoding.

		Color backColor = Color.White;
		Color foreColor = Color.Black;

        //[TRANSPARENT]
		bool transparent = true; // Transparent drawing
        
        //[CENTERLIZE]
		HorizontalAlignment alignH = HorizontalAlignment.hCenter;
		VerticalAlignment alignV = VerticalAlignment.vCenter;

		//[QUIETZONE]
		bool quietZone = false; //Adds quiet zone

		/// <summary>
		/// Defaults describe symbol 1 of 2 with message ID 1; they matter only when
		/// structuredAppend is true.
		/// </summary>
		int structuredAppendPos = 1;       // Position of Structured append
		int structuredAppendTotal = 2;       // Total number of symbols in structured append
		int structuredAppendId = 1;       // ID of structured append message

		int quietZoneSize = 1;        //Size of quiet zone

		//[COMPRESSION]
		int jpegQuality = 100;      //JPEG compression quality

		/// <summary>
		/// Both start false and are left for the encoding code to set.
		/// </summary>
		bool isDataToEncodeOk = false; 
		bool isMatrixSizeOk = false; 

		bool structuredAppend = false;   // True for Structured append
        
		ErrorCodes lastError = ErrorCodes.EC_OK;

		CodewordBuffer codewords;
		DrawMatrix drawMatrix;
		Rectangle drawArea;
		SymbolInfo symbolInfo;
		SolidBrush foreBrush;
		SolidBrush backBrush;
		Bitmap bitmap;

		// Codeword values
		static readonly byte LatchBase256 = 231;
		static readonly byte LatchText = 239;
		static readonly byte Fnc1 = 232;
		static readonly byte ReaderProgramming = 234;
		static readonly byte StructuredAppendCodeword = 233;
		static readonly byte Pad = 129;
		static readonly byte UpperShift = 235;
		static readonly byte Eci = 241;
		static readonly byte Macro05 = 236;
		static readonly byte Macro06 = 237;
		static readonly byte LatchC40 = 230;
		static readonly byte Unlatch = 254;
		static readonly byte Shift1 = 0;
		static readonly byte Shift2 = 1;
		static readonly byte Shift3 = 2;
		static readonly byte LatchEdifact = 240;
		static readonly byte LatchX12 = 238;

		/// <summary>
		/// Converts between millimetres and inches; for example 0.5 mm at 300 dpi is 0.5 / 25.4 *
		/// 300, about 5.9 pixels.
		/// </summary>
		static readonly double MillimetersPerInch = 25.4;   // millimetres per inch

		static readonly byte[] C40Values = new byte[]{
			255, 0, 33, 96, 255, 1, 34, 97, 255, 2, 35, 98, 32, 3, 36, 99,
			48, 4, 37, 100, 49, 5, 38, 101, 50, 6, 39, 102, 51, 7, 40, 103,
			52, 8, 41, 104, 53, 9, 42, 105, 54, 10, 43, 106, 55, 11, 44, 107,
			56, 12, 45, 108, 57, 13, 46, 109, 65, 14, 47, 110, 66, 15, 58, 111,
			67, 16, 59, 112, 68, 17, 60, 113, 69, 18, 61, 114, 70, 19, 62, 115,
			71, 20, 63, 116, 72, 21, 64, 117, 73, 22, 91, 118, 74, 23, 92, 119,
			75, 24, 93, 120, 76, 25, 94, 121, 77, 26, 95, 122, 78, 27, 255, 123,
			79, 28, 255, 124, 80, 29, 255, 125, 81, 30, 255, 126, 82, 31, 255, 127,
			83, 255, 255, 255, 84, 255, 255, 255, 85, 255, 255, 255, 86, 255, 255, 255,
			87, 255, 255, 255, 88, 255, 255, 255, 89, 255, 255, 255, 90, 255, 255, 255
		};

		static readonly byte[] TextValues = new byte[]{
			255, 0, 33, 96, 255, 1, 34, 65, 255, 2, 35, 66, 32, 3, 36, 67,
			48, 4, 37, 68, 49, 5, 38, 69, 50, 6, 39, 70, 51, 7, 40, 71,
			52, 8, 41, 72, 53, 9, 42, 73, 54, 10, 43, 74, 55, 11, 44, 75,
			56, 12, 45, 76, 57, 13, 46, 77, 97, 14, 47, 78, 98, 15, 58, 79,
			99, 16, 59, 80, 100, 17, 60, 81, 101, 18, 61, 82, 102, 19, 62, 83,
			103, 20, 63, 84, 104, 21, 64, 85, 105, 22, 91, 86, 106, 23, 92, 87,
			107, 24, 93, 88, 108, 25, 94, 89, 109, 26, 95, 90, 110, 27, 255, 123,
			111, 28, 255, 124, 112, 29, 255, 125, 113, 30, 255, 126, 114, 31, 255, 127,
			115, 255, 255, 255, 116, 255, 255, 255, 117, 255, 255, 255, 118, 255, 255, 255,
			119, 255, 255, 255, 120, 255, 255, 255, 121, 255, 255, 255, 122, 255, 255, 255
		};

		// -----------
		// Constructor
		public MatrixRenderer()
		{
			// EncodeSettings runs last because it can use the grid, size info, buffer and brushes
			// created here; the brushes take the default colours set above.
			drawMatrix = new DrawMatrix();
			symbolInfo = new SymbolInfo();
			codewords = new CodewordBuffer(1000);
			foreBrush = new SolidBrush(foreColor);
			backBrush = new SolidBrush(backColor);
			EncodeSettings();
		}
	}

	/// <summary>
	/// Stores the unrotated symbol as a row-major bit array, most significant bit first, and
	/// applies the orientation only when modules are read.
	/// </summary>
	internal class DrawMatrix
	{
		Orientations orientation;
		/// <summary>
		/// Sized by (rows * columns + 7) / 8; a 10x10 symbol needs 100 bits, so 13 bytes.
		/// </summary>
		byte[] matrixBits;
		short rows;
		short columns;

		static readonly byte[] BitMasks = new byte[]{
			128,64,32,16,8,4,2,1
		};

		/// <summary>
		/// A quarter turn swaps the reported rows and columns; 180 degrees does not.
		/// </summary>
		bool Turned
		{
			get { return orientation == Orientations.Degrees90 || orientation == Orientations.Degrees270; }
		}

		// Rows and columns of the turned symbol
		public int Rows
		{
			// An 8x18 symbol turned 90 degrees reports 18 rows and 8 columns.
			get { return Turned ? columns : rows; }
		}

		public int Columns
		{
			get { return Turned ? rows : columns; }
		}

		/// <summary>
		/// Builds a new lightweight row view on each call, so drawMatrix[r][c] reads one module
		/// through Module without copying bits.
		/// </summary>
		public DrawMatrixRow this[int row]
		{
			get { return new DrawMatrixRow(row, this); }
		}

		// Lays out the whole symbol: each data region framed by its finder pattern (solid left
		// column and bottom row, alternating top row and right column), filled from the placement.
		public void Fill(SymbolInfo info, PlacementMap placement, byte[] symbolCodewords, Orientations turn)
		{
			// Only remembered here; the bits below are laid out unrotated and Module applies the
			// turn.
			orientation = turn;
			rows = info.RowCount;
			columns = info.ColumnCount;
			matrixBits = new byte[(rows * columns + 7) / 8];
			// Each region plus its two-module frame; a 32x32 symbol with 14-module regions gives
			// 16, so a 2 by 2 grid of regions.
			int regionHeight = info.RegionRows + 2, regionWidth = info.RegionColumns + 2;
			for (int r = 0; r < rows; r++)
			{
				for (int c = 0; c < columns; c++)
				{
					int inRow = r % regionHeight, inColumn = c % regionWidth;
					bool dark;
					// Solid left column and bottom row are checked first, so a frame corner shared
					// with the alternating edges is always dark.
					if (inColumn == 0 || inRow == regionHeight - 1)
					{
						dark = true;
					}
					else if (inRow == 0)
					{
						// With a region width of 16, inColumn 15 is odd, so the top-right corner
						// is light.
						dark = inColumn % 2 == 0;
					}
					else if (inColumn == regionWidth - 1)
					{
						dark = inRow % 2 == 1;
					}
					else
					{
						// Strips the frames to reach placement coordinates; in a 32x32 symbol row
						// 17 gives 17 / 16 * 14 + 1 - 1 = 14.
						int cell = placement[r / regionHeight * info.RegionRows + inRow - 1][c / regionWidth * info.RegionColumns + inColumn - 1];
						// Cells below 10 are fixed modules, dark only when 1; larger cells hold
						// codeword number times ten plus bit number, so 23 reads codeword index 1
						// with BitMasks[2], value 32.
						dark = cell < 10 ? cell == 1 : (symbolCodewords[cell / 10 - 1] & BitMasks[cell % 10 - 1]) != 0;
					}
					if (dark)
					{
						// Module index 100 sets bit mask 8 in byte 12.
						matrixBits[(r * columns + c) / 8] |= BitMasks[(r * columns + c) % 8];
					}
				}
			}
		}

		// The module at (row, col) of the symbol turned clockwise by its orientation
		bool Module(int row, int col)
		{
			// Maps a turned coordinate back to the stored one; for an 8x18 symbol at 90 degrees,
			// (0, 0) reads stored row 7, column 0, so the bottom-left module appears top-left.
			int r = row, c = col;
			switch (orientation)
			{
				case Orientations.Degrees90:
					r = rows - 1 - col;
					c = row;
					break;
				case Orientations.Degrees180:
					r = rows - 1 - row;
					c = columns - 1 - col;
					break;
				case Orientations.Degrees270:
					r = col;
					c = columns - 1 - row;
					break;
			}
			int index = r * columns + c;
			return (matrixBits[index / 8] & BitMasks[index % 8]) != 0;
		}

		/// <summary>
		/// Keeps a reference to the parent and a row number only; reads always go to the parent's
		/// current bits.
		/// </summary>
		internal class DrawMatrixRow
		{

			DrawMatrix drawMatrix;
			int rowIndex;

			public DrawMatrixRow(int rowIdx, DrawMatrix pDrawMatrix)
			{
				this.rowIndex = rowIdx;
				this.drawMatrix = pDrawMatrix;
			}

			public bool this[int col]
			{
				get { return drawMatrix.Module(rowIndex, col); }
			}
		}

	}


	/// <summary>
	/// Describes one symbol size: total and mapping dimensions, codeword counts, region size and
	/// interleaved block count.
	/// </summary>
	internal class SymbolInfo
	{
		public PreferredFormats Format;
		/// <summary>
		/// Row size including ECC
		/// </summary>
		public short RowCount;
		/// <summary>
		/// Column size including ECC
		/// </summary>
		public short ColumnCount;

		/// <summary>
		/// Data Mapping without ECC
		/// </summary>
		public short MappingRowCount;
		/// <summary>
		/// Data Mapping without ECC
		/// </summary>
		public short MappingColumnCount;

		/// <summary>
		/// These match the Data and ECB columns of the table below, for example 62 and 36 for
		/// 32x32.
		/// </summary>
		public short DataCount;
		public short ErrorCount;

		//	+---------+-------------------+--------------+
		//	| ECC 200 | ECC 0-140   bytes | Rapid layout |
		//	+---------+-------------------+--------------+
		//	| symbol  | Max. # of bytes	  | Symbol | Data|
		//	|   size  | Data       ECB    | Matrix |Region|
		//	+---------+-------------------+--------------+
		//	|10 x 10  |   3          5    |    8 x 8     |
		//	|12 x 12  |   5          7    |   10 x 10    |
		//	|14 x 14  |   8         10    |   12 x 12    |
		//	|16 x 16  |  12         12    |   14 x 14    |
		//	|18 x 18  |  18         14    |   16 x 16    |
		//	|20 x 20  |  22         18    |   18 x 18    |
		//	|22 x 22  |  30         20    |   20 x 20    |
		//	|24 x 24  |  36         24    |   22 x 22    |
		//	|26 x 26  |  44         28    |   24 x 24    |
		//	|32 x 32  |  62         36    |   14 x 14    |
		//	|36 x 36  |  86         42    |   16 x 16    |
		//	|40 x 40  | 114         48    |   18 x 18    |
		//	|44 x 44  | 144         56    |   20 x 20    |
		//	|48 x 48  | 174         68    |   22 x 22    |
		//	|52 x 52  | 204         84    |   24 x 24    |
		//	|64 x 64  | 280        112    |   14 x 14    |
		//	|72 x 72  | 368        144    |   16 x 16    |
		//	|80 x 80  | 456        192    |   18 x 18    |
		//	|88 x 88  | 576        224    |   20 x 20    |
		//	|96 x 96  | 696        272    |   22 x 22    |
		//	|104x 104 | 816        336    |   24 x 24    |
		//	|120x 120 |1050        408    |   18 x 18    |
		//	|132x 132 |1304        496    |   20 x 20    |
		//	|144x 144 |1558        620    |   22 x 22    |

		/// <summary>
		/// Data Region rows
		/// </summary>
		public short RegionRows;
		/// <summary>
		/// Data Region columns
		/// </summary>
		public short RegionColumns;

		// Interleaved data blocks

		public short InterleavedBlocks;

		public SymbolInfo()
		{
		}
		public SymbolInfo(PreferredFormats _format, short _nrow, short _ncol, short _nrowMapping, short _ncolMapping,
			short _dataCount, short _errCount, short _regionRows, short _regionCols, short _interlBlocks)
		{
			Format = _format;
			RowCount = _nrow;
			ColumnCount = _ncol;
			MappingRowCount = _nrowMapping;
			MappingColumnCount = _ncolMapping;
			DataCount = _dataCount;
			ErrorCount = _errCount;
			RegionRows = _regionRows;
			RegionColumns = _regionCols;
			InterleavedBlocks = _interlBlocks;
		}
	}

	/// <summary>
	/// The private constructor stops instances; only the static Symbols array is used.
	/// </summary>
	internal sealed class SymbolTable
	{
		private SymbolTable()
		{
		}

		/// <summary>
		/// Square sizes ascending, then the rectangular sizes, then a sentinel with format -1 and
		/// all zeros; mapping size is total minus two per region, so 32x32 with two 14-module
		/// regions maps 28x28.
		/// </summary>
		static public readonly SymbolInfo[] Symbols = new SymbolInfo[] {
			new SymbolInfo(PreferredFormats.Size10x10, 10, 10, 8, 8, 3, 5, 8, 8, 1),
			new SymbolInfo(PreferredFormats.Size12x12, 12, 12, 10, 10, 5, 7, 10, 10, 1),
			new SymbolInfo(PreferredFormats.Size14x14, 14, 14, 12, 12, 8, 10, 12, 12, 1),
			new SymbolInfo(PreferredFormats.Size16x16, 16, 16, 14, 14, 12, 12, 14, 14, 1),
			new SymbolInfo(PreferredFormats.Size18x18, 18, 18, 16, 16, 18, 14, 16, 16, 1),
			new SymbolInfo(PreferredFormats.Size20x20, 20, 20, 18, 18, 22, 18, 18, 18, 1),
			new SymbolInfo(PreferredFormats.Size22x22, 22, 22, 20, 20, 30, 20, 20, 20, 1),
			new SymbolInfo(PreferredFormats.Size24x24, 24, 24, 22, 22, 36, 24, 22, 22, 1),
			new SymbolInfo(PreferredFormats.Size26x26, 26, 26, 24, 24, 44, 28, 24, 24, 1),
			new SymbolInfo(PreferredFormats.Size32x32, 32, 32, 28, 28, 62, 36, 14, 14, 1),
			new SymbolInfo(PreferredFormats.Size36x36, 36, 36, 32, 32, 86, 42, 16, 16, 1),
			new SymbolInfo(PreferredFormats.Size40x40, 40, 40, 36, 36, 114, 48, 18, 18, 1),
			new SymbolInfo(PreferredFormats.Size44x44, 44, 44, 40, 40, 144, 56, 20, 20, 1),
			new SymbolInfo(PreferredFormats.Size48x48, 48, 48, 44, 44, 174, 68, 22, 22, 1),
			new SymbolInfo(PreferredFormats.Size52x52, 52, 52, 48, 48, 204, 84, 24, 24, 2),
			new SymbolInfo(PreferredFormats.Size64x64, 64, 64, 56, 56, 280, 112, 14, 14, 2),
			new SymbolInfo(PreferredFormats.Size72x72, 72, 72, 64, 64, 368, 144, 16, 16, 4),
			new SymbolInfo(PreferredFormats.Size80x80, 80, 80, 72, 72, 456, 192, 18, 18, 4),
			new SymbolInfo(PreferredFormats.Size88x88, 88, 88, 80, 80, 576, 224, 20, 20, 4),
			new SymbolInfo(PreferredFormats.Size96x96, 96, 96, 88, 88, 696, 272, 22, 22, 4),
			new SymbolInfo(PreferredFormats.Size104x104, 104, 104, 96, 96, 816, 336, 24, 24, 6),
			new SymbolInfo(PreferredFormats.Size120x120, 120, 120, 108, 108, 1050, 408, 18, 18, 6),
			new SymbolInfo(PreferredFormats.Size132x132, 132, 132, 120, 120, 1304, 496, 20, 20, 8),
			new SymbolInfo(PreferredFormats.Size144x144, 144, 144, 132, 132, 1558, 620, 22, 22, 10),
			new SymbolInfo(PreferredFormats.Size8x18, 8, 18, 6, 16, 5, 7, 6, 16, 1),
			new SymbolInfo(PreferredFormats.Size8x32, 8, 32, 6, 28, 10, 11, 6, 14, 1),
			new SymbolInfo(PreferredFormats.Size12x26, 12, 26, 10, 24, 16, 14, 10, 24, 1),
			new SymbolInfo(PreferredFormats.Size12x36, 12, 36, 10, 32, 22, 18, 10, 16, 1),
			new SymbolInfo(PreferredFormats.Size16x36, 16, 36, 14, 32, 32, 24, 14, 16, 1),
			new SymbolInfo(PreferredFormats.Size16x48, 16, 48, 14, 44, 49, 28, 14, 22, 1),
			new SymbolInfo((PreferredFormats)(-1), 0, 0, 0, 0, 0, 0, 0, 0, 0)
		};

	}
}
