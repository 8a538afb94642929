using System;
using System.Windows.Forms;
using Barcodes.DataMatrix;

// The library's example: a form that holds the control and shows the text given on the command line.
static class Program
{
	[STAThread]
	static void Main(string[] args)
	{
		Form form = new Form { Text = "Data Matrix", Width = 400, Height = 400 };
		DataMatrixCFControl matrix = new DataMatrixCFControl { Dock = DockStyle.Fill, Transparent = false, QuietZone = true };
		matrix.DataToEncode = string.Join(" ", args);
		form.Controls.Add(matrix);
		Application.Run(form);
	}
}
