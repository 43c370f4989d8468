/*
 * Pairs a row count with a column count under JSON names. It has no parameterless constructor, so
 * code building one must supply both counts.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace QuavaRa.LevelCreator {
	public class SizeData {
		private int _rowsCount;
		private int _columnsCount;

		public SizeData (int rows, int columns) {
			_rowsCount = rows;
			_columnsCount = columns;
		}

		#region Properties
		
		[ JsonProperty ("rowsCount") ] 
		public int RowsCount {
			get { return _rowsCount; }
			set { _rowsCount = value; }
		}
		
		[ JsonProperty ("columnsCount") ] 
		public int ColumnsCount {
			get { return _columnsCount; }
			set { _columnsCount = value; }
		}
		
		#endregion

		#region Overriden methods

		public override string ToString () {
			return string.Format ("[SizeData: RowsCount={0}, ColumnsCount={1}]", 
				RowsCount, 
				ColumnsCount);
		}

		#endregion

	}
}
