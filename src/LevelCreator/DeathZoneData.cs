/*
 * Describes up to two level boundaries. Each one pairs an enable flag with a float position, and
 * the position is kept even while its flag is false.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace QuavaRa.LevelCreator {
	public class DeathZoneData {
		private bool _topEnabled;
		private float _topPoint;
		private bool _bottomEnabled;
		private float _bottomPoint;

		public DeathZoneData () {}

		[ JsonProperty ("topEnabled") ]
		public bool TopEnabled {
			get { return _topEnabled; }
			set { _topEnabled = value; }
		}
		
		[ JsonProperty ("topPoint") ]
		public float TopPoint {
			get { return _topPoint; }
			set { _topPoint = value; }
		}
				
		[ JsonProperty ("bottomEnabled") ]
		public bool BottomEnabled {
			get { return _bottomEnabled; }
			set { _bottomEnabled = value; }
		}
		
		[ JsonProperty ("bottomPoint") ]
		public float BottomPoint {
			get { return _bottomPoint; }
			set { _bottomPoint = value; }
		}
	}
}
