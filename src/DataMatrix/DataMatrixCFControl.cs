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
		MatrixRenderer renderer;

		public DataMatrixCFControl()
		{
			renderer = new MatrixRenderer();
		}

		// Events
		public event EventHandler DataToEncodeChanged; 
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

		public event EventHandler MatrixFormatChanged; 
		protected virtual void OnMatrixFormatChanged()
		{
			if (MatrixFormatChanged != null)
			{
				MatrixFormatChanged(this, EventArgs.Empty);
			}
		}

		public event EventHandler FreezeEncodeChanged; 
		protected virtual void OnFreezeEncodeChanged()
		{
			if (FreezeEncodeChanged != null)
			{
				FreezeEncodeChanged(this, EventArgs.Empty);
			}
		}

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
			// Sets the same flag that FreezeEncode reads and writes, so designer-generated
			// property assignments between BeginInit and EndInit run while it is set.
			renderer.ka = true;
		}
		/// <summary>
		/// Clears the flag directly without invalidating or raising FreezeEncodeChanged, unlike
		/// setting FreezeEncode to false.
		/// </summary>
		public void EndInit()
		{
			renderer.ka = false;
		}

		/// <summary>
		/// Draws into the whole client area on every paint; repainting relies on the property
		/// setters calling Invalidate.
		/// </summary>
		protected override void OnPaint(PaintEventArgs pe)
		{
			renderer.ds(pe.Graphics, ClientRectangle, true);
			base.OnPaint(pe);
		}

		// Properties
		public string DataToEncode
		{
			get
			{
				return renderer.ji;
			}
			set
			{
				// Equal values return early, so no event is raised and no repaint is requested.
				if (renderer.ji != value)
				{
					// The format is read before and after the assignment. MatrixFormatChanged
					// fires only when the two reads differ, after DataToEncodeChanged.
					PreferredFormats oldMatrixFormat = renderer.jx;

					// The change event fires after the new value is stored, so handlers reading
					// DataToEncode see the new text.
					renderer.ji = value;
					OnDataToEncodeChanged();
					Invalidate();

					if (oldMatrixFormat != renderer.jx)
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
				return renderer.jh;
			}
			set
			{
				if (renderer.jh != value)
				{
					// Same pattern as DataToEncode: the change event fires after the store, and
					// the format is compared afterwards.
					PreferredFormats oldMatrixFormat = renderer.jx;
					renderer.jh = value;
					OnPreferredFormatChanged();
					Invalidate();

					if (oldMatrixFormat != renderer.jx)
					{
						OnMatrixFormatChanged();
					}

				}
			}
		}


		public EncodingModes EncodingMode
		{
			get
			{
				return renderer.jj;
			}
			set
			{
				if (renderer.jj != value)
				{
					PreferredFormats oldMatrixFormat = renderer.jx;
					renderer.jj = value;
					OnEncodingModeChanged();
					Invalidate();

					if (oldMatrixFormat != renderer.jx)
					{
						OnMatrixFormatChanged();
					}

				}
			}
		}

		public Orientations Orientation
		{
			get
			{
				return renderer.jk;
			}
			set
			{
				if (renderer.jk != value)
				{
					// Orientation does not take part in the format comparison, so it never raises
					// MatrixFormatChanged.
					renderer.jk = value;
					OnOrientationChanged();
					Invalidate();
				}
			}
		}

		public bool Transparent
		{
			get
			{
				return renderer.jl;
			}
			set
			{
				if (renderer.jl != value)
				{
					renderer.jl = value;
					OnTransparentChanged();
					Invalidate();
				}
			}
		}

		public bool QuietZone
		{
			get
			{
				return renderer.jm;
			}
			set
			{
				if (renderer.jm != value)
				{
					renderer.jm = value;
					OnQuietZoneChanged();
					Invalidate();
				}
			}
		}

		public HorizontalAlignment AlignH
		{
			get
			{
				return renderer.jn;
			}
			set
			{
				if (renderer.jn != value)
				{
					renderer.jn = value;
					OnAlignHChanged();
					Invalidate();
				}
			}
		}

		public VerticalAlignment AlignV
		{
			get
			{
				return renderer.jo;
			}
			set
			{
				if (renderer.jo != value)
				{
					renderer.jo = value;
					OnAlignVChanged();
					Invalidate();
				}
			}
		}

		public bool StructuredAppend
		{
			get
			{
				return renderer.jp;
			}
			set
			{
				if (renderer.jp != value)
				{
					// All structured append settings compare the format read before and after the
					// store, so any of them may raise MatrixFormatChanged.
					PreferredFormats oldMatrixFormat = renderer.jx;
					renderer.jp = value;
					OnStructuredAppendChanged();

					Invalidate();

					if (oldMatrixFormat != renderer.jx)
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
				return renderer.jq;
			}
			set
			{
				if (renderer.jq != value)
				{
					PreferredFormats oldMatrixFormat = renderer.jx;
					renderer.jq = value;
					OnStructuredAppendPosChanged();
					Invalidate();

					if (oldMatrixFormat != renderer.jx)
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
				return renderer.jr;
			}
			set
			{
				if (renderer.jr != value)
				{
					PreferredFormats oldMatrixFormat = renderer.jx;
					renderer.jr = value;
					OnStructuredAppendTotalChanged();
					Invalidate();

					if (oldMatrixFormat != renderer.jx)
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
				return renderer.js;
			}
			set
			{
				if (renderer.js != value)
				{
					PreferredFormats oldMatrixFormat = renderer.jx;
					renderer.js = value;
					OnStructuredAppendIDChanged();
					Invalidate();

					if (oldMatrixFormat != renderer.jx)
					{
						OnMatrixFormatChanged();
					}
				}
			}
		}

		public int QuietZoneSize
		{
			get
			{
				return renderer.jt;
			}
			set
			{
				if (renderer.jt != value)
				{
					// The quiet zone size does not take part in the format comparison.
					renderer.jt = value;
					OnQuietZoneSizeChanged();
					Invalidate();
				}
			}
		}

		public bool IsDataToEncodeOk
		{
			get
			{
				return renderer.jv;
			}
		}

		public bool IsMatrixSizeOk
		{
			get
			{
				return renderer.jw;
			}
		}

		public PreferredFormats MatrixFormat
		{
			get
			{
				return renderer.jx;
			}
		}

		public override Color BackColor
		{
			get
			{
				return renderer.jy;
			}
			// Stores the colour in the renderer and in the base Control, so the getter and the
			// base control's own painting agree.
			set
			{
				if (renderer.jy != value)
				{
					renderer.jy = value;
					base.BackColor = value;
					Invalidate();
				}
			}
		}

		public override Color ForeColor
		{
			get
			{
				return renderer.jz;
			}

			set
			{
				if (renderer.jz != value)
				{
					renderer.jz = value;
					base.ForeColor = value;
					Invalidate();
				}
			}
		}

		public bool FreezeEncode
		{
			get
			{
				return renderer.ka;
			}
			set
			{
				// When FreezeEncode is turned on, no repaint is requested. Turning it off
				// invalidates so that changes made while frozen are drawn.
				if (renderer.ka != value)
				{
					renderer.ka = value;
					OnFreezeEncodeChanged();
					if (false == value)
					{
						Invalidate();
					}
				}
			}
		}

		public int JPEGQuality
		{
			get
			{
				return renderer.ju;
			}
			set
			{
				// Quality is stored without Invalidate, so the on-screen symbol is not redrawn.
				if (renderer.ju != value)
				{
					renderer.ju = value;
					OnJPEGQualityChanged();
				}
			}
		}

		// Functions 
		public ErrorCodes SaveToImageFile(double cx, double cy, string sFileName, int lRes, Dimensions dm)
		{
			return renderer.di(cx, cy, sFileName, lRes, dm);
		}

		public ErrorCodes CopyToClipboard(int cx, int cy)
		{
			return renderer.dj(cx, cy);
		}

		public ErrorCodes DrawMatrixToSize(double x, double y, double cx, double cy, Dimensions dm, IntPtr hDC)
		{
			return renderer.dk(x, y, cx, cy, dm, hDC);
		}
		public ErrorCodes DrawMatrixToSize(double x, double y, double cx, double cy, Dimensions dm, Graphics gr)
		{
			return renderer.dk(x, y, cx, cy, dm, gr);
		}

		// Returns matrix's physical size when setting resolution to lRes
		public ErrorCodes GetMatrixSize(double lModule, int xRes, int yRes, Dimensions dmIn, Dimensions dmOut, 
			out double width, out double height)
		{
			return renderer.dn(lModule, xRes, yRes, dmIn, dmOut, out width, out height);
		}

		public string About()
		{
			return EmbeddedStrings.ReadText626();
		}

		public ErrorCodes SetLicense(string sLicense)
		{
			return ErrorCodes.EC_FAIL;
		}
	}
}
