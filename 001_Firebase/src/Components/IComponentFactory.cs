using Android.Runtime;
using Java.Interop;
using System;

namespace Firebase.Components
{
    /// <summary>
    /// Binding of the Java interface "com.google.firebase.components.ComponentFactory". No method
    /// is bound: <see cref="Component"/> only passes factories on by handle.
    /// </summary>
    [Register("com/google/firebase/components/ComponentFactory", "", "Firebase.Components.IComponentFactoryInvoker")]
    [JavaTypeParameters(new string[] { "T" })]
    public interface IComponentFactory : IJavaObject, IJavaPeerable
    {
    }

    /// <summary>
    /// Wraps a Java ComponentFactory, so that GetObject can return one as <see cref="IComponentFactory"/>.
    /// </summary>
    [Register("com/google/firebase/components/ComponentFactory", DoNotGenerateAcw = true)]
    internal class IComponentFactoryInvoker : Java.Lang.Object, IComponentFactory
    {
        static readonly JniPeerMembers _members = new XAPeerMembers("com/google/firebase/components/ComponentFactory", typeof(IComponentFactoryInvoker));

        static IntPtr java_class_ref
        {
            get { return _members.JniPeerType.PeerReference.Handle; }
        }
        public override JniPeerMembers JniPeerMembers
        {
            get { return _members; }
        }
        protected override IntPtr ThresholdClass
        {
            get { return java_class_ref; }
        }
        protected override Type ThresholdType
        {
            get { return _members.ManagedPeerType; }
        }

        // A handle whose Java object is not a ComponentFactory throws before this wrapper takes
        // ownership of it.
        static IntPtr Validate(IntPtr handle)
        {
            if (!JNIEnv.IsInstanceOf(handle, java_class_ref))
                throw new InvalidCastException(string.Format("Unable to convert instance of type '{0}' to type '{1}'.",
                        JNIEnv.GetClassNameFromInstance(handle), "com.google.firebase.components.ComponentFactory"));
            return handle;
        }

        public IComponentFactoryInvoker(IntPtr handle, JniHandleOwnership transfer) : base(Validate(handle), transfer) { }
    }
}
