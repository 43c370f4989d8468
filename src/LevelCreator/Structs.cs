/*
 * Small value types for the level grid: an integer row and column, a float width and height, a
 * cell's occupied flag with the index of its brush, a 2D world point, and per-axis flip flags. As
 * structs they are copied on assignment, so changing a copy never changes the original.
 */
using UnityEngine;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace QuavaRa.LevelCreator {
	public struct GridPosition {
		public int row;
		public int column;

		public GridPosition (int r, int c) {
			row = r;
			column = c;
		}

		public override string ToString () {
			return "[GridPosition]\n" + 
				   "Row: " + row + 
				   " Column: " + column;
		}
	}

	[System.Serializable]
	public struct GridSize {
		public float width;
		public float height;
		
		public GridSize (float w, float h) {
			width = w;
			height = h;
		}
		
		public override string ToString () {
			return "[GridSize]\n" + 
				   "Width: " + width + 
				   " Height: " + height;
		}
	}

	/// <summary>
	/// An unset cell has isTaken false and brushIndex 0, so brushIndex only means something while
	/// isTaken is true.
	/// </summary>
	public struct GridCell {
		public bool isTaken;
		public int brushIndex;

		public GridCell (bool taken, int index) {
			isTaken = taken;
			brushIndex = index;
		}

		public override string ToString () {
			return "[GridCell]\n" +
					"IsTaken: " + isTaken +
		   			" BrushIndex: " + brushIndex;
		}
	}

	public struct WorldPosition {
		public float x;
		public float y;

		public WorldPosition (float xPosition, float yPosition) {
			x = xPosition;
			y = yPosition;
		}

        /// <summary>
        /// Drops z; for example (1, 2, 5) becomes x 1, y 2.
        /// </summary>
        public WorldPosition (Vector3 position) {
            x = position.x;
            y = position.y;
        }

		public override string ToString () {
			return "[WorldPosition]\n" + 
				   "X: " + x + 
				   " Y: " + y;
		}

        public Vector2 ToVector2 () {
            return new Vector2 (x, y);
        }
	}

	/// <summary>
	/// Marked Serializable so Unity can store it in BrushData's serialized flip field.
	/// </summary>
	[System.Serializable]
	public struct Flipped {
		public bool x;
		public bool y;

		public Flipped (bool flippedX, bool flippedY) {
			x = flippedX;
			y = flippedY;
		}

		public override string ToString () {
			return "[Flipped]\n" + 
				   "X: " + x +
				   " Y: " + y;
		}
	}
}
