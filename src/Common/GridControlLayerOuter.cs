using System;
using System.Drawing;
using System.Windows.Forms;

namespace Ixronex.Common
{
	/// <summary>
	/// Places the parent's controls in creation order, row by row, in cells sized by the given
	/// fractions of the parent, and again whenever the parent is resized.
	/// </summary>
	internal class VariableGridControlLayerOuter
	{
		private const int CellMargin = 3;

		private Control _parent;
		private double[] _rowFractions;
		private double[] _columnFractions;

		public VariableGridControlLayerOuter(Control parent, double[] rowFractions, double[] columnFractions)
		{
			_parent = parent;
			_rowFractions = rowFractions;
			_columnFractions = columnFractions;

			LayOut();
			_parent.Resize += Parent_Resize;
		}

		private void Parent_Resize(object sender, EventArgs e)
		{
			LayOut();
		}

		private void LayOut()
		{
			Rectangle area = _parent.DisplayRectangle;
			int cells = Math.Min(_parent.Controls.Count, _rowFractions.Length * _columnFractions.Length);

			for (int index = 0; index < cells; index++)
			{
				int row = index / _columnFractions.Length;
				int column = index % _columnFractions.Length;

				int top = area.Top + Start(_rowFractions, row, area.Height);
				int bottom = area.Top + Start(_rowFractions, row + 1, area.Height);
				int left = area.Left + Start(_columnFractions, column, area.Width);
				int right = area.Left + Start(_columnFractions, column + 1, area.Width);

				_parent.Controls[index].Bounds = Rectangle.FromLTRB(left + CellMargin, top + CellMargin,
					Math.Max(left + CellMargin, right - CellMargin), Math.Max(top + CellMargin, bottom - CellMargin));
			}
		}

		// where cell number 'cell' starts: the sum of the fractions before it, of the length
		private static int Start(double[] fractions, int cell, int length)
		{
			double sum = 0;
			for (int index = 0; index < cell; index++)
			{
				sum += fractions[index];
			}
			return (int)(sum * length);
		}
	}

	/// <summary>
	/// A grid of equal cells.
	/// </summary>
	internal class GridControlLayerOuter : VariableGridControlLayerOuter
	{
		public GridControlLayerOuter(Control parent, int rows, int columns)
			: base(parent, Equal(rows), Equal(columns))
		{
		}

		private static double[] Equal(int count)
		{
			double[] fractions = new double[count];
			for (int index = 0; index < count; index++)
			{
				fractions[index] = 1.0 / count;
			}
			return fractions;
		}
	}
}
