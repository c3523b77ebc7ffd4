/*
 * Holds the six values of an ArcInfo ASCII grid header: the lower-left origin, the column and row
 * counts, the cell size, and the marker used for missing cells. ArcInfoPointsReader fills it and
 * ArcInfoPointsWriter prints it.
 */
namespace Solbetec.File.Points
{
	using Solbetec.Geometry;

	public class ArcInfoHeader
	{
		private Solbetec.Geometry.Vertex _origin = Solbetec.Geometry.Vertex.Empty;
		private int _numberOfColumns = 0;
		private int _numberOfRows = 0;
		private double _cellSize = 1.0;
		private int _noDataValue = -32756;
		
		public Solbetec.Geometry.Vertex Origin
		{
			get { return _origin; }
			set { _origin = value; }
		}

		public int NumberOfColumns
		{
			get { return _numberOfColumns; }
			set { _numberOfColumns = value; }
		}

		public int NumberOfRows
		{
			get { return _numberOfRows; }
			set { _numberOfRows = value; }
		}

		public double CellSize
		{
			get { return _cellSize; }
			set { _cellSize = value; }
		}

		public int NoDataValue
		{
			get { return _noDataValue; }
			set { _noDataValue = value; }
		}
	}
}
