/*
 * Keeps a pointer to a natively allocated CPEBrowse64Helper behind a disposable managed object.
 * The constructor allocates 1136 bytes, builds the helper in them and stores the result. ImageBase
 * forwards that pointer to native code. Dispose runs DestroyHelper and then Delete once, then
 * clears the pointer, so later calls do nothing.
 */
using System;
using System.Runtime.InteropServices;

namespace PEBrowse64Helper
{
    internal unsafe class mCPEBrowse64Helper : IDisposable
    {
        /// <summary>
        /// Null after release, or when New returned null.
        /// </summary>
        private CPEBrowse64Helper* m_natImpl;

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Either branch releases the memory in the same way.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                CPEBrowse64Helper* native = m_natImpl;
                if (native != null)
                {
                    NativeMethods.DestroyHelper(native);
                    NativeMethods.Delete(native);
                    m_natImpl = null;
                }
            }
            else FinalizeNative();
        }

        private void FinalizeNative()
        {
            CPEBrowse64Helper* native = m_natImpl;
            if (native != null)
            {
                NativeMethods.DestroyHelper(native);
                NativeMethods.Delete(native);
                m_natImpl = null;
            }
        }

        public mCPEBrowse64Helper(HINSTANCE__* hModule, [MarshalAs(UnmanagedType.U1)] bool bMemoryMapped)
        {
            // 1136 matches the struct's declared Size.
            CPEBrowse64Helper* memory = (CPEBrowse64Helper*)NativeMethods.New(1136ul);
            bool constructed = false;
            CPEBrowse64Helper* instance;
            try
            {
                instance = memory != null ? NativeMethods.ConstructHelper(memory, hModule, bMemoryMapped) : null;
                constructed = true;
            }
            finally
            {
                // Frees the raw memory when ConstructHelper throws; the exception still
                // propagates.
                if (!constructed) NativeMethods.Delete(memory);
            }
            m_natImpl = instance;
        }

        public ulong ImageBase()
        {
            return NativeMethods.ImageBase(m_natImpl);
        }
    }
}
