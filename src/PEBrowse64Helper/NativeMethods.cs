/*
 * Forwards each call unchanged to Module1, adding no checks of its own. New and Delete pass
 * straight to @new and delete, and the other members pass to Construct, Destruct and GetImageBase.
 */
namespace PEBrowse64Helper
{
    /// <summary>
    /// The helper object's native members as mCPEBrowse64Helper calls them.
    /// </summary>
    internal static unsafe class NativeMethods
    {
        public static void* New(ulong size)
        {
            return Module1.@new(size);
        }

        /// <summary>
        /// Returns whatever Module1.Construct returns for the block at helper.
        /// </summary>
        public static CPEBrowse64Helper* ConstructHelper(CPEBrowse64Helper* helper, HINSTANCE__* hModule, bool bMemoryMapped)
        {
            return Module1.Construct(helper, hModule, bMemoryMapped);
        }

        public static void DestroyHelper(CPEBrowse64Helper* helper)
        {
            Module1.Destruct(helper);
        }

        public static void Delete(void* pointer)
        {
            Module1.delete(pointer);
        }

        public static ulong ImageBase(CPEBrowse64Helper* helper)
        {
            return Module1.GetImageBase(helper);
        }
    }
}
