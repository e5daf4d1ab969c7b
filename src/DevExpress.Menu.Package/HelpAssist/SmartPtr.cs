/*
 * Owns one raw pointer and frees it at most once, through the subclass's FreeMem, either on
 * Dispose or from the finalizer.
 */
namespace DevExpress.HelpAssist {
    using System;

    public abstract class SmartPtr : IDisposable {
        IntPtr m_Value;
        protected abstract void FreeMem(IntPtr ptr);
        public SmartPtr(IntPtr ptr) {
            m_Value = ptr;
        }
        ~SmartPtr() {
            Dispose(false);
        }
        /// <summary>
        /// The disposing flag is ignored, so both paths free. Zeroing m_Value makes later calls
        /// no-ops and sets IsNil true.
        /// </summary>
        protected virtual void Dispose(bool disposing) {
            if (m_Value != IntPtr.Zero) {
                FreeMem(m_Value);
                m_Value = IntPtr.Zero;
            }
        }
        public void Dispose() {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        public bool IsNil { get { return m_Value == IntPtr.Zero; } }
        public IntPtr Value { get { return m_Value; } }
    }
}
