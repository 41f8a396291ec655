using System;
using Android.Runtime;
using Java.Interop;
namespace Firebase.Inject {

	// Binding of the Java interface com.google.firebase.inject.Deferred$DeferredHandler;
	// IDeferredDeferredHandlerInvoker wraps Java-created instances.
	[global::Android.Runtime.Register ("com/google/firebase/inject/Deferred$DeferredHandler", "", "Firebase.Inject.IDeferredDeferredHandlerInvoker")]
	[global::Java.Interop.JavaTypeParameters (new string [] {"T"})]
	public interface IDeferredDeferredHandler : IJavaObject, IJavaPeerable {

		// The Java method is named handle, so this hides IJavaObject.Handle; implementations
		// reach the JNI handle through base.Handle.
		[global::Android.Runtime.Register ("handle", "(Lcom/google/firebase/inject/Provider;)V", "GetHandle_Lcom_google_firebase_inject_Provider_Handler:Firebase.Inject.IDeferredDeferredHandlerInvoker, Firebase.Components")]
		new void Handle (global::Firebase.Inject.IProvider p0);
	}
}
