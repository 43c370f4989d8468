/*
 * Declares an iOS implementor subclass that adds no members of its own.
 */
using UnityEngine;

namespace UnitySimpleNotifier {
	public class SimpleNotifierIos : SimpleNotifierImplementor {
		


	}
}
