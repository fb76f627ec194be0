/*
 * Declares a native C++ value type whose CopyFrom hands both raw pointers to Module1.AssignHl to
 * do the copy.
 */
namespace std
{
    [System.Runtime.CompilerServices.NativeCppClass, Microsoft.VisualC.MiscellaneousBits(64), Microsoft.VisualC.DebugInfoInPDB]
    internal struct NativeBlock
    {
        public static unsafe void CopyFrom(std.NativeBlock* target, std.NativeBlock* source)
        {
            Module1.AssignHl(target, source);
        }
    }
}
