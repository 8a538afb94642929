namespace Barcodes.Engine
{
	internal partial class PlacementMap
	{
		// Each cell holds 10 * codeword + bit, the codeword counted from 1 and bit 1 its most
		// significant bit; cells of the fixed corner pattern hold 1 (dark) or 0 (light).

		// The four corner cases: the rows, then the columns of bits 1 to 8; a negative number
		// counts from the end.
		static readonly int[][] Corners = new int[][] {
			new int[] { -1, -1, -1, 0, 0, 1, 2, 3, 0, 1, 2, -2, -1, -1, -1, -1 },
			new int[] { -3, -2, -1, 0, 0, 0, 0, 1, 0, 0, 0, -4, -3, -2, -1, -1 },
			new int[] { -3, -2, -1, 0, 0, 1, 2, 3, 0, 0, 0, -2, -1, -1, -1, -1 },
			new int[] { -1, -1, 0, 0, 0, 1, 1, 1, 0, -1, -3, -2, -1, -3, -2, -1 }
		};

		public PlacementRow this[int row]
		{
			get { return new PlacementRow(row, this); }
		}

		// Places the codewords by the ECC 200 placement: diagonal sweeps of the usual shape, with
		// the corner cases where a sweep meets the edges.
		void PlaceCodewords()
		{
			int codeword = 1, row = 4, col = 0;
			do
			{
				if (row == Rows && col == 0)
				{
					Corner(0, codeword++);
				}
				if (row == Rows - 2 && col == 0 && Columns % 4 != 0)
				{
					Corner(1, codeword++);
				}
				if (row == Rows - 2 && col == 0 && Columns % 8 == 4)
				{
					Corner(2, codeword++);
				}
				if (row == Rows + 4 && col == 2 && Columns % 8 == 0)
				{
					Corner(3, codeword++);
				}
				do // up and to the right
				{
					if (row < Rows && col >= 0 && this[row][col] == 0)
					{
						Shape(row, col, codeword++);
					}
					row -= 2;
					col += 2;
				} while (row >= 0 && col < Columns);
				row += 1;
				col += 3;
				do // down and to the left
				{
					if (row >= 0 && col < Columns && this[row][col] == 0)
					{
						Shape(row, col, codeword++);
					}
					row += 2;
					col -= 2;
				} while (row < Rows && col >= 0);
				row += 3;
				col += 1;
			} while (row < Rows || col < Columns);

			// Cells that no codeword reached: the fixed pattern in the lower right corner.
			if (this[Rows - 1][Columns - 1] == 0)
			{
				this[Rows - 1][Columns - 1] = this[Rows - 2][Columns - 2] = 1;
			}
		}

		void Module(int row, int col, int codeword, int bit)
		{
			if (row < 0)
			{
				row += Rows;
				col += 4 - ((Rows + 4) % 8);
			}
			if (col < 0)
			{
				col += Columns;
				row += 4 - ((Columns + 4) % 8);
			}
			this[row][col] = 10 * codeword + bit;
		}

		// The usual shape: eight modules up and to the left of (row, col).
		static readonly int[] ShapeRows = { -2, -2, -1, -1, -1, 0, 0, 0 };
		static readonly int[] ShapeColumns = { -2, -1, -2, -1, 0, -2, -1, 0 };

		void Shape(int row, int col, int codeword)
		{
			for (int bit = 1; bit <= 8; bit++)
			{
				Module(row + ShapeRows[bit - 1], col + ShapeColumns[bit - 1], codeword, bit);
			}
		}

		void Corner(int which, int codeword)
		{
			int[] cells = Corners[which];
			for (int bit = 1; bit <= 8; bit++)
			{
				int row = cells[bit - 1], col = cells[bit + 7];
				this[row < 0 ? Rows + row : row][col < 0 ? Columns + col : col] = 10 * codeword + bit;
			}
		}
	}
}
