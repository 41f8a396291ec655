/*
 * A managed binding of a Java component class and its nested builder, where each member forwards a
 * call across JNI. The static entry points (the builder overloads, intoSet, intoSetBuilder and of)
 * call Java static methods and wrap the reference they return. The builder methods call Java
 * instance methods and each returns a Builder, so calls can be chained and ended with Build, which
 * yields a Component whose getters read back its dependencies, factory, eagerness flags, name and
 * sets. Every call goes through the same steps: turn the arguments into JNI handles, invoke, wrap
 * the result and take ownership of its local reference, then in a finally block free temporary
 * references and keep the managed arguments alive. Builder also exposes callback handlers, so Java
 * calls on a managed subclass reach its overrides.
 */
using Android.Runtime;
using Java.Interop;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;

namespace Firebase.Components
{
    /// <summary>
    /// Binding of the Java class "com.google.firebase.components.Component".
    /// </summary>
    [Register("com/google/firebase/components/Component", DoNotGenerateAcw = true)]
    [JavaTypeParameters(new string[] { "T" })]
    public sealed class Component : Java.Lang.Object
    {
        // Shared by every Component member: it resolves the Java class once and caches method IDs,
        // looked up by the "name.signature" strings passed to its Invoke methods.
        static readonly JniPeerMembers _members = new XAPeerMembers("com/google/firebase/components/Component", typeof(Component));
        /// <summary>
        /// Builder for <see cref="Component"/>.
        /// </summary>
        [Register("com/google/firebase/components/Component$Builder", DoNotGenerateAcw = true)]
        [JavaTypeParameters(new string[] { "T" })]
        public class Builder : Java.Lang.Object
        {
            // Builder keeps its own peer members because its methods are looked up on the nested
            // Java class, not on the outer one, so the two caches must not be mixed.
            static readonly JniPeerMembers _members = new XAPeerMembers("com/google/firebase/components/Component$Builder", typeof(Builder));
            // Hides the inherited class_ref so that code in this assembly gets the handle of the
            // nested Java class.
            internal static new IntPtr class_ref
            {
                get { return _members.JniPeerType.PeerReference.Handle; }
            }
            // One cached delegate per overridable builder method. Each starts out null and is
            // created on first request by its Get...Handler method, then reused for every later
            // request.
            static Delegate? cb_add_Lcom_google_firebase_components_Dependency_;
            static Delegate? cb_alwaysEager;
            static Delegate? cb_build;
            static Delegate? cb_eagerInDefaultApp;
            static Delegate? cb_factory_Lcom_google_firebase_components_ComponentFactory_;
            static Delegate? cb_name_Ljava_lang_String_;
            static Delegate? cb_publishes_Ljava_lang_Class_;

            /// <summary>
            /// Returns the peer members of the Builder class.
            /// </summary>
            public override JniPeerMembers JniPeerMembers
            {
                get { return _members; }
            }
            /// <summary>
            /// Returns the handle of the Builder class.
            /// </summary>
            protected override IntPtr ThresholdClass
            {
                // Together with ThresholdType, tells the Java.Lang.Object base which Java class
                // and managed type this binding stands for. The invocation layer uses this to tell
                // a plain instance from a managed subclass.
                get { return _members.JniPeerType.PeerReference.Handle; }
            }
            /// <summary>
            /// Returns the type of the Builder class.
            /// </summary>
            protected override Type ThresholdType
            {
                get { return _members.ManagedPeerType; }
            }
            /// <summary>
            /// Invoked by the runtime to construct an instance of the Builder class.
            /// </summary>
            /// <param name="handle">The handle to the underlying Java object.</param>
            /// <param name="transfer">The JNI handle transfer style. </param>
            protected Builder(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer) { }
            // Connector named in the Register attribute on Add. The runtime asks for it when a
            // managed subclass overrides Add, and the delegate it returns is what Java calls into.
            private static Delegate GetAdd_Lcom_google_firebase_components_Dependency_Handler()
            {
                // Lazy creation: the cast picks a marshalling delegate type that matches n_Add's
                // shape of environment, this and one reference argument, with a reference return.
                // The wrapper adds the runtime's exception handling around the call.
                if (cb_add_Lcom_google_firebase_components_Dependency_ == null)
                    cb_add_Lcom_google_firebase_components_Dependency_ = JNINativeWrapper.CreateDelegate((_JniMarshal_PPL_L)n_Add_Lcom_google_firebase_components_Dependency_);
                return cb_add_Lcom_google_firebase_components_Dependency_;
            }

            // Java-to-managed path: turns the raw handles back into wrappers, then dispatches
            // virtually to Add, so an override in a subclass runs.
            static IntPtr n_Add_Lcom_google_firebase_components_Dependency_(IntPtr jnienv, IntPtr native__this, IntPtr native_dependency)
            {
                // DoNotTransfer, because the incoming handles belong to the Java caller; the
                // wrapper must not delete them.
                Builder __this = Java.Lang.Object.GetObject<Builder>(jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
                Dependency dependency = Java.Lang.Object.GetObject<Dependency>(native_dependency, JniHandleOwnership.DoNotTransfer)!;
                // The managed result is handed back as a new local reference, which Java then owns
                // as the method's return value.
                return JNIEnv.ToLocalJniHandle(__this.Add(dependency));
            }

            // Managed-to-Java path. The descriptor maps this to Java's add method that takes a
            // Dependency, and the third argument names the connector above.
            [Register("add", "(Lcom/google/firebase/components/Dependency;)Lcom/google/firebase/components/Component$Builder;", "GetAdd_Lcom_google_firebase_components_Dependency_Handler")]
            public virtual unsafe Builder Add(Dependency dependency)
            {
                try
                {
                    // The argument block lives on the stack, so it costs no allocation and goes
                    // away when the method returns. Its size of one matches the single parameter
                    // in the descriptor.
                    JniArgumentValue* __args = stackalloc JniArgumentValue[1];
                    // A null dependency is passed as a zero handle, which JNI reads as Java null.
                    // Any check on null is left to the Java side.
                    __args[0] = new JniArgumentValue((dependency == null) ? IntPtr.Zero : dependency.Handle);
                    // The key must match the Register descriptor exactly, or the method-ID lookup
                    // fails at run time.
                    var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod("add.(Lcom/google/firebase/components/Dependency;)Lcom/google/firebase/components/Component$Builder;", this, __args);
                    // TransferLocalRef gives the wrapper ownership of the returned local
                    // reference, so nothing else may delete that handle.
                    return Java.Lang.Object.GetObject<Builder>(__rm.Handle, JniHandleOwnership.TransferLocalRef)!;
                }
                finally
                {
                    // Keeps the dependency wrapper reachable until the Java call has finished, so
                    // it cannot be collected or finalized while Java still uses its handle.
                    GC.KeepAlive(dependency);
                }
            }
            // Same lazy caching pattern as the Add handler, but for a method with no arguments, so
            // the delegate type carries only the environment and this.
            static Delegate? GetAlwaysEagerHandler()
            {
                if (cb_alwaysEager == null)
                    cb_alwaysEager = JNINativeWrapper.CreateDelegate((_JniMarshal_PP_L)n_AlwaysEager);
                return cb_alwaysEager;
            }

            // Entered from Java; wraps this without taking ownership and returns AlwaysEager's
            // result as a new local reference.
            static IntPtr n_AlwaysEager(IntPtr jnienv, IntPtr native__this)
            {
                Builder __this = Java.Lang.Object.GetObject<Builder>(jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
                return JNIEnv.ToLocalJniHandle(__this.AlwaysEager());
            }

            [Register("alwaysEager", "()Lcom/google/firebase/components/Component$Builder;", "GetAlwaysEagerHandler")]
            public virtual unsafe Builder AlwaysEager()
            {
                // No arguments, so null is passed in place of an argument block.
                var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod("alwaysEager.()Lcom/google/firebase/components/Component$Builder;", this, null);
                return Java.Lang.Object.GetObject<Builder>(__rm.Handle, JniHandleOwnership.TransferLocalRef)!;
            }

            // Connector for Build. It is resolved only when a managed subclass overrides Build.
            static Delegate? GetBuildHandler()
            {
                if (cb_build == null)
                    cb_build = JNINativeWrapper.CreateDelegate((_JniMarshal_PP_L)n_Build);
                return cb_build;
            }

            // Java-side entry for build: wraps this and returns the built Component as a fresh
            // local reference.
            static IntPtr n_Build(IntPtr jnienv, IntPtr native__this)
            {
                Builder __this = Java.Lang.Object.GetObject<Builder>(jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
                return JNIEnv.ToLocalJniHandle(__this.Build());
            }

            [Register("build", "()Lcom/google/firebase/components/Component;", "GetBuildHandler")]
            public virtual unsafe Component Build()
            {
                // Build is where the chained builder calls end; the Java object it returns is
                // wrapped as a Component, not a Builder.
                var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod("build.()Lcom/google/firebase/components/Component;", this, null);
                return Java.Lang.Object.GetObject<Component>(__rm.Handle, JniHandleOwnership.TransferLocalRef)!;
            }

            // Connector for EagerInDefaultApp, created once and cached in cb_eagerInDefaultApp.
            static Delegate? GetEagerInDefaultAppHandler()
            {
                if (cb_eagerInDefaultApp == null)
                    cb_eagerInDefaultApp = JNINativeWrapper.CreateDelegate((_JniMarshal_PP_L)n_EagerInDefaultApp);
                return cb_eagerInDefaultApp;
            }

            static IntPtr n_EagerInDefaultApp(IntPtr jnienv, IntPtr native__this)
            {
                Builder __this = Java.Lang.Object.GetObject<Builder>(jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
                return JNIEnv.ToLocalJniHandle(__this.EagerInDefaultApp());
            }

            // Flag-setting step. Like the other setters it returns a Builder so it can be chained;
            // its effect is read back later through IsEagerInDefaultApp.
            [Register("eagerInDefaultApp", "()Lcom/google/firebase/components/Component$Builder;", "GetEagerInDefaultAppHandler")]
            public virtual unsafe Builder EagerInDefaultApp()
            {
                var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod("eagerInDefaultApp.()Lcom/google/firebase/components/Component$Builder;", this, null);
                return Java.Lang.Object.GetObject<Builder>(__rm.Handle, JniHandleOwnership.TransferLocalRef)!;
            }

            // Connector for Factory; its delegate shape matches the single-argument handler below.
            static Delegate? GetFactory_Lcom_google_firebase_components_ComponentFactory_Handler()
            {
                if (cb_factory_Lcom_google_firebase_components_ComponentFactory_ == null)
                    cb_factory_Lcom_google_firebase_components_ComponentFactory_ = JNINativeWrapper.CreateDelegate((_JniMarshal_PPL_L)n_Factory_Lcom_google_firebase_components_ComponentFactory_);
                return cb_factory_Lcom_google_firebase_components_ComponentFactory_;
            }

            // Java-side entry for factory: the argument is wrapped as the interface
            // IComponentFactory, not as a concrete class.
            static IntPtr n_Factory_Lcom_google_firebase_components_ComponentFactory_(IntPtr jnienv, IntPtr native__this, IntPtr native_value)
            {
                Builder __this = Java.Lang.Object.GetObject<Builder>(jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
                IComponentFactory value = Java.Lang.Object.GetObject<IComponentFactory>(native_value, JniHandleOwnership.DoNotTransfer)!;
                return JNIEnv.ToLocalJniHandle(__this.Factory(value));
            }

            // Sets the factory that the Java component will use. The parameter is an interface, so
            // it has to be turned into a Java object before its handle can be passed.
            [Register("factory", "(Lcom/google/firebase/components/ComponentFactory;)Lcom/google/firebase/components/Component$Builder;", "GetFactory_Lcom_google_firebase_components_ComponentFactory_Handler")]
            public virtual unsafe Builder Factory(IComponentFactory value)
            {
                try
                {
                    JniArgumentValue* __args = stackalloc JniArgumentValue[1];
                    // The cast needs the implementation to derive from Java.Lang.Object; a plain
                    // managed class that only implements IComponentFactory makes the cast throw
                    // InvalidCastException.
                    __args[0] = new JniArgumentValue((value == null) ? IntPtr.Zero : ((Java.Lang.Object)value).Handle);
                    var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod("factory.(Lcom/google/firebase/components/ComponentFactory;)Lcom/google/firebase/components/Component$Builder;", this, __args);
                    return Java.Lang.Object.GetObject<Builder>(__rm.Handle, JniHandleOwnership.TransferLocalRef)!;
                }
                finally
                {
                    GC.KeepAlive(value);
                }
            }

            // Connector for Name, cached in cb_name_Ljava_lang_String_.
            static Delegate? GetName_Ljava_lang_String_Handler()
            {
                if (cb_name_Ljava_lang_String_ == null)
                    cb_name_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate((_JniMarshal_PPL_L)n_Name_Ljava_lang_String_);
                return cb_name_Ljava_lang_String_;
            }

            // Java strings arrive as handles, so they are converted to managed strings before the
            // virtual call.
            static IntPtr n_Name_Ljava_lang_String_(IntPtr jnienv, IntPtr native__this, IntPtr native_name)
            {
                Builder __this = Java.Lang.Object.GetObject<Builder>(jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
                // May yield null when Java passed null, which is why the local is typed string?
                // and Name accepts a nullable string.
                string? name = JNIEnv.GetString(native_name, JniHandleOwnership.DoNotTransfer);
                return JNIEnv.ToLocalJniHandle(__this.Name(name));
            }

            [Register("name", "(Ljava/lang/String;)Lcom/google/firebase/components/Component$Builder;", "GetName_Ljava_lang_String_Handler")]
            public virtual unsafe Builder Name(string? name)
            {
                // Creates a temporary Java string for the call. It is created outside the try so
                // that the finally block always has a handle to release.
                IntPtr native_name = JNIEnv.NewString(name);
                try
                {
                    JniArgumentValue* __args = stackalloc JniArgumentValue[1];
                    __args[0] = new JniArgumentValue(native_name);
                    var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod("name.(Ljava/lang/String;)Lcom/google/firebase/components/Component$Builder;", this, __args);
                    return Java.Lang.Object.GetObject<Builder>(__rm.Handle, JniHandleOwnership.TransferLocalRef)!;
                }
                finally
                {
                    // The temporary string is deleted whether or not the call threw. Without this,
                    // a builder chain in a long JNI frame could pile up local references.
                    JNIEnv.DeleteLocalRef(native_name);
                }
            }

            // Connector for Publishes, cached in cb_publishes_Ljava_lang_Class_.
            static Delegate? GetPublishes_Ljava_lang_Class_Handler()
            {
                if (cb_publishes_Ljava_lang_Class_ == null)
                    cb_publishes_Ljava_lang_Class_ = JNINativeWrapper.CreateDelegate((_JniMarshal_PPL_L)n_Publishes_Ljava_lang_Class_);
                return cb_publishes_Ljava_lang_Class_;
            }

            // Java-side entry for publishes: the Class handle is wrapped without taking ownership
            // and passed to the virtual Publishes.
            static IntPtr n_Publishes_Ljava_lang_Class_(IntPtr jnienv, IntPtr native__this, IntPtr native_eventType)
            {
                Builder __this = Java.Lang.Object.GetObject<Builder>(jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
                Java.Lang.Class eventType = Java.Lang.Object.GetObject<Java.Lang.Class>(native_eventType, JniHandleOwnership.DoNotTransfer)!;
                return JNIEnv.ToLocalJniHandle(__this.Publishes(eventType));
            }

            // Records an event type on the builder; the set of event types shows up later through
            // PublishedEvents on the built Component.
            [Register("publishes", "(Ljava/lang/Class;)Lcom/google/firebase/components/Component$Builder;", "GetPublishes_Ljava_lang_Class_Handler")]
            public virtual unsafe Builder Publishes(Java.Lang.Class eventType)
            {
                try
                {
                    JniArgumentValue* __args = stackalloc JniArgumentValue[1];
                    __args[0] = new JniArgumentValue((eventType == null) ? IntPtr.Zero : eventType.Handle);
                    var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod("publishes.(Ljava/lang/Class;)Lcom/google/firebase/components/Component$Builder;", this, __args);
                    return Java.Lang.Object.GetObject<Builder>(__rm.Handle, JniHandleOwnership.TransferLocalRef)!;
                }
                finally
                {
                    GC.KeepAlive(eventType);
                }
            }

        }

        // Outer-class counterpart of Builder.class_ref, backed by the Component peer members.
        internal static new IntPtr class_ref
        {
            get { return _members.JniPeerType.PeerReference.Handle; }
        }
        public override JniPeerMembers JniPeerMembers
        {
            get { return _members; }
        }
        // Used by the base class in the same way as Builder's ThresholdClass, but for the outer
        // Java class.
        protected override IntPtr ThresholdClass
        {
            get { return _members.JniPeerType.PeerReference.Handle; }
        }
        protected override Type ThresholdType
        {
            get { return _members.ManagedPeerType; }
        }
        // Internal, so outside code gets Component instances only from the Java calls wrapped
        // here, through GetObject.
        internal Component(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer) { }
        // The connector is empty because static methods cannot be overridden, so Java never needs
        // to call back into managed code for them.
        [Register("builder", "(Lcom/google/firebase/components/Qualified;)Lcom/google/firebase/components/Component$Builder;", "")]
        [JavaTypeParameters(new string[] { "T" })]
        public static unsafe Builder InvokeBuilder(Qualified qualified)
        {
            try
            {
                JniArgumentValue* __args = stackalloc JniArgumentValue[1];
                __args[0] = new JniArgumentValue((qualified == null) ? IntPtr.Zero : qualified.Handle);
                // StaticMethods resolves the method against the class itself; no instance is
                // passed, only the argument block.
                var __rm = _members.StaticMethods.InvokeObjectMethod("builder.(Lcom/google/firebase/components/Qualified;)Lcom/google/firebase/components/Component$Builder;", __args);
                return Java.Lang.Object.GetObject<Builder>(__rm.Handle, JniHandleOwnership.TransferLocalRef)!;
            }
            finally
            {
                GC.KeepAlive(qualified);
            }
        }

        // Varargs form. C# picks the one-argument overload for InvokeBuilder(q), while
        // InvokeBuilder(q, a, b) packs a and b into a two-element array that becomes a Java array
        // of length two.
        [Register("builder", "(Lcom/google/firebase/components/Qualified;[Lcom/google/firebase/components/Qualified;)Lcom/google/firebase/components/Component$Builder;", "")]
        [JavaTypeParameters(new string[] { "T" })]
        public static unsafe Builder InvokeBuilder(Qualified qualified, params Qualified[]? additionalInterfaces)
        {
            // Built before the try so that the finally block can copy back and free it whatever
            // happens during the call.
            IntPtr native_additionalInterfaces = JNIEnv.NewArray(additionalInterfaces);
            try
            {
                JniArgumentValue* __args = stackalloc JniArgumentValue[2];
                __args[0] = new JniArgumentValue((qualified == null) ? IntPtr.Zero : qualified.Handle);
                __args[1] = new JniArgumentValue(native_additionalInterfaces);
                var __rm = _members.StaticMethods.InvokeObjectMethod("builder.(Lcom/google/firebase/components/Qualified;[Lcom/google/firebase/components/Qualified;)Lcom/google/firebase/components/Component$Builder;", __args);
                return Java.Lang.Object.GetObject<Builder>(__rm.Handle, JniHandleOwnership.TransferLocalRef)!;
            }
            finally
            {
                // A null array has nothing to copy back or delete, so both steps are guarded.
                if (additionalInterfaces != null)
                {
                    // Copies the Java array's elements back into the managed array, so the caller
                    // sees any change Java made to it, and only then frees the local reference.
                    JNIEnv.CopyArray(native_additionalInterfaces, additionalInterfaces);
                    JNIEnv.DeleteLocalRef(native_additionalInterfaces);
                }
                GC.KeepAlive(qualified);
                GC.KeepAlive(additionalInterfaces);
            }
        }

        // Class-based overload: the component is keyed by a Java Class instead of a Qualified.
        [Register("builder", "(Ljava/lang/Class;)Lcom/google/firebase/components/Component$Builder;", "")]
        [JavaTypeParameters(new string[] { "T" })]
        public static unsafe Builder InvokeBuilder(Java.Lang.Class anInterface)
        {
            try
            {
                JniArgumentValue* __args = stackalloc JniArgumentValue[1];
                __args[0] = new JniArgumentValue((anInterface == null) ? IntPtr.Zero : anInterface.Handle);
                var __rm = _members.StaticMethods.InvokeObjectMethod("builder.(Ljava/lang/Class;)Lcom/google/firebase/components/Component$Builder;", __args);
                // Same wrapping as the Qualified overloads; Component.Builder and Builder name the
                // same nested type here.
                return Java.Lang.Object.GetObject<Component.Builder>(__rm.Handle, JniHandleOwnership.TransferLocalRef)!;
            }
            finally
            {
                GC.KeepAlive(anInterface);
            }
        }

        // Class-based varargs form. The first interface is required, the rest go into a Java Class
        // array, with the same copy-back and cleanup as the Qualified version.
        [Register("builder", "(Ljava/lang/Class;[Ljava/lang/Class;)Lcom/google/firebase/components/Component$Builder;", "")]
        [JavaTypeParameters(new string[] { "T" })]
        public static unsafe Builder InvokeBuilder(Java.Lang.Class anInterface, params Java.Lang.Class[]? additionalInterfaces)
        {
            // Handles the additional interfaces the same way as the Qualified varargs overload:
            // built before the try, then copied back and freed in the finally block.
            IntPtr native_additionalInterfaces = JNIEnv.NewArray(additionalInterfaces);
            try
            {
                JniArgumentValue* __args = stackalloc JniArgumentValue[2];
                __args[0] = new JniArgumentValue((anInterface == null) ? IntPtr.Zero : anInterface.Handle);
                __args[1] = new JniArgumentValue(native_additionalInterfaces);
                var __rm = _members.StaticMethods.InvokeObjectMethod("builder.(Ljava/lang/Class;[Ljava/lang/Class;)Lcom/google/firebase/components/Component$Builder;", __args);
                return Java.Lang.Object.GetObject<Builder>(__rm.Handle, JniHandleOwnership.TransferLocalRef)!;
            }
            finally
            {
                if (additionalInterfaces != null)
                {
                    JNIEnv.CopyArray(native_additionalInterfaces, additionalInterfaces);
                    JNIEnv.DeleteLocalRef(native_additionalInterfaces);
                }
                GC.KeepAlive(anInterface);
                GC.KeepAlive(additionalInterfaces);
            }
        }

        // Makes a Component from an existing instance for the given interface. The parameter
        // order, instance first, follows the Java descriptor.
        [Register("intoSet", "(Ljava/lang/Object;Lcom/google/firebase/components/Qualified;)Lcom/google/firebase/components/Component;", "")]
        [JavaTypeParameters(new string[] { "T" })]
        public static unsafe Component IntoSet(Java.Lang.Object instance, Qualified anInterface)
        {
            // The instance is any Java.Lang.Object, so a separate local reference is made for the
            // call. Unlike a borrowed Handle, it must be deleted afterwards.
            IntPtr native_instance = JNIEnv.ToLocalJniHandle(instance);
            try
            {
                JniArgumentValue* __args = stackalloc JniArgumentValue[2];
                __args[0] = new JniArgumentValue(native_instance);
                __args[1] = new JniArgumentValue((anInterface == null) ? IntPtr.Zero : anInterface.Handle);
                // The argument order must follow the JNI descriptor, which puts the object before
                // the Qualified interface.
                var __rm = _members.StaticMethods.InvokeObjectMethod("intoSet.(Ljava/lang/Object;Lcom/google/firebase/components/Qualified;)Lcom/google/firebase/components/Component;", __args);
                return Java.Lang.Object.GetObject<Component>(__rm.Handle, JniHandleOwnership.TransferLocalRef)!;
            }
            finally
            {
                // Deletes the local reference made above; the returned Component has its own
                // reference, which its wrapper owns.
                JNIEnv.DeleteLocalRef(native_instance);
                GC.KeepAlive(instance);
                GC.KeepAlive(anInterface);
            }
        }

        // Class-keyed twin of the Qualified IntoSet, with the same handle creation and cleanup for
        // the instance.
        [Register("intoSet", "(Ljava/lang/Object;Ljava/lang/Class;)Lcom/google/firebase/components/Component;", "")]
        [JavaTypeParameters(new string[] { "T" })]
        public static unsafe Component IntoSet(Java.Lang.Object instance, Java.Lang.Class anInterface)
        {
            IntPtr native_instance = JNIEnv.ToLocalJniHandle(instance);
            try
            {
                JniArgumentValue* __args = stackalloc JniArgumentValue[2];
                __args[0] = new JniArgumentValue(native_instance);
                __args[1] = new JniArgumentValue((anInterface == null) ? IntPtr.Zero : anInterface.Handle);
                var __rm = _members.StaticMethods.InvokeObjectMethod("intoSet.(Ljava/lang/Object;Ljava/lang/Class;)Lcom/google/firebase/components/Component;", __args);
                return Java.Lang.Object.GetObject<Component>(__rm.Handle, JniHandleOwnership.TransferLocalRef)!;
            }
            finally
            {
                JNIEnv.DeleteLocalRef(native_instance);
                GC.KeepAlive(instance);
                GC.KeepAlive(anInterface);
            }
        }

        // Returns a Builder instead of a finished Component, so that dependencies or a factory can
        // be added before Build.
        [Register("intoSetBuilder", "(Lcom/google/firebase/components/Qualified;)Lcom/google/firebase/components/Component$Builder;", "")]
        [JavaTypeParameters(new string[] { "T" })]
        public static unsafe Builder IntoSetBuilder(Qualified anInterface)
        {
            try
            {
                JniArgumentValue* __args = stackalloc JniArgumentValue[1];
                __args[0] = new JniArgumentValue((anInterface == null) ? IntPtr.Zero : anInterface.Handle);
                var __rm = _members.StaticMethods.InvokeObjectMethod("intoSetBuilder.(Lcom/google/firebase/components/Qualified;)Lcom/google/firebase/components/Component$Builder;", __args);
                return Java.Lang.Object.GetObject<Builder>(__rm.Handle, JniHandleOwnership.TransferLocalRef)!;
            }
            finally
            {
                GC.KeepAlive(anInterface);
            }
        }

        // Class-keyed twin of the Qualified IntoSetBuilder; only the descriptor and the parameter
        // type differ.
        [Register("intoSetBuilder", "(Ljava/lang/Class;)Lcom/google/firebase/components/Component$Builder;", "")]
        [JavaTypeParameters(new string[] { "T" })]
        public static unsafe Builder IntoSetBuilder(Java.Lang.Class anInterface)
        {
            try
            {
                JniArgumentValue* __args = stackalloc JniArgumentValue[1];
                __args[0] = new JniArgumentValue((anInterface == null) ? IntPtr.Zero : anInterface.Handle);
                var __rm = _members.StaticMethods.InvokeObjectMethod("intoSetBuilder.(Ljava/lang/Class;)Lcom/google/firebase/components/Component$Builder;", __args);
                return Java.Lang.Object.GetObject<Builder>(__rm.Handle, JniHandleOwnership.TransferLocalRef)!;
            }
            finally
            {
                GC.KeepAlive(anInterface);
            }
        }

        // Unlike the other Of overloads, this one takes the interface first and the instance
        // second, because its Java descriptor orders them that way.
        [Register("of", "(Ljava/lang/Class;Ljava/lang/Object;)Lcom/google/firebase/components/Component;", "")]
        [JavaTypeParameters(new string[] { "T" })]
        public static unsafe Component Of(Java.Lang.Class anInterface, Java.Lang.Object instance)
        {
            // A fresh local reference for the instance, released in the finally block after the
            // call.
            IntPtr native_instance = JNIEnv.ToLocalJniHandle(instance);
            try
            {
                JniArgumentValue* __args = stackalloc JniArgumentValue[2];
                __args[0] = new JniArgumentValue((anInterface == null) ? IntPtr.Zero : anInterface.Handle);
                __args[1] = new JniArgumentValue(native_instance);
                var __rm = _members.StaticMethods.InvokeObjectMethod("of.(Ljava/lang/Class;Ljava/lang/Object;)Lcom/google/firebase/components/Component;", __args);
                return Java.Lang.Object.GetObject<Component>(__rm.Handle, JniHandleOwnership.TransferLocalRef)!;
            }
            finally
            {
                JNIEnv.DeleteLocalRef(native_instance);
                GC.KeepAlive(anInterface);
                GC.KeepAlive(instance);
            }
        }

        // Three-argument form: instance, main interface, then a Java array of extra interfaces.
        // Two temporary references are made, one for the instance and one for the array, and each
        // is freed in the finally block.
        [Register("of", "(Ljava/lang/Object;Lcom/google/firebase/components/Qualified;[Lcom/google/firebase/components/Qualified;)Lcom/google/firebase/components/Component;", "")]
        [JavaTypeParameters(new string[] { "T" })]
        public static unsafe Component Of(Java.Lang.Object instance, Qualified anInterface, params Qualified[]? additionalInterfaces)
        {
            IntPtr native_instance = JNIEnv.ToLocalJniHandle(instance);
            // Created after the instance reference. If creating it throws, the instance reference
            // is not released, because the try has not been entered yet.
            IntPtr native_additionalInterfaces = JNIEnv.NewArray(additionalInterfaces);
            try
            {
                JniArgumentValue* __args = stackalloc JniArgumentValue[3];
                __args[0] = new JniArgumentValue(native_instance);
                __args[1] = new JniArgumentValue((anInterface == null) ? IntPtr.Zero : anInterface.Handle);
                __args[2] = new JniArgumentValue(native_additionalInterfaces);
                var __rm = _members.StaticMethods.InvokeObjectMethod("of.(Ljava/lang/Object;Lcom/google/firebase/components/Qualified;[Lcom/google/firebase/components/Qualified;)Lcom/google/firebase/components/Component;", __args);
                return Java.Lang.Object.GetObject<Component>(__rm.Handle, JniHandleOwnership.TransferLocalRef)!;
            }
            finally
            {
                JNIEnv.DeleteLocalRef(native_instance);
                if (additionalInterfaces != null)
                {
                    JNIEnv.CopyArray(native_additionalInterfaces, additionalInterfaces);
                    JNIEnv.DeleteLocalRef(native_additionalInterfaces);
                }
                GC.KeepAlive(instance);
                GC.KeepAlive(anInterface);
                GC.KeepAlive(additionalInterfaces);
            }
        }

        // Class-based variant of the three-argument Of, with the same order of creation and
        // cleanup for the instance and the extra-interface array.
        [Register("of", "(Ljava/lang/Object;Ljava/lang/Class;[Ljava/lang/Class;)Lcom/google/firebase/components/Component;", "")]
        [JavaTypeParameters(new string[] { "T" })]
        public static unsafe Component Of(Java.Lang.Object instance, Java.Lang.Class anInterface, params Java.Lang.Class[]? additionalInterfaces)
        {
            IntPtr native_instance = JNIEnv.ToLocalJniHandle(instance);
            IntPtr native_additionalInterfaces = JNIEnv.NewArray(additionalInterfaces);
            try
            {
                JniArgumentValue* __args = stackalloc JniArgumentValue[3];
                __args[0] = new JniArgumentValue(native_instance);
                __args[1] = new JniArgumentValue((anInterface == null) ? IntPtr.Zero : anInterface.Handle);
                __args[2] = new JniArgumentValue(native_additionalInterfaces);
                var __rm = _members.StaticMethods.InvokeObjectMethod("of.(Ljava/lang/Object;Ljava/lang/Class;[Ljava/lang/Class;)Lcom/google/firebase/components/Component;", __args);
                return Java.Lang.Object.GetObject<Component>(__rm.Handle, JniHandleOwnership.TransferLocalRef)!;
            }
            finally
            {
                JNIEnv.DeleteLocalRef(native_instance);
                if (additionalInterfaces != null)
                {
                    JNIEnv.CopyArray(native_additionalInterfaces, additionalInterfaces);
                    JNIEnv.DeleteLocalRef(native_additionalInterfaces);
                }
                GC.KeepAlive(instance);
                GC.KeepAlive(anInterface);
                GC.KeepAlive(additionalInterfaces);
            }
        }

        /// <summary>
        /// Returns the dependencies for this component.
        /// </summary>
        /// <returns>A set of dependencies.</returns>
        public unsafe ICollection<Dependency> Dependencies
        {
            // Each property getter calls the Java method again on every read; nothing is cached on
            // the managed side.
            [Register("getDependencies", "()Ljava/util/Set;", "")]
            get
            {
                // Called as an abstract method with no arguments; the key must match the
                // getDependencies descriptor exactly.
                var __rm = _members.InstanceMethods.InvokeAbstractObjectMethod("getDependencies.()Ljava/util/Set;", this, null);
                // Wraps the returned Java Set as a typed collection of Dependency and takes
                // ownership of the local reference.
                return JavaSet<Dependency>.FromJniHandle(__rm.Handle, JniHandleOwnership.TransferLocalRef)!;
            }
        }
        /// <summary>
        /// Returns the factory of the component.
        /// </summary>
        /// <returns>A Component Factory.</returns>
        public unsafe IComponentFactory Factory
        {
            [Register("getFactory", "()Lcom/google/firebase/components/ComponentFactory;", "")]
            get
            {
                var __rm = _members.InstanceMethods.InvokeAbstractObjectMethod("getFactory.()Lcom/google/firebase/components/ComponentFactory;", this, null);
                return Java.Lang.Object.GetObject<IComponentFactory>(__rm.Handle, JniHandleOwnership.TransferLocalRef)!;
            }
        }
        /// <summary>
        /// Returns whether this component is always eager.
        /// </summary>
        public unsafe bool IsAlwaysEager
        {
            [Register("isAlwaysEager", "()Z", "")]
            get
            {
                // Boolean results come back as a plain value, so there is no handle to wrap or
                // release.
                var __rm = _members.InstanceMethods.InvokeAbstractBooleanMethod("isAlwaysEager.()Z", this, null);
                return __rm;
            }
        }
        /// <summary>
        /// Returns whether this component is eager in the default app.
        /// </summary>
        public unsafe bool IsEagerInDefaultApp
        {
            [Register("isEagerInDefaultApp", "()Z", "")]
            get
            {
                var __rm = _members.InstanceMethods.InvokeAbstractBooleanMethod("isEagerInDefaultApp.()Z", this, null);
                return __rm;
            }
        }
        /// <summary>
        /// Returns whether this component is lazy.
        /// </summary>
        public unsafe bool IsLazy
        {
            [Register("isLazy", "()Z", "")]
            get
            {
                var __rm = _members.InstanceMethods.InvokeAbstractBooleanMethod("isLazy.()Z", this, null);
                return __rm;
            }
        }
        /// <summary>
        /// Returns whether this component is a value.
        /// </summary>
        public unsafe bool IsValue
        {
            [Register("isValue", "()Z", "")]
            get
            {
                var __rm = _members.InstanceMethods.InvokeAbstractBooleanMethod("isValue.()Z", this, null);
                return __rm;
            }
        }
        /// <summary>
        /// Returns the name of the component.
        /// </summary>
        public unsafe string Name
        {
            [Register("getName", "()Ljava/lang/String;", "")]
            get
            {
                var __rm = _members.InstanceMethods.InvokeAbstractObjectMethod("getName.()Ljava/lang/String;", this, null);
                // Converts the Java string to a managed string and releases the local reference in
                // the same step, because of TransferLocalRef.
                return JNIEnv.GetString(__rm.Handle, JniHandleOwnership.TransferLocalRef)!;
            }
        }
        /// <summary>
        /// Returns the set of interfaces provided by this component.
        /// </summary>
        /// <returns>A set of interfaces that are provided by the component</returns>
        public unsafe System.Collections.ICollection ProvidedInterfaces
        {
            [Register("getProvidedInterfaces", "()Ljava/util/Set;", "")]
            get
            {
                var __rm = _members.InstanceMethods.InvokeAbstractObjectMethod("getProvidedInterfaces.()Ljava/util/Set;", this, null);
                // Uses the non-generic JavaSet, so the elements come back untyped and callers must
                // cast them to whatever they expect.
                return JavaSet.FromJniHandle(__rm.Handle, JniHandleOwnership.TransferLocalRef)!;
            }
        }
        /// <summary>
        /// Returns the set of events published by this component.
        /// </summary>
        public unsafe ICollection<Java.Lang.Class> PublishedEvents
        {
            [Register("getPublishedEvents", "()Ljava/util/Set;", "")]
            get
            {
                var __rm = _members.InstanceMethods.InvokeAbstractObjectMethod("getPublishedEvents.()Ljava/util/Set;", this, null);
                return JavaSet<Java.Lang.Class>.FromJniHandle(__rm.Handle, JniHandleOwnership.TransferLocalRef)!;
            }
        }
        // Instance method that returns a Component for the given factory; the receiver here is
        // this Component, not a builder.
        [Register("withFactory", "(Lcom/google/firebase/components/ComponentFactory;)Lcom/google/firebase/components/Component;", "")]
        public unsafe Component WithFactory(IComponentFactory factory)
        {
            try
            {
                JniArgumentValue* __args = stackalloc JniArgumentValue[1];
                // The same cast rule as Builder.Factory: the factory must be a Java.Lang.Object
                // peer, and null is sent to Java as a zero handle.
                __args[0] = new JniArgumentValue((factory == null) ? IntPtr.Zero : ((Java.Lang.Object)factory).Handle);
                var __rm = _members.InstanceMethods.InvokeAbstractObjectMethod("withFactory.(Lcom/google/firebase/components/ComponentFactory;)Lcom/google/firebase/components/Component;", this, __args);
                return Java.Lang.Object.GetObject<Component>(__rm.Handle, JniHandleOwnership.TransferLocalRef)!;
            }
            finally
            {
                GC.KeepAlive(factory);
            }
        }

    }
}
