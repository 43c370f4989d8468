/*
 * Extends the in-app record with a string id from a Unity-serialized field; the id has a getter
 * but no setter, and ToString prints only the id.
 */
using System;
using UnityEngine;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace QuavaRa {
	[Serializable]
	public class InAppDataWithId : InAppData {

		[SerializeField]
		private string _id;

		public InAppDataWithId () {}

		#region Properties
		
		public string Id {
			get { return _id; }
		}

		#endregion

		#region Override 

		public override string ToString () {
			return string.Format ("[InAppDataWithId: Id={0}]", 
				Id);
		}

		#endregion
	}
}
