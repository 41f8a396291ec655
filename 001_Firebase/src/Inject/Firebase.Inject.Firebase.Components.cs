/*
 * Managed wrappers for Java objects that implement the Deferred interface and its nested
 * DeferredHandler interface. A call to WhenAvailable sends a handler to the Java Deferred object,
 * and a call to Handle on a handler sends it a Provider. Both invokers follow the same life cycle:
 * validate the handle against the interface's Java class, pin the object's runtime class with a
 * global reference, and look up and cache each method ID on first call. Each static n_ callback,
 * reached through a lazily created delegate, lets Java invoke a managed implementation of the
 * interface with borrowed handles. Dispose frees the pinned class reference.
 */
using System;
using Android.Runtime;
using Java.Interop;
namespace Firebase.Inject {
					[global::Android.Runtime.Register ("com/google/firebase/inject/Deferred$DeferredHandler", DoNotGenerateAcw=true)]
					internal class IDeferredDeferredHandlerInvoker : global::Java.Lang.Object, global::Firebase.Inject.IDeferredDeferredHandler {
						/// <summary>
						/// A global reference to the concrete Java class of the wrapped handler;
						/// method lookups and ThresholdClass use it.
						/// </summary>
						IntPtr class_ref;

						static IntPtr java_class_ref {
							get {
								return _members.JniPeerType.PeerReference.Handle;
							}
						}

						public override global::Java.Interop.JniPeerMembers JniPeerMembers {
							get { return _members; }
						}

						protected override IntPtr ThresholdClass {
							get { return class_ref; }
						}

						protected override global::System.Type ThresholdType {
							get { return _members.ManagedPeerType; }
						}

						public static new global::Firebase.Inject.IDeferredDeferredHandler GetObject (IntPtr handle, global::Android.Runtime.JniHandleOwnership transfer)
						{
							return global::Java.Lang.Object.GetObject<global::Firebase.Inject.IDeferredDeferredHandler> (handle, transfer);
						}

						/// <summary>
						/// Checked before the base constructor stores the handle, so a non-handler
						/// object is rejected with an InvalidCastException naming its actual class.
						/// </summary>
						static IntPtr Validate (IntPtr handle)
						{
							if (!JNIEnv.IsInstanceOf (handle, java_class_ref))
								throw new InvalidCastException (string.Format ("Unable to convert instance of type '{0}' to type '{1}'.",
										JNIEnv.GetClassNameFromInstance (handle), "com.google.firebase.inject.Deferred.DeferredHandler"));
							return handle;
						}

						protected override void Dispose (bool disposing)
						{
							// Zeroing after the delete makes repeated Dispose calls harmless to
							// the global reference.
							if (this.class_ref != IntPtr.Zero)
								JNIEnv.DeleteGlobalRef (this.class_ref);
							this.class_ref = IntPtr.Zero;
							base.Dispose (disposing);
						}

			public IDeferredDeferredHandlerInvoker (IntPtr handle, global::Android.Runtime.JniHandleOwnership transfer) : base (Validate (handle), transfer)
			{
				// base.Handle is written out because the class's own Handle method hides the
				// inherited property; the local class reference is then promoted to a global one
				// and freed.
				IntPtr local_ref = JNIEnv.GetObjectClass (base.Handle);
				class_ref = JNIEnv.NewGlobalRef (local_ref);
				JNIEnv.DeleteLocalRef (local_ref);
			}

			static Delegate? cb_handle_Lcom_google_firebase_inject_Provider_;
#pragma warning disable 0169
			/// <summary>
			/// Creates and caches the delegate that binds the Java handle method to n_Handle for
			/// managed implementations.
			/// </summary>
			static Delegate GetHandle_Lcom_google_firebase_inject_Provider_Handler ()
			{
				if (cb_handle_Lcom_google_firebase_inject_Provider_ == null)
					cb_handle_Lcom_google_firebase_inject_Provider_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_V) n_Handle_Lcom_google_firebase_inject_Provider_);
				return cb_handle_Lcom_google_firebase_inject_Provider_;
			}

			static 
#nullable disable
			void n_Handle_Lcom_google_firebase_inject_Provider_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
			{
				global::Firebase.Inject.IDeferredDeferredHandler __this = global::Java.Lang.Object.GetObject<global::Firebase.Inject.IDeferredDeferredHandler> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
				global::Firebase.Inject.IProvider p0 = global::Java.Lang.Object.GetObject<global::Firebase.Inject.IProvider> (native_p0, JniHandleOwnership.DoNotTransfer)!;
				__this.Handle (p0);
			}
#pragma warning restore 0169
#nullable disable

			IntPtr id_handle_Lcom_google_firebase_inject_Provider_;
			public unsafe void Handle (global::Firebase.Inject.IProvider p0)
			{
				// The method ID is resolved once per instance against class_ref, and later calls
				// reuse it.
				if (id_handle_Lcom_google_firebase_inject_Provider_ == IntPtr.Zero)
					id_handle_Lcom_google_firebase_inject_Provider_ = JNIEnv.GetMethodID (class_ref, "handle", "(Lcom/google/firebase/inject/Provider;)V");
				JValue* __args = stackalloc JValue [1];
				// The Provider is cast to Java.Lang.Object to reach its JNI handle; a null
				// provider becomes a Java null.
				__args [0] = new JValue (p0 == null ? IntPtr.Zero : ((global::Java.Lang.Object) p0).Handle);
				// base.Handle is the wrapped object's JNI handle, used here because Handle inside
				// this class names the method itself.
				JNIEnv.CallVoidMethod  (base.Handle, id_handle_Lcom_google_firebase_inject_Provider_, __args);
			}

			static readonly JniPeerMembers _members = new XAPeerMembers ("com/google/firebase/inject/Deferred$DeferredHandler", typeof (IDeferredDeferredHandlerInvoker));
		}
	[global::Android.Runtime.Register ("com/google/firebase/inject/Deferred", DoNotGenerateAcw=true)]
	internal class IDeferredInvoker : global::Java.Lang.Object, global::Firebase.Inject.IDeferred {
		/// <summary>
		/// Holds the Deferred object's runtime class as a global reference until Dispose, for
		/// resolving whenAvailable.
		/// </summary>
		IntPtr class_ref;

		static IntPtr java_class_ref {
			get {
				return _members.JniPeerType.PeerReference.Handle;
			}
		}

		public override global::Java.Interop.JniPeerMembers JniPeerMembers {
			get { return _members; }
		}

		protected override IntPtr ThresholdClass {
			get { return class_ref; }
		}

		protected override global::System.Type ThresholdType {
			get { return _members.ManagedPeerType; }
		}

		public static new global::Firebase.Inject.IDeferred? GetObject (IntPtr handle, global::Android.Runtime.JniHandleOwnership transfer)
		{
			return global::Java.Lang.Object.GetObject<global::Firebase.Inject.IDeferred> (handle, transfer);
		}

		/// <summary>
		/// Rejects handles that do not implement Deferred before the base constructor binds them.
		/// </summary>
		static IntPtr Validate (IntPtr handle)
		{
			if (!JNIEnv.IsInstanceOf (handle, java_class_ref))
				throw new InvalidCastException (string.Format ("Unable to convert instance of type '{0}' to type '{1}'.",
						JNIEnv.GetClassNameFromInstance (handle), "com.google.firebase.inject.Deferred"));
			return handle;
		}

		protected override void Dispose (bool disposing)
		{
			if (this.class_ref != IntPtr.Zero)
				JNIEnv.DeleteGlobalRef (this.class_ref);
			this.class_ref = IntPtr.Zero;
			base.Dispose (disposing);
		}

		/// <summary>
		/// Validate runs first; only a validated handle gets its class pinned with a global
		/// reference, and the temporary local reference is deleted straight away.
		/// </summary>
		public IDeferredInvoker (IntPtr handle, global::Android.Runtime.JniHandleOwnership transfer) : base (Validate (handle), transfer)
		{
			IntPtr local_ref = JNIEnv.GetObjectClass (Handle);
			class_ref = JNIEnv.NewGlobalRef (local_ref);
			JNIEnv.DeleteLocalRef (local_ref);
		}

			static Delegate? cb_whenAvailable_Lcom_google_firebase_inject_Deferred_DeferredHandler_;
#pragma warning disable 0169
			static Delegate GetWhenAvailable_Lcom_google_firebase_inject_Deferred_DeferredHandler_Handler ()
			{
				if (cb_whenAvailable_Lcom_google_firebase_inject_Deferred_DeferredHandler_ == null)
					cb_whenAvailable_Lcom_google_firebase_inject_Deferred_DeferredHandler_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_V) n_WhenAvailable_Lcom_google_firebase_inject_Deferred_DeferredHandler_);
				return cb_whenAvailable_Lcom_google_firebase_inject_Deferred_DeferredHandler_;
			}

			static 
#nullable disable
			void n_WhenAvailable_Lcom_google_firebase_inject_Deferred_DeferredHandler_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
			{
				// Called by Java on a managed Deferred implementation; the handler argument is
				// wrapped without ownership and passed to WhenAvailable.
				global::Firebase.Inject.IDeferred __this = global::Java.Lang.Object.GetObject<global::Firebase.Inject.IDeferred> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
				global::Firebase.Inject.IDeferredDeferredHandler p0 = global::Java.Lang.Object.GetObject<global::Firebase.Inject.IDeferredDeferredHandler> (native_p0, JniHandleOwnership.DoNotTransfer)!;
				__this.WhenAvailable (p0);
			}
#pragma warning restore 0169
#nullable disable

			IntPtr id_whenAvailable_Lcom_google_firebase_inject_Deferred_DeferredHandler_;
			public unsafe void WhenAvailable (global::Firebase.Inject.IDeferredDeferredHandler p0)
			{
				// The method ID is looked up on first use and cached in this instance's field.
				if (id_whenAvailable_Lcom_google_firebase_inject_Deferred_DeferredHandler_ == IntPtr.Zero)
					id_whenAvailable_Lcom_google_firebase_inject_Deferred_DeferredHandler_ = JNIEnv.GetMethodID (class_ref, "whenAvailable", "(Lcom/google/firebase/inject/Deferred$DeferredHandler;)V");
				JValue* __args = stackalloc JValue [1];
				// The handler is cast to Java.Lang.Object for its handle; null is sent to Java as
				// a null reference.
				__args [0] = new JValue (p0 == null ? IntPtr.Zero : ((global::Java.Lang.Object) p0).Handle);
				JNIEnv.CallVoidMethod  (Handle, id_whenAvailable_Lcom_google_firebase_inject_Deferred_DeferredHandler_, __args);
			}

		/// <summary>
		/// Metadata for the Deferred interface; java_class_ref, used by Validate, comes from it.
		/// </summary>
		static readonly JniPeerMembers _members = new XAPeerMembers ("com/google/firebase/inject/Deferred", typeof (IDeferredInvoker));
	}
}
