using System.Collections;

namespace Barcodes.Engine
{
	internal partial class PlacementMap
	{
		public short Rows; // Data Placement rows
		public short Columns; // Data Placement cols
		public int[] Cells;// Data Placement array 

		public PlacementMap(short r, short c)
		{
			Rows = r;
			Columns = c;
			// Rows, Columns and Cells are assigned before PlaceCodewords() runs, so that call sees an array of
			// r * c entries. For 10x24 that is 240 entries.
			Cells = new int[r * c];
			PlaceCodewords();
		}

		internal class PlacementRow
		{

			int rowIndex;
			PlacementMap placement;

			public PlacementRow(int ridx, PlacementMap pPlacement)
			{
				this.rowIndex = ridx;
				this.placement = pPlacement;
			}

			public int this[int col]
			{
				get { return placement.Cells[rowIndex * placement.Columns + col]; }
				set { placement.Cells[rowIndex * placement.Columns + col] = value; }
			}
		}
	}

	class CodewordBuffer : System.Collections.ArrayList
	{
		/// <summary>
		/// The capacity is only a starting size; ArrayList grows beyond it.
		/// </summary>
		public CodewordBuffer(int cap)
			: base(cap)
		{
		}
	}
}
