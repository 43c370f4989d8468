/*
 * Holds the saved state of one placed brush: its identity (title, index, category), where it sits,
 * its grid size, its per-axis flip, a fake flag and a z rotation. JSON uses opt-in serialization,
 * so only the members marked JsonProperty are written: index, category, position, flipped, isFake
 * and rotationZ. Title and Size therefore survive Unity serialization but are lost in a JSON round
 * trip. Position is the reverse, because it is in JSON but has no SerializeField.
 */
using System;
using UnityEngine;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace QuavaRa.LevelCreator {	
	[Serializable]
	[JsonObject (MemberSerialization.OptIn)]
	public class BrushData {

		[SerializeField]
		private string _title;

		[SerializeField]
		private int _index;

		[SerializeField]
		private BrushCategory _category;

		/// <summary>
		/// Lacks SerializeField, so Unity's own serialization leaves it out and it reaches saved
		/// levels only through JSON.
		/// </summary>
		private WorldPosition _position;

		[SerializeField]
		private GridSize _size;

		[SerializeField]
		private Flipped _flipped;

		[SerializeField]
		private bool _isFake;

		[SerializeField]
		private float _rotationZ;

		public BrushData () {}

		#region Properties

		/// <summary>
		/// Not marked JsonProperty, so under opt-in it is left out of JSON and comes back null
		/// after loading.
		/// </summary>
		public string Title {
			get { return _title; }
			set { _title = value; }
		}

		[ JsonProperty ("index") ]
		public int Index {
			get { return _index; }
			set { _index = value; }
		}

		[ JsonProperty ("category") ]
		public BrushCategory Category {
			get { return _category; }
			set { _category = value; }
		}

		[ JsonProperty ("position") ]
		public WorldPosition Position {
			get { return _position; }
			set { _position = value; }
		}

		/// <summary>
		/// Also left out of JSON, so a loaded brush has a zero width and height.
		/// </summary>
		public GridSize Size {
			get { return _size; }
			set { _size = value; }
		}

		[ JsonProperty ("flipped") ]
		public Flipped Flipped {
			get { return _flipped; }
			set { _flipped = value; }
		}

		[ JsonProperty ("isFake") ]
		public bool IsFake {
			get { return _isFake; }
			set { _isFake = value; }
		}

		[ JsonProperty ("rotationZ") ]
		public float RotationZ {
			get { return _rotationZ; }
			set { _rotationZ = value; }
		}

		#endregion

		#region Overriden methods

		public override string ToString () {
			return string.Format ("[BrushData: Title={0}, Index={1}, Category={2}, Position={3}, Size={4}, Flipped={5}, IsFake={6}, RotationZ={7}]",
				Title,
				Index,
				Category,
				Position,
				Size,
				Flipped,
				IsFake,
				RotationZ);
		}

		#endregion

	}
}
