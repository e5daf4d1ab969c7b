/*
 * Thin generic wrappers over Marshal for COM interop. Sizes and structure reads are derived from a
 * type argument. COM pointers become objects while the caller's reference is released. Task-memory
 * blocks can be wrapped in a SmartPtr so they are freed on dispose.
 */
namespace DevExpress.HelpAssist {
    using System;
    using System.Runtime.InteropServices;

    public static class MarshalEx {
        public static IntPtr AllocCoTaskMem<T>() {
            return Marshal.AllocCoTaskMem(SizeOf<T>());
        }
        /// <summary>
        /// A null pointer returns null without any release. Otherwise the finally releases the
        /// caller's reference even when the conversion throws.
        /// </summary>
        public static object GetObjectForIUnknownAndRelease(IntPtr pUnk) {
            if (pUnk == IntPtr.Zero)
                return null;

            try {
                return Marshal.GetObjectForIUnknown(pUnk);
            } finally {
                Marshal.Release(pUnk);
            }
        }
        /// <summary>
        /// The `as` cast returns null when the object is not a T, but the pointer has already been
        /// released either way.
        /// </summary>
        public static T GetObjectForIUnknownAndRelease<T>(IntPtr pUnk) where T: class {
            return GetObjectForIUnknownAndRelease(pUnk) as T;
        }
        public static T PtrToStructure<T>(IntPtr ptr) {
            return (T)Marshal.PtrToStructure(ptr, typeof(T));
        }
        public static int SizeOf<T>() {
            return Marshal.SizeOf(typeof(T));
        }
        public static SmartPtr SmartAllocCoTaskMem<T>() {
            return new SmartCoTaskMemPtr(AllocCoTaskMem<T>());
        }

        class SmartCoTaskMemPtr : SmartPtr {
            public SmartCoTaskMemPtr(IntPtr ptr) : base(ptr) { }
            protected override void FreeMem(IntPtr ptr) {
                Marshal.FreeCoTaskMem(ptr);
            }
        }
    }
}
