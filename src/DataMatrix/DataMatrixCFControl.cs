/*
 * Exposes a MatrixRenderer as a Windows Forms control. Every barcode property reads and writes the
 * renderer, so the renderer holds the barcode state. A setter whose value changes stores it,
 * raises the matching Changed event and usually invalidates, so OnPaint redraws through
 * renderer.Draw. Setters that can alter encoding capture MatrixFormat before the store and raise
 * MatrixFormatChanged if the renderer reports a different format afterwards. BeginInit and EndInit
 * bracket designer initialisation with FreezeEncode, and the export, clipboard and sizing calls
 * pass straight to the renderer and return its ErrorCodes.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Printing;
using System.Windows.Forms;
using Barcodes.Engine;

namespace Barcodes.DataMatrix
{
	public class DataMatrixCFControl :
		Control, ISupportInitialize
	{
		/// <summary>
		/// Created once in the constructor and never reassigned here; every property and function
		/// of the control delegates to it.
		/// </summary>
		MatrixRenderer renderer;

		public DataMatrixCFControl()
		{
			renderer = new MatrixRenderer();
		}

		// Events
		public event EventHandler DataToEncodeChanged; 
		/// <summary>
		/// Raises DataToEncodeChanged with empty arguments only when a handler is attached; every
		/// other On...Changed method below follows the same check-then-invoke pattern and is
		/// virtual so a subclass can add behaviour.
		/// </summary>
		protected virtual void OnDataToEncodeChanged()
		{
			if (DataToEncodeChanged != null)
			{
				DataToEncodeChanged(this, EventArgs.Empty);
			}
		}

		public event EventHandler PreferredFormatChanged; 
		protected virtual void OnPreferredFormatChanged()
		{
			if (PreferredFormatChanged != null)
			{
				PreferredFormatChanged(this, EventArgs.Empty);
			}
		}

		public event EventHandler EncodingModeChanged; 
		protected virtual void OnEncodingModeChanged()
		{
			if (EncodingModeChanged != null)
			{
				EncodingModeChanged(this, EventArgs.Empty);
			}
		}

		public event EventHandler OrientationChanged; 
		protected virtual void OnOrientationChanged()
		{
			if (OrientationChanged != null)
			{
				OrientationChanged(this, EventArgs.Empty);
			}
		}

		public event EventHandler TransparentChanged; 
		protected virtual void OnTransparentChanged()
		{
			if (TransparentChanged != null)
			{
				TransparentChanged(this, EventArgs.Empty);
			}
		}

		public event EventHandler QuietZoneChanged; 
		protected virtual void OnQuietZoneChanged()
		{
			if (QuietZoneChanged != null)
			{
				QuietZoneChanged(this, EventArgs.Empty);
			}
		}

		public event EventHandler AlignHChanged; 
		protected virtual void OnAlignHChanged()
		{
			if (AlignHChanged != null)
			{
				AlignHChanged(this, EventArgs.Empty);
			}
		}

		public event EventHandler AlignVChanged; 
		protected virtual void OnAlignVChanged()
		{
			if (AlignVChanged != null)
			{
				AlignVChanged(this, EventArgs.Empty);
			}
		}

		public event EventHandler StructuredAppendChanged; 
		protected virtual void OnStructuredAppendChanged()
		{
			if (StructuredAppendChanged != null)
			{
				StructuredAppendChanged(this, EventArgs.Empty);
			}
		}

		public event EventHandler StructuredAppendPosChanged; 
		protected virtual void OnStructuredAppendPosChanged()
		{
			if (StructuredAppendPosChanged != null)
			{
				StructuredAppendPosChanged(this, EventArgs.Empty);
			}
		}

		public event EventHandler StructuredAppendTotalChanged; 
		protected virtual void OnStructuredAppendTotalChanged()
		{
			if (StructuredAppendTotalChanged != null)
			{
				StructuredAppendTotalChanged(this, EventArgs.Empty);
			}
		}

		public event EventHandler StructuredAppendIDChanged; 
		protected virtual void OnStructuredAppendIDChanged()
		{
			if (StructuredAppendIDChanged != null)
			{
				StructuredAppendIDChanged(this, EventArgs.Empty);
			}
		}

		public event EventHandler QuietZoneSizeChanged; 
		protected virtual void OnQuietZoneSizeChanged()
		{
			if (QuietZoneSizeChanged != null)
			{
				QuietZoneSizeChanged(this, EventArgs.Empty);
			}
		}

		/// <summary>
		/// Has no settable property of its own: it is raised by the encoding-related setters
		/// whenever the renderer's MatrixFormat after a store differs from the value captured
		/// before it.
		/// </summary>
		public event EventHandler MatrixFormatChanged; 
		protected virtual void OnMatrixFormatChanged()
		{
			if (MatrixFormatChanged != null)
			{
				MatrixFormatChanged(this, EventArgs.Empty);
			}
		}

		/// <summary>
		/// Raised only by the FreezeEncode setter; BeginInit and EndInit write the renderer flag
		/// directly and do not raise it.
		/// </summary>
		public event EventHandler FreezeEncodeChanged; 
		protected virtual void OnFreezeEncodeChanged()
		{
			if (FreezeEncodeChanged != null)
			{
				FreezeEncodeChanged(this, EventArgs.Empty);
			}
		}

		/// <summary>
		/// Its setter raises this event without calling Invalidate, so a quality change alone never
		/// repaints the control.
		/// </summary>
		public event EventHandler JPEGQualityChanged; 
		protected virtual void OnJPEGQualityChanged()
		{
			if (JPEGQualityChanged != null)
			{
				JPEGQualityChanged(this, EventArgs.Empty);
			}
		}

		// Methods
		public void BeginInit()
		{
			// Writes the renderer flag directly, bypassing the FreezeEncode property, so neither
			// FreezeEncodeChanged nor a repaint happens while properties are being initialised.
			renderer.FreezeEncode = true;
		}
		public void EndInit()
		{
			// Also bypasses the property, so no FreezeEncodeChanged is raised and no Invalidate is
			// issued here; the control repaints on the next invalidation from elsewhere.
			renderer.FreezeEncode = false;
		}

		protected override void OnPaint(PaintEventArgs pe)
		{
			// The symbol is drawn into the whole client rectangle before base.OnPaint runs, so
			// Paint event handlers draw on top of it.
			renderer.Draw(pe.Graphics, ClientRectangle, true);
			base.OnPaint(pe);
		}

		// Properties
		public string DataToEncode
		{
			get
			{
				return renderer.DataToEncode;
			}
			set
			{
				if (renderer.DataToEncode != value)
				{
					// Captured before the store because storing new data can change the format the
					// renderer reports; comparing afterwards means MatrixFormatChanged fires only
					// on a real format change, and always after DataToEncodeChanged.
					PreferredFormats oldMatrixFormat = renderer.MatrixFormat;

					// The change event fires after the new value is stored, so handlers reading
					// DataToEncode see the new text.
					renderer.DataToEncode = value;
					OnDataToEncodeChanged();
					Invalidate();

					// Equal formats raise nothing, so a handler of MatrixFormatChanged can rely on
					// a new value being visible.
					if (oldMatrixFormat != renderer.MatrixFormat)
					{
						OnMatrixFormatChanged();
					}
				}
			}
		}

		public PreferredFormats PreferredFormat
		{
			get
			{
				return renderer.PreferredFormat;
			}
			set
			{
				if (renderer.PreferredFormat != value)
				{
					// Same pattern as DataToEncode: the change event fires after the store, and
					// the format is compared afterwards.
					PreferredFormats oldMatrixFormat = renderer.MatrixFormat;
					renderer.PreferredFormat = value;
					OnPreferredFormatChanged();
					Invalidate();

					if (oldMatrixFormat != renderer.MatrixFormat)
					{
						OnMatrixFormatChanged();
					}

				}
			}
		}


		/// <summary>
		/// Same capture, store, notify, compare sequence as DataToEncode, since the encoding mode
		/// can change the format the renderer reports.
		/// </summary>
		public EncodingModes EncodingMode
		{
			get
			{
				return renderer.EncodingMode;
			}
			set
			{
				if (renderer.EncodingMode != value)
				{
					PreferredFormats oldMatrixFormat = renderer.MatrixFormat;
					renderer.EncodingMode = value;
					OnEncodingModeChanged();
					Invalidate();

					if (oldMatrixFormat != renderer.MatrixFormat)
					{
						OnMatrixFormatChanged();
					}

				}
			}
		}

		/// <summary>
		/// Orientation only affects how modules are read out for drawing, so this setter skips the
		/// MatrixFormat comparison.
		/// </summary>
		public Orientations Orientation
		{
			get
			{
				return renderer.Orientation;
			}
			set
			{
				if (renderer.Orientation != value)
				{
					renderer.Orientation = value;
					OnOrientationChanged();
					Invalidate();
				}
			}
		}

		public bool Transparent
		{
			get
			{
				return renderer.Transparent;
			}
			set
			{
				if (renderer.Transparent != value)
				{
					renderer.Transparent = value;
					OnTransparentChanged();
					Invalidate();
				}
			}
		}

		/// <summary>
		/// Quiet zone settings repaint but are not compared against MatrixFormat.
		/// </summary>
		public bool QuietZone
		{
			get
			{
				return renderer.QuietZone;
			}
			set
			{
				if (renderer.QuietZone != value)
				{
					renderer.QuietZone = value;
					OnQuietZoneChanged();
					Invalidate();
				}
			}
		}

		public HorizontalAlignment AlignH
		{
			get
			{
				return renderer.AlignH;
			}
			set
			{
				if (renderer.AlignH != value)
				{
					renderer.AlignH = value;
					OnAlignHChanged();
					Invalidate();
				}
			}
		}

		public VerticalAlignment AlignV
		{
			get
			{
				return renderer.AlignV;
			}
			set
			{
				if (renderer.AlignV != value)
				{
					renderer.AlignV = value;
					OnAlignVChanged();
					Invalidate();
				}
			}
		}

		/// <summary>
		/// The three structured append numbers below use the same format comparison, since each can
		/// change what the renderer reports as MatrixFormat.
		/// </summary>
		public bool StructuredAppend
		{
			get
			{
				return renderer.StructuredAppend;
			}
			set
			{
				if (renderer.StructuredAppend != value)
				{
					PreferredFormats oldMatrixFormat = renderer.MatrixFormat;
					renderer.StructuredAppend = value;
					OnStructuredAppendChanged();

					Invalidate();

					if (oldMatrixFormat != renderer.MatrixFormat)
					{
						OnMatrixFormatChanged();
					}
				}
			}
		}

		public int StructuredAppendPos
		{
			get
			{
				return renderer.StructuredAppendPos;
			}
			set
			{
				if (renderer.StructuredAppendPos != value)
				{
					PreferredFormats oldMatrixFormat = renderer.MatrixFormat;
					renderer.StructuredAppendPos = value;
					OnStructuredAppendPosChanged();
					Invalidate();

					if (oldMatrixFormat != renderer.MatrixFormat)
					{
						OnMatrixFormatChanged();
					}
				}
			}
		}

		public int StructuredAppendTotal
		{
			get
			{
				return renderer.StructuredAppendTotal;
			}
			set
			{
				if (renderer.StructuredAppendTotal != value)
				{
					PreferredFormats oldMatrixFormat = renderer.MatrixFormat;
					renderer.StructuredAppendTotal = value;
					OnStructuredAppendTotalChanged();
					Invalidate();

					if (oldMatrixFormat != renderer.MatrixFormat)
					{
						OnMatrixFormatChanged();
					}
				}
			}
		}

		public int StructuredAppendID
		{
			get
			{
				return renderer.StructuredAppendID;
			}
			set
			{
				if (renderer.StructuredAppendID != value)
				{
					PreferredFormats oldMatrixFormat = renderer.MatrixFormat;
					renderer.StructuredAppendID = value;
					OnStructuredAppendIDChanged();
					Invalidate();

					if (oldMatrixFormat != renderer.MatrixFormat)
					{
						OnMatrixFormatChanged();
					}
				}
			}
		}

		/// <summary>
		/// Like QuietZone, a size change repaints without a format comparison.
		/// </summary>
		public int QuietZoneSize
		{
			get
			{
				return renderer.QuietZoneSize;
			}
			set
			{
				if (renderer.QuietZoneSize != value)
				{
					renderer.QuietZoneSize = value;
					OnQuietZoneSizeChanged();
					Invalidate();
				}
			}
		}

		/// <summary>
		/// Read-only view of the renderer's flag; no change event exists for it, so callers poll it
		/// after changing data or format.
		/// </summary>
		public bool IsDataToEncodeOk
		{
			get
			{
				return renderer.IsDataToEncodeOk;
			}
		}

		public bool IsMatrixSizeOk
		{
			get
			{
				return renderer.IsMatrixSizeOk;
			}
		}

		/// <summary>
		/// Read-only; subscribe to MatrixFormatChanged to learn when it changes.
		/// </summary>
		public PreferredFormats MatrixFormat
		{
			get
			{
				return renderer.MatrixFormat;
			}
		}

		/// <summary>
		/// The getter reads the renderer, and the setter writes both the renderer and base Control
		/// so inherited colour handling sees the same value; the change test compares against the
		/// renderer's copy.
		/// </summary>
		public override Color BackColor
		{
			get
			{
				return renderer.BackColor;
			}
			set
			{
				if (renderer.BackColor != value)
				{
					renderer.BackColor = value;
					base.BackColor = value;
					Invalidate();
				}
			}
		}

		public override Color ForeColor
		{
			get
			{
				return renderer.ForeColor;
			}

			set
			{
				if (renderer.ForeColor != value)
				{
					renderer.ForeColor = value;
					base.ForeColor = value;
					Invalidate();
				}
			}
		}

		/// <summary>
		/// Invalidate runs only when the freeze is lifted, so setting it to true raises the event
		/// but asks for no repaint.
		/// </summary>
		public bool FreezeEncode
		{
			get
			{
				return renderer.FreezeEncode;
			}
			set
			{
				if (renderer.FreezeEncode != value)
				{
					renderer.FreezeEncode = value;
					OnFreezeEncodeChanged();
					if (false == value)
					{
						Invalidate();
					}
				}
			}
		}

		/// <summary>
		/// No Invalidate here, unlike the drawing properties, so changing quality never triggers
		/// OnPaint.
		/// </summary>
		public int JPEGQuality
		{
			get
			{
				return renderer.JPEGQuality;
			}
			set
			{
				if (renderer.JPEGQuality != value)
				{
					renderer.JPEGQuality = value;
					OnJPEGQualityChanged();
				}
			}
		}

		// Functions 
		public ErrorCodes SaveToImageFile(double cx, double cy, string sFileName, int lRes, Dimensions dm)
		{
			// Returns the renderer's ErrorCodes unchanged; the control adds no checks of its own.
			return renderer.SaveToImageFile(cx, cy, sFileName, lRes, dm);
		}

		/// <summary>
		/// Passes the integer size straight through; the result code comes from the renderer.
		/// </summary>
		public ErrorCodes CopyToClipboard(int cx, int cy)
		{
			return renderer.CopyToClipboard(cx, cy);
		}

		/// <summary>
		/// Overload for a device context handle; the Graphics overload below takes the same
		/// position and size arguments.
		/// </summary>
		public ErrorCodes DrawMatrixToSize(double x, double y, double cx, double cy, Dimensions dm, IntPtr hDC)
		{
			return renderer.DrawMatrixToSize(x, y, cx, cy, dm, hDC);
		}
		public ErrorCodes DrawMatrixToSize(double x, double y, double cx, double cy, Dimensions dm, Graphics gr)
		{
			return renderer.DrawMatrixToSize(x, y, cx, cy, dm, gr);
		}

		// Returns matrix's physical size when setting resolution to lRes
		public ErrorCodes GetMatrixSize(double lModule, int xRes, int yRes, Dimensions dmIn, Dimensions dmOut, 
			out double width, out double height)
		{
			// Both out values are assigned by the renderer call, and its result code is returned
			// unchanged.
			return renderer.GetMatrixSize(lModule, xRes, yRes, dmIn, dmOut, out width, out height);
		}

		public string About()
		{
			// Returns the text read from the embedded string resource, without change.
			return EmbeddedStrings.ReadText626();
		}

		public ErrorCodes SetLicense(string sLicense)
		{
			return ErrorCodes.EC_FAIL;
		}
	}
}
