using Android.Runtime;
using Java.Interop;
using System;

namespace Firebase.Components
{
    /// <summary>
    /// Binding of the Java class "com.google.firebase.components.Qualified". Only the peer is
    /// bound: <see cref="Component"/> passes it by handle and in Java arrays.
    /// </summary>
    [Register("com/google/firebase/components/Qualified", DoNotGenerateAcw = true)]
    [JavaTypeParameters(new string[] { "T" })]
    public sealed class Qualified : Java.Lang.Object
    {
        static readonly JniPeerMembers _members = new XAPeerMembers("com/google/firebase/components/Qualified", typeof(Qualified));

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
        // The runtime uses this constructor when it wraps a Qualified that Java returns, for
        // example when an array is copied back.
        internal Qualified(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer) { }
    }
}
