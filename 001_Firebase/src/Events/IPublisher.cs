/*
 * Lets managed code call a Java event publisher through JNI.
 */
using System;
using Android.Runtime;
using Java.Interop;
namespace Firebase.Events {

	// Binding of the Java interface com.google.firebase.events.Publisher; IPublisherInvoker wraps
	// Java-created instances.
	[global::Android.Runtime.Register ("com/google/firebase/events/Publisher", "", "Firebase.Events.IPublisherInvoker")]
	public interface IPublisher : IJavaObject, IJavaPeerable {

		/// <summary>
		/// Maps Publish to the Java method publish(Event), which returns void; the third string
		/// names the IPublisherInvoker method that supplies the callback delegate.
		/// </summary>
		[global::Android.Runtime.Register ("publish", "(Lcom/google/firebase/events/Event;)V", "GetPublish_Lcom_google_firebase_events_Event_Handler:Firebase.Events.IPublisherInvoker, Firebase.Components")]
		void Publish (global::Firebase.Events.Event? p0);
	}
}
