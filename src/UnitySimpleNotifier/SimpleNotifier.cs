/*
 * Gives game code static notification calls that forward to one implementor object created when
 * the class is first used. Here that object is always the Android implementor, on every platform.
 */
using UnityEngine;
using System;

/* Wrapper on native notification plugin */

namespace UnitySimpleNotifier {
	// platform agnostic implementation class

	public class SimpleNotifier {
	
		/// <summary>
		/// Never reassigned, so every call reaches the same instance.
		/// </summary>
		private static SimpleNotifierImplementor impl = new SimpleNotifierAndroid (); 

		public static void RegisterForNotifications() {
			impl.RegisterForNotifications ();
		}

		public static void ScheduleNotification(DateTime dateTime, string title, string body) {
			impl.ScheduleNotification (dateTime, title, body);
		}

		public static void CancelAllNotifications() {
			impl.CancelAllNotifications ();
		}
	}
}
