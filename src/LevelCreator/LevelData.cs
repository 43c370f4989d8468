/*
 * Forms the root of a saved level. It gathers general metadata, grid size, character, camera,
 * death zone and the list of placed brushes under one opt-in JSON object. After the parameterless
 * constructor every reference member, including the brush list, is null until set or deserialized,
 * so callers must not assume an empty list.
 */
using System.Collections.Generic;
using UnityEngine;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace QuavaRa.LevelCreator {
	[JsonObject (MemberSerialization.OptIn)]
	public class LevelData {

		private GeneralData _general;
		private GridSize _size;
		private CharacterData _character;
		private CameraData _camera;
		private DeathZoneData _deathZone;
		private List<BrushData> _brushes;

		public LevelData () {}

		#region Properties

		[ JsonProperty ("general") ]
		public GeneralData General {
			get { return _general; }
			set { _general = value; }
		}

		[ JsonProperty ("size") ]
		public GridSize Size {
			get { return _size; }
			set { _size = value; }
		}

		[ JsonProperty ("character") ]
		public CharacterData Character {
			get { return _character; }
			set { _character = value; }
		}

		[ JsonProperty ("camera") ]
		public CameraData Camera {
			get { return _camera; }
			set { _camera = value; }
		}

		[ JsonProperty ("deathZone") ]
		public DeathZoneData DeathZone {
			get { return _deathZone; }
			set { _deathZone = value; }
		}

		[ JsonProperty ("brushes") ]
		public List<BrushData> Brushes {
			get { return _brushes; }
			set { _brushes = value; }
		}

		#endregion

		#region Overriden methods

		/// <summary>
		/// Leaves out Camera and DeathZone. Brushes prints through List's ToString, which gives the
		/// type name rather than the brush contents.
		/// </summary>
		public override string ToString () {
			return string.Format ("[LevelData: General={0}, Size={1}, Character={2}, Brushes={3}]",
				General,
				Size,
				Character,
				Brushes);
		}

		#endregion

	}
}
