using System;
using UnityEngine;
using Newtonsoft.Json;

namespace QuavaRa {
	/// <summary>
	/// One prize of the fortune wheel: a coin amount, or the index of a character. Unity stores
	/// the fields, Json.NET the named properties.
	/// </summary>
	[Serializable]
	public class WheelItem {

		[SerializeField]
		private WheelItemType _type;

		[SerializeField]
		private int _value;

		public WheelItem () {}

		[ JsonProperty ("type") ]
		public WheelItemType Type {
			get { return _type; }
			set { _type = value; }
		}

		[ JsonProperty ("value") ]
		public int Value {
			get { return _value; }
			set { _value = value; }
		}
	}
}
