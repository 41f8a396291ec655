using System;
using Android.Runtime;
using Java.Interop;
namespace Firebase.Inject {

	// Binding of the Java interface com.google.firebase.inject.Provider. No method is bound: a
	// provider is only handed on to a DeferredHandler.
	[global::Android.Runtime.Register ("com/google/firebase/inject/Provider", "", "Firebase.Inject.IProviderInvoker")]
	[global::Java.Interop.JavaTypeParameters (new string [] {"T"})]
	public interface IProvider : IJavaObject, IJavaPeerable {
	}

	[global::Android.Runtime.Register ("com/google/firebase/inject/Provider", DoNotGenerateAcw=true)]
	internal class IProviderInvoker : global::Java.Lang.Object, global::Firebase.Inject.IProvider {

		static IntPtr java_class_ref {
			get {
				return _members.JniPeerType.PeerReference.Handle;
			}
		}

		public override global::Java.Interop.JniPeerMembers JniPeerMembers {
			get { return _members; }
		}

		protected override IntPtr ThresholdClass {
			get { return java_class_ref; }
		}

		protected override global::System.Type ThresholdType {
			get { return _members.ManagedPeerType; }
		}

		static IntPtr Validate (IntPtr handle)
		{
			if (!JNIEnv.IsInstanceOf (handle, java_class_ref))
				throw new InvalidCastException (string.Format ("Unable to convert instance of type '{0}' to type '{1}'.",
						JNIEnv.GetClassNameFromInstance (handle), "com.google.firebase.inject.Provider"));
			return handle;
		}

		// A handle whose Java object is not a Provider throws before this wrapper takes ownership
		// of it.
		public IProviderInvoker (IntPtr handle, global::Android.Runtime.JniHandleOwnership transfer) : base (Validate (handle), transfer)
		{
		}

		static readonly JniPeerMembers _members = new XAPeerMembers ("com/google/firebase/inject/Provider", typeof (IProviderInvoker));
	}
}
