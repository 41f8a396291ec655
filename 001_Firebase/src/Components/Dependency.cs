using Android.Runtime;
using Java.Interop;
using System;

namespace Firebase.Components
{
    /// <summary>
    /// Binding of the Java class "com.google.firebase.components.Dependency". Only the peer is
    /// bound: <see cref="Component"/> passes and receives it by handle.
    /// </summary>
    [Register("com/google/firebase/components/Dependency", DoNotGenerateAcw = true)]
    public sealed class Dependency : Java.Lang.Object
    {
        static readonly JniPeerMembers _members = new XAPeerMembers("com/google/firebase/components/Dependency", typeof(Dependency));

        public override JniPeerMembers JniPeerMembers
        {
            get { return _members; }
        }
        protected override IntPtr ThresholdClass
        {
            get { return _members.JniPeerType.PeerReference.Handle; }
        }
        protected override Type ThresholdType
        {
            get { return _members.ManagedPeerType; }
        }
        // The runtime uses this constructor when it wraps a Dependency that Java returns.
        internal Dependency(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer) { }
    }
}
