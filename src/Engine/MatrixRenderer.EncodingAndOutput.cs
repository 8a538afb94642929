using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;

using Barcodes.DataMatrix;

namespace Barcodes.Engine
{
	internal sealed partial class MatrixRenderer
	{
		PlacementMap placement;

		// The order in which eAuto tries the encodations; a tie goes to the earlier one.
		static readonly EncodingModes[] AutoModes = new EncodingModes[]{
			EncodingModes.eASCII, EncodingModes.eC40, EncodingModes.eTEXT, EncodingModes.eANSIX12,
			EncodingModes.eEDIFACT, EncodingModes.eBASE256
		};

		// -----------
		// Properties
		public string DataToEncode
		{
			get { return dataToEncode; }
			set { dataToEncode = value; Reencode(); }
		}

		public PreferredFormats PreferredFormat
		{
			get { return preferredFormat; }
			set { preferredFormat = value; Reencode(); }
		}

		public EncodingModes EncodingMode
		{
			get { return encodingMode; }
			set { encodingMode = value; Reencode(); }
		}

		public Orientations Orientation
		{
			get { return orientation; }
			set { orientation = value; Reencode(); }
		}

		public bool Transparent
		{
			get { return transparent; }
			set { transparent = value; }
		}

		public bool QuietZone
		{
			get { return quietZone; }
			set { quietZone = value; }
		}

		public HorizontalAlignment AlignH
		{
			get { return alignH; }
			set { alignH = value; }
		}

		public VerticalAlignment AlignV
		{
			get { return alignV; }
			set { alignV = value; }
		}

		public bool StructuredAppend
		{
			get { return structuredAppend; }
			set { structuredAppend = value; Reencode(); }
		}

		public int StructuredAppendPos
		{
			get { return structuredAppendPos; }
			set { structuredAppendPos = InRange(value, 1, 16); Reencode(); }
		}

		public int StructuredAppendTotal
		{
			get { return structuredAppendTotal; }
			set { structuredAppendTotal = InRange(value, 2, 16); Reencode(); }
		}

		public int StructuredAppendID
		{
			get { return structuredAppendId; }
			set { structuredAppendId = InRange(value, 1, 64516); Reencode(); }
		}

		public int QuietZoneSize
		{
			get { return quietZoneSize; }
			set { quietZoneSize = value; }
		}

		public int JPEGQuality
		{
			get { return jpegQuality; }
			set { jpegQuality = value; }
		}

		public bool IsDataToEncodeOk
		{
			get { return isDataToEncodeOk; }
		}

		public bool IsMatrixSizeOk
		{
			get { return isMatrixSizeOk; }
		}

		// The format of the last encoding
		public PreferredFormats MatrixFormat
		{
			get { return lastError == ErrorCodes.EC_OK ? symbolInfo.Format : PreferredFormats.fAuto; }
		}

		public Color BackColor
		{
			get { return backColor; }
			set
			{
				backColor = value;
				backBrush = new SolidBrush(value);
			}
		}

		public Color ForeColor
		{
			get { return foreColor; }
			set
			{
				foreColor = value;
				foreBrush = new SolidBrush(value);
			}
		}

		public bool FreezeEncode
		{
			get { return freezeEncode; }
			set
			{
				freezeEncode = value;
				Reencode();
			}
		}

		// Structured append numbers outside their range are refused.
		static int InRange(int value, int low, int high)
		{
			if (value < low || value > high)
			{
				throw new ArgumentException("The value must be " + low + " to " + high + ".", "value");
			}
			return value;
		}

		void Reencode()
		{
			if (!freezeEncode)
			{
				EncodeSettings();
			}
		}

		// -----------
		// Encoding

		// Encodes the current settings into the codewords, the placement and the drawMatrix.
		void EncodeSettings()
		{
			isDataToEncodeOk = false;
			isMatrixSizeOk = false;
			lastError = Encode();
		}

		ErrorCodes Encode()
		{
			byte[] data = DataBytes();
			if (data == null)
			{
				return ErrorCodes.EC_INVALIDDATATOENCODE;
			}
			if (!Enum.IsDefined(typeof(EncodingModes), encodingMode))
			{
				return ErrorCodes.EC_INVALIDENCODINGMODE;
			}

			List<byte> header = new List<byte>();
			if (structuredAppend)
			{
				header.Add(StructuredAppendCodeword);
				header.Add((byte)((structuredAppendPos - 1) << 4 | (17 - structuredAppendTotal)));
				header.Add((byte)((structuredAppendId - 1) / 254 + 1));
				header.Add((byte)((structuredAppendId - 1) % 254 + 1));
			}

			List<EncodingModes> modes = new List<EncodingModes>();
			foreach (EncodingModes mode in encodingMode == EncodingModes.eAuto ? AutoModes : new EncodingModes[] { encodingMode })
			{
				if (Encode(mode, data, header.Count, int.MaxValue) != null)
				{
					modes.Add(mode);
				}
			}
			if (modes.Count == 0)
			{
				return ErrorCodes.EC_INVALIDDATATOENCODE;
			}
			isDataToEncodeOk = true;

			// The first size that holds the data, and there the encodation with the fewest codewords
			foreach (SymbolInfo symbol in SymbolTable.Symbols)
			{
				if (symbol.DataCount == 0 || (preferredFormat != PreferredFormats.fAuto && symbol.Format != preferredFormat))
				{
					continue;
				}
				List<byte> best = null;
				foreach (EncodingModes mode in modes)
				{
					List<byte> words = Encode(mode, data, header.Count, symbol.DataCount - header.Count);
					if (words != null && (best == null || words.Count < best.Count))
					{
						best = words;
					}
				}
				if (best != null)
				{
					header.AddRange(best);
					symbolInfo = symbol;
					isMatrixSizeOk = true;
					Build(header);
					return ErrorCodes.EC_OK;
				}
			}
			return preferredFormat == PreferredFormats.fAuto ? ErrorCodes.EC_CANTFINDAUTOMATRIX : ErrorCodes.EC_INVALIDPREFFORMAT;
		}

		// One byte a character (ISO 8859-1); null for empty data or a character above 255
		byte[] DataBytes()
		{
			if (string.IsNullOrEmpty(dataToEncode))
			{
				return null;
			}
			byte[] data = new byte[dataToEncode.Length];
			for (int i = 0; i < data.Length; i++)
			{
				if (dataToEncode[i] > 255)
				{
					return null;
				}
				data[i] = (byte)dataToEncode[i];
			}
			return data;
		}

		// The data in one encodation, ended to suit room codewords; null when the encodation can't
		// hold the data or it takes more than room. first is the number of codewords before it.
		static List<byte> Encode(EncodingModes mode, byte[] data, int first, int room)
		{
			List<byte> words = new List<byte>();
			switch (mode)
			{
				case EncodingModes.eASCII:
					AppendAscii(words, data, 0);
					break;
				case EncodingModes.eBASE256:
					words.Add(LatchBase256);
					if (data.Length > 249)
					{
						words.Add((byte)(data.Length / 250 + 249));
					}
					words.Add((byte)(data.Length % 250));
					words.AddRange(data);
					for (int i = 1; i < words.Count; i++)
					{
						words[i] = Randomise255(words[i], first + i + 1);
					}
					break;
				case EncodingModes.eC40:
					return EncodeTriplets(LatchC40, data, room, delegate (byte c, List<int> values) { return TableValues(C40Values, c, values); });
				case EncodingModes.eTEXT:
					return EncodeTriplets(LatchText, data, room, delegate (byte c, List<int> values) { return TableValues(TextValues, c, values); });
				case EncodingModes.eANSIX12:
					return EncodeTriplets(LatchX12, data, room, X12Values);
				case EncodingModes.eEDIFACT:
					return EncodeEdifact(data, room);
			}
			return words.Count <= room ? words : null;
		}

		static bool IsDigit(byte c)
		{
			return c >= '0' && c <= '9';
		}

		static void AppendAscii(List<byte> words, byte[] data, int from)
		{
			for (int i = from; i < data.Length; i++)
			{
				byte c = data[i];
				if (IsDigit(c) && i + 1 < data.Length && IsDigit(data[i + 1]))
				{
					words.Add((byte)(130 + (c - '0') * 10 + data[++i] - '0'));
				}
				else if (c < 128)
				{
					words.Add((byte)(c + 1));
				}
				else
				{
					words.Add(UpperShift);
					words.Add((byte)(c - 127));
				}
			}
		}

		// C40, TEXT and ANSI X12: three values in two codewords. Only whole characters go into
		// the triplets; the characters after the last whole triplet go out in ASCII after the
		// unlatch, which is left out only when the symbol is full. Without a whole triplet all
		// goes out in ASCII.
		static List<byte> EncodeTriplets(byte latch, byte[] data, int room, Func<byte, List<int>, bool> valuesOf)
		{
			List<int> values = new List<int>();
			int whole = 0, wholeValues = 0;
			for (int i = 0; i < data.Length; i++)
			{
				if (!valuesOf(data[i], values))
				{
					return null;
				}
				if (values.Count % 3 == 0)
				{
					whole = i + 1;
					wholeValues = values.Count;
				}
			}
			List<byte> words = new List<byte>();
			if (wholeValues > 0)
			{
				words.Add(latch);
				for (int i = 0; i < wholeValues; i += 3)
				{
					int value = 1600 * values[i] + 40 * values[i + 1] + values[i + 2] + 1;
					words.Add((byte)(value / 256));
					words.Add((byte)(value % 256));
				}
				if (whole < data.Length || words.Count < room)
				{
					words.Add(Unlatch);
				}
			}
			AppendAscii(words, data, whole);
			return words.Count <= room ? words : null;
		}

		// C40 and TEXT values from their table: Shift 1, 2 or 3 before a value outside the basic
		// set, and Shift 2 with Upper Shift (30) before a byte above 127.
		static bool TableValues(byte[] table, byte c, List<int> values)
		{
			if (c > 127)
			{
				values.Add(Shift2);
				values.Add(30);
				c -= 128;
			}
			int index = Array.IndexOf(table, c);
			if (index % 4 != 0)
			{
				values.Add(index % 4 - 1);
			}
			values.Add(index / 4);
			return true;
		}

		static bool X12Values(byte c, List<int> values)
		{
			int value = c == 13 ? 0 : c == '*' ? 1 : c == '>' ? 2 : c == ' ' ? 3
				: IsDigit(c) ? c - '0' + 4 : c >= 'A' && c <= 'Z' ? c - 'A' + 14 : -1;
			values.Add(value);
			return value >= 0;
		}

		// EDIFACT: characters 32 to 94, four in three codewords. The rest ends with the unlatch
		// value 31; where at most two codewords are left after the last whole group, they are
		// ASCII without an unlatch.
		static List<byte> EncodeEdifact(byte[] data, int room)
		{
			foreach (byte c in data)
			{
				if (c < 32 || c > 94)
				{
					return null;
				}
			}
			int whole = data.Length - data.Length % 4;
			List<byte> words = new List<byte> { LatchEdifact };
			PackEdifact(words, data, 0, whole, false);
			if (room - words.Count >= 3)
			{
				PackEdifact(words, data, whole, data.Length, true);
			}
			else
			{
				AppendAscii(words, data, whole);
			}
			return words.Count <= room ? words : null;
		}

		static void PackEdifact(List<byte> words, byte[] data, int from, int to, bool unlatch)
		{
			int buffer = 0, bits = 0;
			for (int i = from; i < (unlatch ? to + 1 : to); i++)
			{
				buffer = (buffer << 6 | (i < to ? data[i] & 63 : 31)) & 0xFFFF;
				bits += 6;
				if (bits >= 8)
				{
					bits -= 8;
					words.Add((byte)(buffer >> bits));
				}
			}
			if (bits > 0)
			{
				words.Add((byte)(buffer << (8 - bits)));
			}
		}

		static byte Randomise255(byte value, int position)
		{
			int result = value + 149 * position % 255 + 1;
			return (byte)(result <= 255 ? result : result - 256);
		}

		static byte Randomise253(int position)
		{
			int result = Pad + 149 * position % 253 + 1;
			return (byte)(result <= 254 ? result : result - 254);
		}

		// Pads the data codewords, appends the error correction, places them and lays out the symbol.
		void Build(List<byte> words)
		{
			int dataCount = symbolInfo.DataCount;
			if (words.Count < dataCount)
			{
				words.Add(Pad);
			}
			while (words.Count < dataCount)
			{
				words.Add(Randomise253(words.Count + 1));
			}

			// Data codeword i goes to block i mod blocks; check codeword j of block b stands at
			// dataCount + j * blocks + b.
			int blocks = symbolInfo.InterleavedBlocks, checks = symbolInfo.ErrorCount / blocks;
			byte[] all = new byte[dataCount + symbolInfo.ErrorCount];
			words.CopyTo(all);
			ErrorCorrectionTables errorCorrection = new ErrorCorrectionTables((ushort)checks);
			for (int b = 0; b < blocks; b++)
			{
				List<byte> block = new List<byte>();
				for (int i = b; i < dataCount; i += blocks)
				{
					block.Add(words[i]);
				}
				byte[] check = errorCorrection.CheckCodewords(block);
				for (int j = 0; j < checks; j++)
				{
					all[dataCount + j * blocks + b] = check[j];
				}
			}
			codewords.Clear();
			codewords.AddRange(all);

			placement = new PlacementMap(symbolInfo.MappingRowCount, symbolInfo.MappingColumnCount);
			drawMatrix.Fill(symbolInfo, placement, all, orientation);
		}

		// -----------
		// Drawing

		// Modules across and down, the quiet zone included when on
		Size Modules()
		{
			int quiet = quietZone ? 2 * quietZoneSize : 0;
			return new Size(drawMatrix.Columns + quiet, drawMatrix.Rows + quiet);
		}

		// Draws the symbol into area: with wholePixels the largest whole-pixel modules that fit,
		// placed by AlignH and AlignV; else the symbol fills the area.
		internal void Draw(Graphics g, Rectangle area, bool wholePixels)
		{
			if (lastError != ErrorCodes.EC_OK)
			{
				return;
			}
			Size modules = Modules();
			float moduleWidth = area.Width / (float)modules.Width, moduleHeight = area.Height / (float)modules.Height;
			float x = area.X, y = area.Y;
			if (wholePixels)
			{
				int module = Math.Min(area.Width / modules.Width, area.Height / modules.Height);
				if (module < 1)
				{
					return;
				}
				moduleWidth = moduleHeight = module;
				x += (area.Width - module * modules.Width) * (int)alignH / 2;
				y += (area.Height - module * modules.Height) * (int)alignV / 2;
			}
			if (!transparent)
			{
				g.FillRectangle(backBrush, x, y, moduleWidth * modules.Width, moduleHeight * modules.Height);
			}
			int quiet = (modules.Width - drawMatrix.Columns) / 2;
			for (int r = 0; r < drawMatrix.Rows; r++)
			{
				DrawMatrix.DrawMatrixRow row = drawMatrix[r];
				for (int c = 0; c < drawMatrix.Columns; c++)
				{
					if (row[c])
					{
						g.FillRectangle(foreBrush, x + (c + quiet) * moduleWidth, y + (r + quiet) * moduleHeight, moduleWidth, moduleHeight);
					}
				}
			}
		}

		// Units in an inch: dmPixels counts dots at the given resolution
		static double PerInch(Dimensions dm, double dpi)
		{
			switch (dm)
			{
				case Dimensions.dmMils:
					return 1000;
				case Dimensions.dmInches:
					return 1;
				case Dimensions.dmMM:
					return MillimetersPerInch;
			}
			return dpi;
		}

		static int Dots(double value, Dimensions dm, double dpi)
		{
			return (int)Math.Round(value * dpi / PerInch(dm, dpi), MidpointRounding.AwayFromZero);
		}

		// The checks that every output makes before it draws into width x height pixels
		ErrorCodes CheckOutput(double cx, double cy, int width, int height)
		{
			if (lastError != ErrorCodes.EC_OK)
			{
				return lastError;
			}
			if (cx <= 0 || cy <= 0)
			{
				return ErrorCodes.EC_INVALIDARG;
			}
			Size modules = Modules();
			return width < modules.Width || height < modules.Height ? ErrorCodes.EC_INVALIDSIZE : ErrorCodes.EC_OK;
		}

		internal ErrorCodes DrawMatrixToSize(double x, double y, double cx, double cy, Dimensions dm, IntPtr hDC)
		{
			using (Graphics g = Graphics.FromHdc(hDC))
			{
				return DrawMatrixToSize(x, y, cx, cy, dm, g);
			}
		}

		internal ErrorCodes DrawMatrixToSize(double x, double y, double cx, double cy, Dimensions dm, Graphics gr)
		{
			Rectangle area = new Rectangle(Dots(x, dm, gr.DpiX), Dots(y, dm, gr.DpiY), Dots(cx, dm, gr.DpiX), Dots(cy, dm, gr.DpiY));
			ErrorCodes result = CheckOutput(cx, cy, area.Width, area.Height);
			if (result == ErrorCodes.EC_OK)
			{
				Draw(gr, area, false);
			}
			return result;
		}

		// A bitmap of the symbol; only a PNG keeps the light parts transparent.
		Bitmap Render(int width, int height, bool keepTransparent)
		{
			Bitmap image = new Bitmap(width, height);
			using (Graphics g = Graphics.FromImage(image))
			{
				g.Clear(transparent && keepTransparent ? Color.Transparent : backColor);
				Draw(g, new Rectangle(0, 0, width, height), false);
			}
			return image;
		}

		internal ErrorCodes SaveToImageFile(double cx, double cy, string fileName, int res, Dimensions dm)
		{
			if (lastError != ErrorCodes.EC_OK)
			{
				return lastError;
			}
			ImageFormat format = null;
			switch (Path.GetExtension(fileName).ToLowerInvariant())
			{
				case ".bmp":
					format = ImageFormat.Bmp;
					break;
				case ".gif":
					format = ImageFormat.Gif;
					break;
				case ".jpg":
				case ".jpeg":
					format = ImageFormat.Jpeg;
					break;
				case ".png":
					format = ImageFormat.Png;
					break;
			}
			if (res <= 0 || format == null)
			{
				return ErrorCodes.EC_INVALIDARG;
			}
			int width = Dots(cx, dm, res), height = Dots(cy, dm, res);
			ErrorCodes result = CheckOutput(cx, cy, width, height);
			if (result != ErrorCodes.EC_OK)
			{
				return result;
			}
			using (Bitmap image = Render(width, height, format.Equals(ImageFormat.Png)))
			{
				image.SetResolution(res, res);
				if (format.Equals(ImageFormat.Jpeg))
				{
					EncoderParameters parameters = new EncoderParameters(1);
					parameters.Param[0] = new EncoderParameter(Encoder.Quality, jpegQuality);
					image.Save(fileName, Array.Find(ImageCodecInfo.GetImageEncoders(), codec => codec.FormatID == ImageFormat.Jpeg.Guid), parameters);
				}
				else
				{
					image.Save(fileName, format);
				}
			}
			RecordResolution(fileName, format, res);
			return ErrorCodes.EC_OK;
		}

		// Writes res into the file's header, where libgdiplus (Mono) leaves its own default:
		// the pHYs chunk of a PNG, the JFIF density of a JPEG, the pixels per metre of a BMP.
		static void RecordResolution(string fileName, ImageFormat format, int res)
		{
			byte[] file = File.ReadAllBytes(fileName);
			int perMeter = (int)Math.Round(res * 1000 / MillimetersPerInch);
			if (format.Equals(ImageFormat.Bmp))
			{
				BitConverter.GetBytes(perMeter).CopyTo(file, 38);
				BitConverter.GetBytes(perMeter).CopyTo(file, 42);
			}
			else if (format.Equals(ImageFormat.Jpeg) && System.Text.Encoding.ASCII.GetString(file, 6, 4) == "JFIF")
			{
				file[13] = 1; // dots per inch
				file[14] = file[16] = (byte)(res >> 8);
				file[15] = file[17] = (byte)res;
			}
			else if (format.Equals(ImageFormat.Png) && System.Text.Encoding.ASCII.GetString(file).IndexOf("pHYs") < 0)
			{
				// After the signature and IHDR: length, type, x and y per metre, unit (metre), CRC
				byte[] chunk = new byte[21];
				chunk[3] = 9;
				System.Text.Encoding.ASCII.GetBytes("pHYs").CopyTo(chunk, 4);
				for (int i = 0; i < 4; i++)
				{
					chunk[8 + i] = chunk[12 + i] = (byte)(perMeter >> (24 - 8 * i));
				}
				chunk[16] = 1;
				uint crc = 0xFFFFFFFF;
				for (int i = 4; i < 17; i++)
				{
					crc ^= chunk[i];
					for (int bit = 0; bit < 8; bit++)
					{
						crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1;
					}
				}
				for (int i = 0; i < 4; i++)
				{
					chunk[17 + i] = (byte)(~crc >> (24 - 8 * i));
				}
				List<byte> withChunk = new List<byte>(file);
				withChunk.InsertRange(33, chunk);
				file = withChunk.ToArray();
			}
			File.WriteAllBytes(fileName, file);
		}

		internal ErrorCodes CopyToClipboard(int cx, int cy)
		{
			ErrorCodes result = CheckOutput(cx, cy, cx, cy);
			if (result == ErrorCodes.EC_OK)
			{
				// Kept: the clipboard may read the image only when it is asked for it.
				bitmap = Render(cx, cy, false);
				System.Windows.Forms.Clipboard.SetImage(bitmap);
			}
			return result;
		}

		// The symbol's size for a module of lModule (in dmIn, whole dots at least one) at xRes
		// across and yRes down, in dmOut
		internal ErrorCodes GetMatrixSize(double lModule, int xRes, int yRes, Dimensions dmIn, Dimensions dmOut, out double width, out double height)
		{
			width = height = 0;
			if (lastError != ErrorCodes.EC_OK)
			{
				return lastError;
			}
			if (lModule <= 0 || xRes <= 0 || yRes <= 0)
			{
				return ErrorCodes.EC_INVALIDARG;
			}
			Size modules = Modules();
			width = modules.Width * Math.Max(1, Dots(lModule, dmIn, xRes)) * PerInch(dmOut, xRes) / xRes;
			height = modules.Height * Math.Max(1, Dots(lModule, dmIn, yRes)) * PerInch(dmOut, yRes) / yRes;
			return ErrorCodes.EC_OK;
		}
	}
}
