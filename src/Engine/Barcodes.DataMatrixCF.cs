/*
 * Keeps a block of UTF-16 text in a byte array that is stored masked and is unmasked once, by XOR
 * with the public key of the running assembly. A static holder class does the unmasking, and its
 * accessor methods then cut fixed byte ranges out of the unmasked table. Because the key comes
 * from the assembly's own identity, the decoded text depends on which assembly this code is
 * compiled into. The rest declares the public option enums for a Data Matrix barcode component:
 * units, encoding modes, result codes, alignment, rotation and preferred symbol sizes. The enums
 * carry no logic, and their integer values follow declaration order except in the rotation enum.
 */
using System.Text;
using System.ComponentModel.Design;
using System.ComponentModel.Design.Serialization;
using System.Drawing.Design;
using System.Reflection;

namespace Barcodes.Engine {
  /// <summary>
  /// Both fields are filled by the static constructor before any accessor runs. Each ReadText
  /// method decodes one slice whose offset and count are in bytes, so an 8-byte slice yields 4
  /// UTF-16 code units.
  /// </summary>
  internal sealed class EmbeddedStrings {
    /// <summary>
    /// Set to UTF-16 little-endian in the static constructor, and every accessor decodes with it.
    /// </summary>
    internal static System.Text.Encoding TextEncoding;
    /// <summary>
    /// Holds the unmasked table. The accessors' ranges tile bytes 0 to 976 with no gap or overlap
    /// (for example 0+66 ends where ReadText66 begins, and 626+340 = 966 is where ReadText966
    /// starts). Every offset is even, so each slice starts on a UTF-16 code unit.
    /// </summary>
    internal static byte[] EncodedTable;
    internal static string ReadText66() {
      // GetString throws ArgumentOutOfRangeException if the offset plus the count passes the end
      // of the array.
      return TextEncoding.GetString(EncodedTable, 66, 8);
    }
    internal static string ReadText402() {
      return TextEncoding.GetString(EncodedTable, 402, 8);
    }
    internal static string ReadText592() {
      return TextEncoding.GetString(EncodedTable, 592, 34);
    }
    internal static string ReadText228() {
      return TextEncoding.GetString(EncodedTable, 228, 102);
    }
    internal static string ReadText338() {
      return TextEncoding.GetString(EncodedTable, 338, 12);
    }
    /// <summary>
    /// Reads zero bytes at offset 410, so its result does not depend on the table; ReadText410
    /// reads 48 bytes from the same offset.
    /// </summary>
    internal static string ReadText410Empty() {
      return TextEncoding.GetString(EncodedTable, 410, 0);
    }
    internal static string ReadText74() {
      return TextEncoding.GetString(EncodedTable, 74, 62);
    }
    internal static string ReadText536() {
      return TextEncoding.GetString(EncodedTable, 536, 56);
    }
    internal static string ReadText330() {
      return TextEncoding.GetString(EncodedTable, 330, 8);
    }
    internal static string ReadText136() {
      return TextEncoding.GetString(EncodedTable, 136, 8);
    }
    internal static string ReadText966() {
      return TextEncoding.GetString(EncodedTable, 966, 10);
    }
    internal static string ReadText528() {
      return TextEncoding.GetString(EncodedTable, 528, 8);
    }
    internal static string ReadText350() {
      return TextEncoding.GetString(EncodedTable, 350, 52);
    }
    internal static string ReadText410() {
      return TextEncoding.GetString(EncodedTable, 410, 48);
    }
    internal static string ReadText144() {
      return TextEncoding.GetString(EncodedTable, 144, 70);
    }
    internal static string ReadText458() {
      return TextEncoding.GetString(EncodedTable, 458, 70);
    }
    internal static string ReadText0() {
      return TextEncoding.GetString(EncodedTable, 0, 66);
    }
    internal static string ReadText214() {
      return TextEncoding.GetString(EncodedTable, 214, 14);
    }
    internal static string ReadText626() {
      // This is the largest slice: 340 bytes, which is 170 UTF-16 code units.
      return TextEncoding.GetString(EncodedTable, 626, 340);
    }
    /// <summary>
    /// Runs once, before the first use of any field or accessor, so no accessor sees the masked
    /// bytes. If reading the key or the XOR throws, every later use of the class throws
    /// TypeInitializationException.
    /// </summary>
    static EmbeddedStrings() {
      // The literal array is decoded in place, and that same array object is what gets stored.
      EncodedTable = XorWithPublicKey(new byte[] { 83, 36, 116, 0, 118, 128, 117, 0, 247, 0, 116, 0, 115, 2, 114, 0, 101, 36, 100, 0, 19, 83, 49, 49, 112, 4, 101, 0, 111, 0, 101, 0, 80, 36, 111, 0, 119, 128, 32, 0, 249, 0, 117, 0, 117, 2, 116, 0, 32, 36, 98, 0, 55, 83, 97, 49, 49, 4, 46, 0, 47, 0, 48, 0, 113, 96, 137, 128, 81, 120, 205, 11, 218, 125, 138, 104, 173, 96, 35, 61, 219, 152, 129, 9, 71, 203, 23, 115, 204, 27, 102, 135, 102, 117, 231, 19, 43, 96, 164, 128, 112, 120, 160, 11, 241, 125, 174, 104, 171, 96, 48, 61, 148, 152, 135, 9, 6, 203, 23, 115, 224, 27, 102, 135, 115, 117, 233, 19, 100, 36, 101, 0, 42, 128, 32, 0, 186, 0, 106, 0, 118, 2, 103, 0, 83, 36, 116, 0, 32, 83, 52, 49, 99, 4, 116, 0, 116, 0, 115, 0, 101, 36, 100, 0, 69, 128, 112, 0, 228, 0, 101, 0, 104, 2, 100, 0, 73, 36, 68, 0, 114, 83, 44, 49, 117, 4, 115, 0, 117, 0, 33, 0, 37, 96, 168, 128, 52, 120, 177, 11, 187, 125, 225, 104, 233, 96, 101, 61, 129, 152, 194, 9, 95, 203, 6, 115, 183, 27, 59, 135, 36, 117, 179, 19, 113, 96, 250, 128, 93, 120, 228, 11, 248, 125, 239, 104, 186, 96, 41, 61, 215, 152, 150, 9, 25, 203, 67, 115, 236, 27, 103, 135, 126, 117, 170, 19, 32, 36, 112, 0, 104, 128, 101, 0, 245, 0, 115, 0, 99, 2, 32, 0, 108, 36, 101, 0, 38, 83, 97, 49, 117, 4, 115, 0, 33, 0, 106, 0, 110, 36, 111, 0, 115, 128, 32, 0, 245, 0, 98, 0, 105, 2, 117, 0, 116, 36, 32, 0, 38, 83, 41, 49, 97, 4, 116, 0, 33, 0, 100, 0, 53, 96, 191, 128, 123, 120, 242, 11, 187, 125, 225, 104, 184, 96, 56, 61, 210, 152, 167, 9, 8, 203, 95, 115, 234, 27, 101, 135, 113, 117, 204, 19, 23, 96, 136, 128, 83, 120, 209, 11, 224, 125, 174, 104, 179, 96, 56, 61, 192, 152, 138, 9, 73, 203, 90, 115, 240, 27, 123, 135, 100, 117, 166, 19, 98, 36, 101, 0, 36, 128, 49, 0, 186, 0, 46, 0, 55, 2, 48, 0, 48, 36, 79, 0, 31, 83, 4, 49, 68, 4, 81, 0, 116, 0, 104, 0, 101, 36, 116, 0, 94, 128, 111, 0, 250, 0, 101, 0, 85, 2, 105, 0, 122, 36, 101, 0, 114, 83, 44, 49, 117, 4, 115, 0, 117, 0, 33, 0, 37, 96, 168, 128, 52, 120, 190, 11, 165, 125, 156, 104, 171, 96, 35, 61, 193, 152, 144, 9, 29, 203, 66, 115, 247, 27, 109, 135, 116, 117, 199, 19, 55, 96, 189, 128, 113, 120, 238, 11, 241, 125, 155, 104, 176, 96, 37, 61, 213, 152, 159, 9, 73, 203, 90, 115, 240, 27, 123, 135, 100, 117, 166, 19, 98, 36, 101, 0, 36, 128, 50, 0, 186, 0, 46, 0, 55, 2, 54, 0, 46, 36, 112, 0, 60, 83, 38, 49, 69, 4, 114, 0, 115, 0, 110, 0, 114, 36, 46, 0, 36, 128, 73, 0, 250, 0, 118, 0, 103, 2, 108, 0, 105, 36, 100, 0, 114, 83, 35, 49, 97, 4, 114, 0, 98, 0, 110, 0, 35, 96, 168, 128, 52, 120, 243, 11, 252, 125, 181, 104, 186, 96, 127, 61, 245, 152, 129, 9, 14, 203, 66, 115, 232, 27, 109, 135, 126, 117, 242, 19, 2, 96, 181, 128, 119, 120, 229, 11, 229, 125, 187, 104, 182, 96, 62, 61, 218, 152, 183, 9, 8, 203, 67, 115, 228, 27, 69, 135, 113, 117, 242, 19, 114, 36, 105, 0, 124, 128, 32, 0, 215, 0, 70, 0, 40, 2, 78, 0, 69, 36, 84, 0, 114, 83, 2, 49, 111, 4, 110, 0, 117, 0, 115, 0, 111, 36, 108, 0, 36, 128, 49, 0, 186, 0, 49, 0, 11, 2, 10, 0, 67, 36, 111, 0, 34, 83, 56, 49, 114, 4, 105, 0, 102, 0, 105, 0, 51, 96, 237, 128, 189, 120, 160, 11, 164, 125, 246, 104, 230, 96, 104, 61, 153, 152, 193, 9, 89, 203, 7, 115, 178, 27, 36, 135, 48, 117, 212, 19, 12, 96, 137, 128, 52, 120, 211, 11, 250, 125, 169, 104, 171, 96, 38, 61, 213, 152, 129, 9, 12, 203, 27, 115, 165, 27, 73, 135, 124, 117, 234, 19, 32, 36, 114, 0, 109, 128, 103, 0, 252, 0, 116, 0, 117, 2, 32, 0, 114, 36, 101, 0, 33, 83, 36, 49, 114, 4, 118, 0, 100, 0, 101, 0, 46, 36, 13, 0, 14, 128, 104, 0, 224, 0, 116, 0, 118, 2, 58, 0, 47, 36, 47, 0, 37, 83, 54, 49, 119, 4, 46, 0, 67, 0, 96, 0, 53, 96, 174, 128, 123, 120, 228, 11, 240, 125, 155, 104, 176, 96, 62, 61, 216, 152, 128, 9, 71, 203, 84, 115, 234, 27, 101, 135, 29, 117, 140, 19, 11, 96, 164, 128, 119, 120, 229, 11, 251, 125, 188, 104, 186, 96, 53, 61, 148, 152, 149, 9, 6, 203, 69, 115, 191, 27, 40, 135, 85, 117, 240, 19, 97, 36, 108, 0, 113, 128, 97, 0, 224, 0, 105, 0, 105, 2, 110, 0, 32, 36, 85, 0, 33, 83, 36, 49, 32, 4, 79, 0, 111, 0, 109, 0, 121, 36, 46, 0, 9, 128, 10, 0, 216, 0, 105, 0, 101, 2, 101, 0, 110, 36, 115, 0, 55, 83, 123, 49, 32, 4, 68, 0, 68, 0, 76, 0, 8, 96, 192, 128, 30, 120, 174, 11, 255, 125, 191, 104, 186, 96, 54, 61 });
      TextEncoding = System.Text.Encoding.Unicode;
    }
    /// <summary>
    /// Masks or unmasks b in place and returns the same array; since XOR is its own inverse, two
    /// calls with the same key restore the input. Byte s is XORed with the key byte at index
    /// (byte)(~r &amp; s), where r is the key length truncated to a byte. For a 160-byte key, r is
    /// 0xA0; s = 37 (0x25) gives 0x25 &amp; 0x5F = 5, so byte 37 uses key byte 5. Clearing r's set
    /// bits keeps that index below 96 in this case, inside the key.
    /// </summary>
    internal static byte[] XorWithPublicKey(byte[] b) {
      byte[] c = Assembly.GetExecutingAssembly().GetName().GetPublicKey();
      byte r = (byte)c.Length;
      for (int s = 0; s < b.Length; s++) { b[s] = (byte)(b[s] ^ c[(byte)(~r & s)]); }
      return b;
    }
  }
}
namespace Barcodes.DataMatrix {
  /// <summary>
  /// Measurement units, numbered from dmMils = 0 to dmPixels = 3.
  /// </summary>
  public enum Dimensions {
    dmMils,
    dmInches,
    dmMM,
    dmPixels,
  }

  /// <summary>
  /// eAuto is 0, so a default-initialized value selects it.
  /// </summary>
  public enum EncodingModes {
    eAuto,
    eASCII,
    eC40,
    eTEXT,
    eBASE256,
    eEDIFACT,
    eANSIX12,
  }

  /// <summary>
  /// EC_OK is 0, the default value, and the failure codes follow as 1 through 9.
  /// </summary>
  public enum ErrorCodes {
    EC_OK,
    EC_FAIL,
    EC_INVALIDARG,
    EC_INVALIDDATATOENCODE,
    EC_CANTFINDAUTOMATRIX,
    EC_INVALIDPREFFORMAT,
    EC_DATACANTBEPLACED,
    EC_CANTAPPENDREEDSOLOMON,
    EC_INVALIDENCODINGMODE,
    EC_INVALIDSIZE,
  }

  /// <summary>
  /// hLeft is 0, so it is the default.
  /// </summary>
  public enum HorizontalAlignment {
    hLeft,
    hCenter,
    hRight,
  }

  /// <summary>
  /// Each value equals its angle in degrees, so it can serve directly as a rotation angle; casting
  /// any other int yields an undeclared value.
  /// </summary>
  public enum Orientations {
    Degrees0 = 0,
    Degrees90 = 90,
    Degrees180 = 180,
    Degrees270 = 270,
  }

  /// <summary>
  /// fAuto is 0. The square sizes run from Size10x10 = 1 to Size144x144 = 24, then the rectangular
  /// ones from Size8x18 = 25 to Size16x48 = 30. Code that maps these values by ordinal depends on
  /// this order.
  /// </summary>
  public enum PreferredFormats {
    fAuto,
    Size10x10,
    Size12x12,
    Size14x14,
    Size16x16,
    Size18x18,
    Size20x20,
    Size22x22,
    Size24x24,
    Size26x26,
    Size32x32,
    Size36x36,
    Size40x40,
    Size44x44,
    Size48x48,
    Size52x52,
    Size64x64,
    Size72x72,
    Size80x80,
    Size88x88,
    Size96x96,
    Size104x104,
    Size120x120,
    Size132x132,
    Size144x144,
    Size8x18,
    Size8x32,
    Size12x26,
    Size12x36,
    Size16x36,
    Size16x48,
  }

  /// <summary>
  /// vTop is 0, so it is the default.
  /// </summary>
  public enum VerticalAlignment {
    vTop,
    vCenter,
    vBottom,
  }
}
