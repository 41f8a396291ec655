/*
 * Exposes the Java Deferred to managed code: WhenAvailable passes a DeferredHandler, whose Handle
 * method takes an IProvider, to the Java object.
 */
using System;
using Android.Runtime;
using Java.Interop;
namespace Firebase.Inject {

	// Binding of the Java interface com.google.firebase.inject.Deferred; IDeferredInvoker wraps
	// Java-created instances.
	[global::Android.Runtime.Register ("com/google/firebase/inject/Deferred", "", "Firebase.Inject.IDeferredInvoker")]
	[global::Java.Interop.JavaTypeParameters (new string [] {"T"})]
	public interface IDeferred : IJavaObject, IJavaPeerable {

		// Maps to the Java method whenAvailable(Deferred$DeferredHandler), which returns void;
		// unlike Publish's Event?, the handler argument is declared non-nullable.
		[global::Android.Runtime.Register ("whenAvailable", "(Lcom/google/firebase/inject/Deferred$DeferredHandler;)V", "GetWhenAvailable_Lcom_google_firebase_inject_Deferred_DeferredHandler_Handler:Firebase.Inject.IDeferredInvoker, Firebase.Components")]
		void WhenAvailable (global::Firebase.Inject.IDeferredDeferredHandler p0);
	}
}
