/*
 * Describes one in-app product as a Unity Purchasing product type plus an integer value. The
 * private fields carry Unity's SerializeField, and the properties map to the JSON names "type" and
 * "value".
 */
using System;
using UnityEngine;
using UnityEngine.Purchasing;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace QuavaRa {
	[Serializable]
	public class InAppData {

		[SerializeField]	
		protected ProductType _type;

		[SerializeField]	
		protected int _value;

		public enum NonConsumableType {
			UnlockAllCharacters
		}

		public InAppData () {}

		/// <summary>
		/// Copies only the type and value, so the id of the source does not carry over into the new
		/// object.
		/// </summary>
		public InAppData (InAppDataWithId dataWithId) {
			_type = dataWithId.Type;
			_value = dataWithId.Value;
		}

		#region Properties
		
		[ JsonProperty ("type") ] 
		public ProductType Type {
			get { return _type; }
			set { _type = value; }
		}

		[ JsonProperty ("value") ] 
		public int Value {
			get { return _value; }
			set { _value = value; }
		}

		#endregion

		#region Override 

		public override string ToString () {
			return string.Format ("[InAppData: Type={0}, Value={1}]", 
				Type, 
				Value);
		}

		#endregion
	}
}
