/*
 * Tests that drive DataMatrixCFControl through its public members and check the results by
 * decoding the drawn, painted or saved images with ZXing.Net. Matrix builds a control with the
 * mode and format set ahead of the data. Read sizes a bitmap with GetMatrixSize at four pixels a
 * module, draws into it with DrawMatrixToSize and decodes it, so most tests compare the decoded
 * text with DataToEncode. Other tests cover the change events, deferred and frozen encoding,
 * painting, the error codes, structured append and each output.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using Clipboard = System.Windows.Forms.Clipboard;
using Barcodes.DataMatrix;
using Xunit;
using ZXing;
using ZXing.Common;

public class DataMatrixCFControlTests
{
	static DataMatrixCFControl Matrix(string data, EncodingModes mode = EncodingModes.eAuto, PreferredFormats format = PreferredFormats.fAuto)
	{
		// Mode and format are set before DataToEncode, so the encoding that counts is the one made
		// for the data under them; the quiet zone and the opaque background give the symbol a
		// light border in every image.
		DataMatrixCFControl control = new DataMatrixCFControl { EncodingMode = mode, PreferredFormat = format, Transparent = false, QuietZone = true };
		control.DataToEncode = data;
		return control;
	}

	static Result Decode(Bitmap image)
	{
		// ISO-8859-1 matches the one-byte-a-character encoding, so characters 128 to 255 decode
		// back to the same string.
		DecodingOptions options = new DecodingOptions { PossibleFormats = new[] { BarcodeFormat.DATA_MATRIX }, TryHarder = true, CharacterSet = "ISO-8859-1" };
		return new BarcodeReader { Options = options }.Decode(image);
	}

	// The symbol drawn with modules of 4 pixels
	static Result Read(DataMatrixCFControl control)
	{
		double width, height;
		// With pixels in and out, width is modules * 4 * 96 / 96; a 10x10 symbol with a one-module
		// quiet zone gives 12 * 4 = 48 pixels.
		Assert.Equal(ErrorCodes.EC_OK, control.GetMatrixSize(4, 96, 96, Dimensions.dmPixels, Dimensions.dmPixels, out width, out height));
		using (Bitmap image = new Bitmap((int)width, (int)height))
		using (Graphics g = Graphics.FromImage(image))
		{
			// The area is exactly four pixels a module, so CheckOutput passes and the symbol fills
			// the bitmap.
			Assert.Equal(ErrorCodes.EC_OK, control.DrawMatrixToSize(0, 0, width, height, Dimensions.dmPixels, g));
			return Decode(image);
		}
	}

	static Bitmap Paint(DataMatrixCFControl control, int width, int height)
	{
		control.Size = new Size(width, height);
		Bitmap image = new Bitmap(width, height);
		control.DrawToBitmap(image, new Rectangle(0, 0, width, height));
		return image;
	}

	static string Repeat(string text, int count)
	{
		return string.Concat(Enumerable.Repeat(text, count));
	}

	[Fact]
	public void ChangeEventsSeeTheNewValues()
	{
		DataMatrixCFControl control = Matrix("A");
		List<string> seen = new List<string>();
		// Each handler reads the control, so the log shows the value stored when the event fired.
		control.DataToEncodeChanged += delegate { seen.Add("data " + control.DataToEncode); };
		control.MatrixFormatChanged += delegate { seen.Add("format " + control.MatrixFormat); };
		control.OrientationChanged += delegate { seen.Add("orientation " + control.Orientation); };
		control.QuietZoneSizeChanged += delegate { seen.Add("quiet zone " + control.QuietZoneSize); };

		control.DataToEncode = "B";
		// "A" and "B" fit the same size, so only the ten-character data changes the format.
		control.DataToEncode = "BBBBBBBBBB";
		control.Orientation = Orientations.Degrees90;
		control.QuietZoneSize = 3;

		Assert.Equal(new[] { "data B", "data BBBBBBBBBB", "format Size16x16", "orientation Degrees90", "quiet zone 3" }, seen);
	}

	[Fact]
	public void BatchChangesKeepTheFormatUntilTheyEnd()
	{
		DataMatrixCFControl control = Matrix("A");
		// Between BeginInit and EndInit the format of the earlier encoding is still reported.
		control.BeginInit();
		control.DataToEncode = Repeat("a1", 20);
		Assert.Equal(PreferredFormats.Size10x10, control.MatrixFormat);
		control.EndInit();
		Assert.Equal(PreferredFormats.Size22x22, control.MatrixFormat);

		control.FreezeEncode = true;
		control.DataToEncode = "A";
		Assert.Equal(PreferredFormats.Size22x22, control.MatrixFormat);
		// Unfreezing encodes again at once, giving the 10x10 symbol for "A".
		control.FreezeEncode = false;
		Assert.Equal(PreferredFormats.Size10x10, control.MatrixFormat);
		Assert.Equal("A", Read(control).Text);
	}

	[Fact]
	public void PaintShowsTheSymbolTurnedClockwiseAndAligned()
	{
		// 12x12 with a quiet zone of one module: 14 modules of 10 pixels
		DataMatrixCFControl control = Matrix("Paint");
		using (Bitmap upright = Paint(control, 140, 140))
		{
			Assert.Equal("Paint", Decode(upright).Text);
			foreach (Orientations orientation in new[] { Orientations.Degrees90, Orientations.Degrees180, Orientations.Degrees270 })
			{
				control.Orientation = orientation;
				using (Bitmap turned = Paint(control, 140, 140))
				using (Bitmap expected = (Bitmap)upright.Clone())
				{
					// The upright image turned by RotateFlip must match the painted one pixel for
					// pixel, so the orientations turn clockwise.
					expected.RotateFlip(orientation == Orientations.Degrees90 ? RotateFlipType.Rotate90FlipNone
						: orientation == Orientations.Degrees180 ? RotateFlipType.Rotate180FlipNone : RotateFlipType.Rotate270FlipNone);
					for (int x = 0; x < 140; x++)
					{
						for (int y = 0; y < 140; y++)
						{
							Assert.Equal(expected.GetPixel(x, y), turned.GetPixel(x, y));
						}
					}
				}
			}
		}

		// The first dark column: the left edge of the finder pattern, after one quiet module
		control.Orientation = Orientations.Degrees0;
		foreach (HorizontalAlignment align in new[] { HorizontalAlignment.hLeft, HorizontalAlignment.hCenter, HorizontalAlignment.hRight })
		{
			control.AlignH = align;
			using (Bitmap image = Paint(control, 200, 140))
			{
				// In 200 by 140 the module is min(200 / 14, 140 / 14) = 10, leaving 60 pixels; the
				// align value (0, 1 or 2) times 60 / 2 gives 0, 30 or 60, plus the quiet module of
				// 10.
				int x = Enumerable.Range(0, 200).First(column => image.GetPixel(column, 70).R == 0);
				Assert.Equal(10 + 30 * (int)align, x);
			}
		}
	}

	/// <summary>
	/// BASE256 repeats ten characters 30 times, so 300 bytes take the two length codewords 250 and
	/// 50; Size12x26 forces a rectangle.
	/// </summary>
	[Theory]
	[InlineData(EncodingModes.eASCII, "0123456789 odd 5 \u00c0\u00ff", 1, PreferredFormats.fAuto)]
	[InlineData(EncodingModes.eBASE256, "Base256 \u00ff\u0001", 30, PreferredFormats.fAuto)]
	[InlineData(EncodingModes.eC40, "C40 ABC abc !\u00e9", 1, PreferredFormats.fAuto)]
	[InlineData(EncodingModes.eTEXT, "text abc ABC !\u00e9", 1, PreferredFormats.fAuto)]
	[InlineData(EncodingModes.eANSIX12, "X12*>\r 09AZ", 1, PreferredFormats.fAuto)]
	[InlineData(EncodingModes.eEDIFACT, "EDIFACT:=?@^ 09", 1, PreferredFormats.fAuto)]
	[InlineData(EncodingModes.eAuto, "Mixed text, 12 of it; ", 50, PreferredFormats.fAuto)]
	[InlineData(EncodingModes.eAuto, "Rectangle", 1, PreferredFormats.Size12x26)]
	public void EachEncodationDecodesToItsText(EncodingModes mode, string text, int repeat, PreferredFormats format)
	{
		DataMatrixCFControl control = Matrix(Repeat(text, repeat), mode, format);
		Assert.True(control.IsDataToEncodeOk && control.IsMatrixSizeOk);
		Assert.Equal(control.DataToEncode, Read(control).Text);
	}

	[Fact]
	public void EverySizePlacesAndCorrects()
	{
		// 144x144 is left out: ZXing.Net expects its check codewords in another order.
		foreach (PreferredFormats format in Enum.GetValues(typeof(PreferredFormats)))
		{
			if (format != PreferredFormats.fAuto && format != PreferredFormats.Size144x144)
			{
				// "123456" takes the three digit-pair codewords 142, 164 and 186, filling even
				// 10x10; for "A" below, 66 is 'A' + 1, 129 the first pad, and the third is 129 +
				// 149 * 3 mod 253 + 1 = 324, less 254, giving 70.
				DataMatrixCFControl control = Matrix("123456", EncodingModes.eASCII, format);
				Assert.Equal(format, control.MatrixFormat);
				Result result = Read(control);
				Assert.Equal("123456", result.Text);
				// Every module in its place: nothing for the error correction to mend
				Assert.Equal(0, result.ResultMetadata[ResultMetadataType.ERRORS_CORRECTED]);
			}
		}
		// The first pad is 129, the next ones 253-state randomised by their position
		Assert.Equal(new byte[] { 66, 129, 70 }, Read(Matrix("A", EncodingModes.eASCII)).RawBytes);
	}

	[Theory]
	[InlineData(EncodingModes.eC40, "ABCDEFG")]
	[InlineData(EncodingModes.eTEXT, "abcdefg")]
	[InlineData(EncodingModes.eANSIX12, "ABC*>12")]
	[InlineData(EncodingModes.eEDIFACT, "AB:=?@^")]
	public void EndsOfDataDecode(EncodingModes mode, string text)
	{
		// fAuto picks the smallest size, often full, while 14x14 leaves room, so both paths of
		// ending the data are tried.
		foreach (PreferredFormats format in new[] { PreferredFormats.fAuto, PreferredFormats.Size14x14 })
		{
			// Each length leaves a different remainder after the last whole triplet or EDIFACT
			// group.
			for (int length = 1; length <= text.Length; length++)
			{
				DataMatrixCFControl control = Matrix(text.Substring(0, length), mode, format);
				Assert.Equal(control.DataToEncode, Read(control).Text);
			}
		}
	}

	[Fact]
	public void SymbolsThatAreFullLeaveTheUnlatchOut()
	{
		// Latch and two triplets fill the five data codewords of 12x12
		DataMatrixCFControl control = Matrix("ABCDEF", EncodingModes.eC40);
		// The data ends on a whole triplet and the five words fill the room, so EncodeTriplets
		// leaves the unlatch out.
		Assert.Equal(PreferredFormats.Size12x12, control.MatrixFormat);
		Assert.Equal("ABCDEF", Read(control).Text);
		// EDIFACT: two codewords left after the latch go out in ASCII
		control = Matrix("AB", EncodingModes.eEDIFACT);
		// After the latch two of the three codewords of 10x10 are left, fewer than three, so 'A'
		// and 'B' go out as ASCII 66 and 67.
		Assert.Equal(PreferredFormats.Size10x10, control.MatrixFormat);
		Assert.Equal("AB", Read(control).Text);
		// Lower case takes fewer codewords in TEXT, upper case in C40
		Assert.True(Matrix("abcdefghijkl", EncodingModes.eTEXT).MatrixFormat < Matrix("abcdefghijkl", EncodingModes.eC40).MatrixFormat);
		// The letters outside a table's basic set need a shift value each, so the table that holds
		// them directly needs fewer triplets.
		Assert.True(Matrix("ABCDEFGHIJKL", EncodingModes.eC40).MatrixFormat < Matrix("ABCDEFGHIJKL", EncodingModes.eTEXT).MatrixFormat);
	}

	[Theory]
	[InlineData(EncodingModes.eANSIX12, "ABc", ErrorCodes.EC_INVALIDDATATOENCODE)]
	[InlineData(EncodingModes.eEDIFACT, "AB~", ErrorCodes.EC_INVALIDDATATOENCODE)]
	[InlineData(EncodingModes.eAuto, "\u0100", ErrorCodes.EC_INVALIDDATATOENCODE)]
	[InlineData(EncodingModes.eAuto, "", ErrorCodes.EC_INVALIDDATATOENCODE)]
	[InlineData((EncodingModes)99, "A", ErrorCodes.EC_INVALIDENCODINGMODE)]
	public void DataThatCantBeEncodedMakesNoSymbol(EncodingModes mode, string text, ErrorCodes error)
	{
		// X12 has no lower case, EDIFACT stops at 94, a character above 255 or empty data fails
		// DataBytes, and 99 is no defined mode.
		DataMatrixCFControl control = Matrix(text, mode);
		Assert.False(control.IsDataToEncodeOk);
		Assert.Equal(PreferredFormats.fAuto, control.MatrixFormat);
		// SaveToImageFile returns the stored encoding error before it looks at the file name.
		Assert.Equal(error, control.SaveToImageFile(1, 1, "unused.png", 300, Dimensions.dmInches));
	}

	[Fact]
	public void SizesThatCantHoldTheDataFail()
	{
		// Ten ASCII codewords exceed the three of 10x10: the data encodes, but the forced size
		// can't hold it.
		DataMatrixCFControl tooSmall = Matrix("ABCDEFGHIJ", EncodingModes.eASCII, PreferredFormats.Size10x10);
		Assert.True(tooSmall.IsDataToEncodeOk);
		Assert.False(tooSmall.IsMatrixSizeOk);
		Assert.Equal(ErrorCodes.EC_INVALIDPREFFORMAT, tooSmall.CopyToClipboard(100, 100));

		// Each character above 127 needs an upper shift in ASCII; BASE256 needs latch, two length
		// codewords and 1600 bytes, 1603 in all, and the test expects no size to hold them.
		DataMatrixCFControl tooLong = Matrix(new string('\u00e9', 1600));
		Assert.False(tooLong.IsMatrixSizeOk);
		Assert.Equal(PreferredFormats.fAuto, tooLong.MatrixFormat);
		double width, height;
		Assert.Equal(ErrorCodes.EC_CANTFINDAUTOMATRIX, tooLong.GetMatrixSize(10, 300, 300, Dimensions.dmMils, Dimensions.dmMils, out width, out height));
	}

	[Fact]
	public void StructuredAppendLeadsTheData()
	{
		DataMatrixCFControl control = Matrix("AB");
		int formatChanges = 0;
		control.MatrixFormatChanged += delegate { formatChanges++; };
		// The four header codewords and "AB" no longer fit 10x10, so the format changes once.
		control.StructuredAppend = true;
		Assert.Equal(1, formatChanges);
		control.StructuredAppendTotal = 3;
		foreach (int position in new[] { 1, 3 })
		{
			// The header counts in the BASE256 randomisation positions
			control.EncodingMode = position == 1 ? EncodingModes.eAuto : EncodingModes.eBASE256;
			control.StructuredAppendPos = position;
			control.StructuredAppendID = 300;
			// The header is 233, position minus one in the high nibble with 17 - 3 = 14 in the low
			// one, then ID 300 as 299 / 254 + 1 = 2 and 299 mod 254 + 1 = 46; BASE256 randomises
			// by position counted after those four codewords.
			Result result = Read(control);
			Assert.Equal(new byte[] { 233, (byte)((position - 1) << 4 | 14), 2, 46 }, result.RawBytes.Take(4));
			Assert.EndsWith("AB", result.Text);
		}
	}

	[Fact]
	public void StructuredAppendNumbersOutOfRangeAreRefused()
	{
		DataMatrixCFControl control = Matrix("A");
		control.StructuredAppendPos = 16;
		control.StructuredAppendTotal = 16;
		control.StructuredAppendID = 64516;
		// InRange throws before the field is set, so the earlier 16 stays.
		Assert.Throws<ArgumentException>(() => control.StructuredAppendPos = 0);
		Assert.Throws<ArgumentException>(() => control.StructuredAppendPos = 17);
		Assert.Throws<ArgumentException>(() => control.StructuredAppendTotal = 1);
		Assert.Throws<ArgumentException>(() => control.StructuredAppendTotal = 17);
		Assert.Throws<ArgumentException>(() => control.StructuredAppendID = 0);
		Assert.Throws<ArgumentException>(() => control.StructuredAppendID = 64517);
		Assert.Equal(new[] { 16, 16, 64516 }, new[] { control.StructuredAppendPos, control.StructuredAppendTotal, control.StructuredAppendID });
	}

	[Fact]
	public void SaveToImageFileWritesEachFormat()
	{
		string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
		Directory.CreateDirectory(folder);
		try
		{
			DataMatrixCFControl control = Matrix("Saved");
			control.Transparent = true;
			string png = Path.Combine(folder, "symbol.png");
			// One inch at 300 dots per inch gives 300 by 300 pixels.
			Assert.Equal(ErrorCodes.EC_OK, control.SaveToImageFile(1, 1, png, 300, Dimensions.dmInches));
			using (Bitmap image = new Bitmap(png))
			{
				Assert.Equal(new Size(300, 300), image.Size);
				Assert.Equal(300, image.HorizontalResolution, 1);
				// Pixel (1, 1) lies in the quiet zone; PNG keeps it fully transparent.
				Assert.Equal(0, image.GetPixel(1, 1).A);
			}

			control.JPEGQuality = 10;
			// 25.4 mm and 1000 mils are both one inch, so only the quality differs between the two
			// JPEG files.
			Assert.Equal(ErrorCodes.EC_OK, control.SaveToImageFile(25.4, 25.4, Path.Combine(folder, "low.jpg"), 300, Dimensions.dmMM));
			control.JPEGQuality = 100;
			Assert.Equal(ErrorCodes.EC_OK, control.SaveToImageFile(1000, 1000, Path.Combine(folder, "high.jpeg"), 300, Dimensions.dmMils));
			Assert.True(new FileInfo(Path.Combine(folder, "low.jpg")).Length < new FileInfo(Path.Combine(folder, "high.jpeg")).Length);

			foreach (string name in new[] { "low.jpg", "high.jpeg", "symbol.bmp", "symbol.gif" })
			{
				string file = Path.Combine(folder, name);
				if (!File.Exists(file))
				{
					// BMP and GIF are written here at 200 pixels, since 200 * 96 / 96 = 200.
					Assert.Equal(ErrorCodes.EC_OK, control.SaveToImageFile(200, 200, file, 96, Dimensions.dmPixels));
				}
				using (Bitmap image = new Bitmap(file))
				{
					Assert.Equal(name.EndsWith(".bmp") ? ImageFormat.Bmp.Guid : name.EndsWith(".gif") ? ImageFormat.Gif.Guid : ImageFormat.Jpeg.Guid, image.RawFormat.Guid);
					// Only PNG keeps transparency: the light parts are BackColor
					Assert.Equal(255, image.GetPixel(1, 1).A);
					// Render clears with BackColor for every format but PNG.
					Assert.True(image.GetPixel(1, 1).R > 200);
					Assert.Equal("Saved", Decode(image).Text);
				}
			}
		}
		finally
		{
			Directory.Delete(folder, true);
		}
	}

	[Fact]
	public void CopyToClipboardLeavesAnImage()
	{
		Assert.Equal(ErrorCodes.EC_OK, Matrix("Clipboard").CopyToClipboard(120, 120));
		Assert.True(Clipboard.ContainsImage());
	}

	[Fact]
	public void DrawMatrixToSizeDrawsWhereAsked()
	{
		DataMatrixCFControl control = Matrix("Drawn");
		foreach (bool onDeviceContext in new[] { false, true })
		{
			using (Bitmap image = new Bitmap(200, 200))
			{
				using (Graphics g = Graphics.FromImage(image))
				{
					g.Clear(Color.Red);
					if (onDeviceContext)
					{
						IntPtr hdc = g.GetHdc();
						// This overload wraps the device context in a Graphics and draws there;
						// the context is released only after the call.
						Assert.Equal(ErrorCodes.EC_OK, control.DrawMatrixToSize(50, 60, 100, 120, Dimensions.dmPixels, hdc));
						g.ReleaseHdc(hdc);
					}
					else
					{
						Assert.Equal(ErrorCodes.EC_OK, control.DrawMatrixToSize(50, 60, 100, 120, Dimensions.dmPixels, g));
					}
				}
				// The area runs from 50 to 149 across and 60 to 179 down; without whole pixels the
				// background fills it exactly, so the pixels just outside stay red.
				Assert.Equal(Color.Red.ToArgb(), image.GetPixel(49, 100).ToArgb());
				Assert.Equal(Color.White.ToArgb(), image.GetPixel(50, 60).ToArgb());
				Assert.Equal(Color.White.ToArgb(), image.GetPixel(149, 179).ToArgb());
				Assert.Equal(Color.Red.ToArgb(), image.GetPixel(150, 180).ToArgb());
				Assert.Equal("Drawn", Decode(image).Text);
			}
		}
	}

	[Fact]
	public void GetMatrixSizeCountsWholeDots()
	{
		DataMatrixCFControl control = Matrix("A");
		control.QuietZone = false;
		double width, height;
		// 10 mils at 300 dots per inch rounds to 3 dots; 10 modules * 3 * 1000 / 300 = 100 mils.
		Assert.Equal(ErrorCodes.EC_OK, control.GetMatrixSize(10, 300, 300, Dimensions.dmMils, Dimensions.dmMils, out width, out height));
		Assert.Equal(new[] { 100.0, 100.0 }, new[] { width, height });
		control.QuietZone = true;
		control.GetMatrixSize(10, 300, 300, Dimensions.dmMils, Dimensions.dmMils, out width, out height);
		Assert.Equal(new[] { 120.0, 120.0 }, new[] { width, height });

		// 8x18 turned: 10 across, 20 down; a module of 0.1 pixel still takes one dot
		control.PreferredFormat = PreferredFormats.Size8x18;
		control.Orientation = Orientations.Degrees90;
		control.GetMatrixSize(0.1, 100, 200, Dimensions.dmPixels, Dimensions.dmInches, out width, out height);
		// 0.1 pixel rounds to 0 and is raised to 1 dot; 10 * 1 / 100 and 20 * 1 / 200 both give
		// 0.1 inch.
		Assert.Equal(new[] { 0.1, 0.1 }, new[] { width, height });
	}

	[Fact]
	public void OutputsRefuseBadArguments()
	{
		DataMatrixCFControl control = Matrix("A");
		double width, height;
		// An extension outside bmp, gif, jpg, jpeg and png leaves the format unset.
		Assert.Equal(ErrorCodes.EC_INVALIDARG, control.SaveToImageFile(1, 1, "symbol.tif", 300, Dimensions.dmInches));
		Assert.Equal(ErrorCodes.EC_INVALIDARG, control.SaveToImageFile(0, 1, "symbol.png", 300, Dimensions.dmInches));
		Assert.Equal(ErrorCodes.EC_INVALIDARG, control.SaveToImageFile(1, 1, "symbol.png", 0, Dimensions.dmInches));
		// "A" takes 10x10 plus two quiet modules, 12 across, so 11 pixels is too narrow.
		Assert.Equal(ErrorCodes.EC_INVALIDSIZE, control.SaveToImageFile(11, 12, "symbol.png", 300, Dimensions.dmPixels));
		Assert.Equal(ErrorCodes.EC_INVALIDARG, control.CopyToClipboard(100, -1));
		Assert.Equal(ErrorCodes.EC_INVALIDSIZE, control.CopyToClipboard(100, 11));
		using (Bitmap image = new Bitmap(10, 10))
		using (Graphics g = Graphics.FromImage(image))
		{
			Assert.Equal(ErrorCodes.EC_INVALIDARG, control.DrawMatrixToSize(0, 0, 0, 1, Dimensions.dmInches, g));
		}
		Assert.Equal(ErrorCodes.EC_INVALIDARG, control.GetMatrixSize(0, 300, 300, Dimensions.dmMils, Dimensions.dmMils, out width, out height));
		Assert.Equal(ErrorCodes.EC_INVALIDARG, control.GetMatrixSize(10, 300, 0, Dimensions.dmMils, Dimensions.dmMils, out width, out height));
	}
}
