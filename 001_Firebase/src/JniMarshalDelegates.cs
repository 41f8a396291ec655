using System;

// Marshalling signatures of the JNI callbacks in the binding types: P = pointer (JNIEnv, this or
// class), L = object reference, V = void. The binding generator would emit these beside its output.
delegate IntPtr _JniMarshal_PP_L (IntPtr jnienv, IntPtr klass);
delegate IntPtr _JniMarshal_PPL_L (IntPtr jnienv, IntPtr klass, IntPtr p0);
delegate void _JniMarshal_PPL_V (IntPtr jnienv, IntPtr klass, IntPtr p0);
