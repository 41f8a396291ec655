/*
 * Managed bindings for two Java types. Event wraps a Java event object: its constructor builds the
 * Java instance from a Class and a payload object, and its Payload and Type getters call the Java
 * getters through the shared _members table. The static n_ callbacks and their lazily cached
 * delegates let Java code reach those getters, including overrides in managed subclasses.
 * IPublisherInvoker wraps a Java object known only through the Publisher interface. It checks the
 * object's type, keeps a global reference to its runtime class for method lookups, and releases
 * that reference in Dispose.
 */
using System;
using Android.Runtime;
using Java.Interop;
namespace Firebase.Events {
					[global::Android.Runtime.Register ("com/google/firebase/events/Event", DoNotGenerateAcw=true)]
					[global::Java.Interop.JavaTypeParameters (new string [] {"T"})]
			public class Event : global::Java.Lang.Object {
				internal static IntPtr class_ref {
					get {
						return _members.JniPeerType.PeerReference.Handle;
					}
				}

				public override global::Java.Interop.JniPeerMembers JniPeerMembers {
					get { return _members; }
				}

				protected override IntPtr ThresholdClass {
					get { return _members.JniPeerType.PeerReference.Handle; }
				}

				protected override global::System.Type ThresholdType {
					get { return _members.ManagedPeerType; }
				}

				// Used when the runtime wraps a Java object that already exists; transfer says
				// whether this peer takes ownership of the handle's reference.
				protected Event (IntPtr handle, global::Android.Runtime.JniHandleOwnership transfer) : base (handle, transfer)
				{
				}


		[global::Android.Runtime.Register (".ctor", "(Ljava/lang/Class;Ljava/lang/Object;)V", "")]
		public unsafe Event (global::Java.Lang.Class? p0, global::Java.Lang.Object? p1) : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			// A nonzero Handle means the Java object was already created, for example while a
			// subclass was being activated, so creating a second instance is skipped.
			if (Handle != IntPtr.Zero)
				return;

			// Only p1 gets a new local reference, and the finally block deletes it; p0 is passed
			// through its existing handle, or IntPtr.Zero when it is null.
			IntPtr local_p1 = JNIEnv.ToLocalJniHandle (p1);
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [2];
				__args [0] = new JniArgumentValue (p0 is null ? IntPtr.Zero : p0.Handle);
				__args [1] = new JniArgumentValue (local_p1);
				// GetType() is passed rather than typeof(Event), so a managed subclass gets an
				// instance of its own Java class.
				var __r = _members.InstanceMethods.StartCreateInstance ("(Ljava/lang/Class;Ljava/lang/Object;)V", GetType (), __args);
				// The peer is bound to the new object, and takes over its local reference, between
				// the start and finish calls, so the Java side can find the managed peer while
				// construction completes.
				SetHandle (__r.Handle, JniHandleOwnership.TransferLocalRef);
				_members.InstanceMethods.FinishCreateInstance ("(Ljava/lang/Class;Ljava/lang/Object;)V", this, __args);
			} finally {
				JNIEnv.DeleteLocalRef (local_p1);
				// Keeps both arguments reachable until the JNI calls that use their handles have
				// returned.
				global::System.GC.KeepAlive (p0);
				global::System.GC.KeepAlive (p1);
			}
		}

			static Delegate? cb_getPayload;
#pragma warning disable 0169
			// Creates the delegate once and caches it in cb_getPayload; the Register attribute on
			// the Payload getter names this method so the runtime can bind the Java getPayload to
			// it.
			static Delegate GetGetPayloadHandler ()
			{
				if (cb_getPayload == null)
					cb_getPayload = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_L) n_GetPayload);
				return cb_getPayload;
			}

			// Entry point for Java calls: it finds the managed peer without taking ownership of
			// native__this, reads the virtual Payload so overrides apply, and returns a new local
			// reference (IntPtr.Zero for a null payload).
			static IntPtr n_GetPayload (IntPtr jnienv, IntPtr native__this)
			{
				global::Firebase.Events.Event __this = global::Java.Lang.Object.GetObject<global::Firebase.Events.Event> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
				return JNIEnv.ToLocalJniHandle (__this.Payload);
			}
#pragma warning restore 0169

			public virtual unsafe global::Java.Lang.Object? Payload {
				[global::Android.Runtime.Register ("getPayload", "()Ljava/lang/Object;", "GetGetPayloadHandler")]
				get {
					const string __id = "getPayload.()Ljava/lang/Object;";
					// The returned local reference is handed to the wrapper with TransferLocalRef,
					// so it is not deleted here; a null Java result yields null.
					return global::Java.Lang.Object.GetObject<global::Java.Lang.Object> (_members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, null).Handle, JniHandleOwnership.TransferLocalRef);
				}
			}

			static Delegate? cb_getType;
#pragma warning disable 0169
			static Delegate GetGetTypeHandler ()
			{
				if (cb_getType == null)
					cb_getType = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_L) n_GetType);
				return cb_getType;
			}

			// Same pattern as n_GetPayload, for the Type property.
			static IntPtr n_GetType (IntPtr jnienv, IntPtr native__this)
			{
				global::Firebase.Events.Event __this = global::Java.Lang.Object.GetObject<global::Firebase.Events.Event> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
				return JNIEnv.ToLocalJniHandle (__this.Type);
			}
#pragma warning restore 0169

			public virtual unsafe global::Java.Lang.Class? Type {
				[global::Android.Runtime.Register ("getType", "()Ljava/lang/Class;", "GetGetTypeHandler")]
				get {
					const string __id = "getType.()Ljava/lang/Class;";
					return global::Java.Lang.Object.GetObject<global::Java.Lang.Class> (_members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, null).Handle, JniHandleOwnership.TransferLocalRef);
				}
			}

			// Per-type JNI metadata keyed by the Java class name; the __id strings above look up
			// and cache the method IDs in it.
			static readonly JniPeerMembers _members = new XAPeerMembers ("com/google/firebase/events/Event", typeof (Event));
		}
	[global::Android.Runtime.Register ("com/google/firebase/events/Publisher", DoNotGenerateAcw=true)]
	internal class IPublisherInvoker : global::Java.Lang.Object, global::Firebase.Events.IPublisher {
		/// <summary>
		/// A global reference to the wrapped object's concrete class, not the Publisher interface,
		/// so that publish is resolved against the actual implementation.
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

		public static new global::Firebase.Events.IPublisher GetObject (IntPtr handle, global::Android.Runtime.JniHandleOwnership transfer)
		{
			return global::Java.Lang.Object.GetObject<global::Firebase.Events.IPublisher> (handle, transfer);
		}

		/// <summary>
		/// Runs before the base constructor, so a handle that does not implement Publisher throws
		/// InvalidCastException before any peer is bound to it.
		/// </summary>
		static IntPtr Validate (IntPtr handle)
		{
			if (!JNIEnv.IsInstanceOf (handle, java_class_ref))
				throw new InvalidCastException (string.Format ("Unable to convert instance of type '{0}' to type '{1}'.",
						JNIEnv.GetClassNameFromInstance (handle), "com.google.firebase.events.Publisher"));
			return handle;
		}

		protected override void Dispose (bool disposing)
		{
			// Zeroing after the delete means a second Dispose call does not free the same global
			// reference again.
			if (this.class_ref != IntPtr.Zero)
				JNIEnv.DeleteGlobalRef (this.class_ref);
			this.class_ref = IntPtr.Zero;
			base.Dispose (disposing);
		}

			public IPublisherInvoker (IntPtr handle, global::Android.Runtime.JniHandleOwnership transfer) : base (Validate (handle), transfer)
			{
				// A local class reference only lasts for the current native frame, so it is
				// promoted to a global reference and the local one is freed at once.
				IntPtr local_ref = JNIEnv.GetObjectClass (Handle);
				class_ref = JNIEnv.NewGlobalRef (local_ref);
				JNIEnv.DeleteLocalRef (local_ref);
			}

			static Delegate? cb_publish_Lcom_google_firebase_events_Event_;
#pragma warning disable 0169
			static Delegate GetPublish_Lcom_google_firebase_events_Event_Handler ()
			{
				if (cb_publish_Lcom_google_firebase_events_Event_ == null)
					cb_publish_Lcom_google_firebase_events_Event_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_V) n_Publish_Lcom_google_firebase_events_Event_);
				return cb_publish_Lcom_google_firebase_events_Event_;
			}

			static 
#nullable disable
			void n_Publish_Lcom_google_firebase_events_Event_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
			{
				// Java calling publish on a managed implementation arrives here; both handles are
				// borrowed (DoNotTransfer), and the call goes through the IPublisher interface.
				global::Firebase.Events.IPublisher __this = global::Java.Lang.Object.GetObject<global::Firebase.Events.IPublisher> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
				global::Firebase.Events.Event p0 = global::Java.Lang.Object.GetObject<global::Firebase.Events.Event> (native_p0, JniHandleOwnership.DoNotTransfer)!;
				__this.Publish (p0);
			}
#pragma warning restore 0169
#nullable disable

			IntPtr id_publish_Lcom_google_firebase_events_Event_;
			public unsafe void Publish (global::Firebase.Events.Event? p0)
			{
				// The method ID is looked up on first use and cached per instance, because it
				// depends on this instance's class_ref.
				if (id_publish_Lcom_google_firebase_events_Event_ == IntPtr.Zero)
					id_publish_Lcom_google_firebase_events_Event_ = JNIEnv.GetMethodID (class_ref, "publish", "(Lcom/google/firebase/events/Event;)V");
				JValue* __args = stackalloc JValue [1];
				// A null event is passed to Java as a null reference.
				__args [0] = new JValue (p0 is null ? IntPtr.Zero : p0.Handle);
				JNIEnv.CallVoidMethod  (Handle, id_publish_Lcom_google_firebase_events_Event_, __args);
			}

		static readonly JniPeerMembers _members = new XAPeerMembers ("com/google/firebase/events/Publisher", typeof (IPublisherInvoker));
	}
}
