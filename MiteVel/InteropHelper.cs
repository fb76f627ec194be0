/*
 * Fetches a Windows stock icon through Shell32 and turns it into a WPF image. GetIcon fills a
 * StockIconInfo and returns its icon handle; MakeImage copies that handle into a BitmapSource and
 * then releases it with DestroyIcon.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Media;

namespace MiteVel
{
    /// <summary>
    /// Provides methods that are used when calling native functions.
    /// </summary>
    static class InteropHelper
    {
        #region Shell32.dll
		
        [DllImport("Shell32.dll", ExactSpelling = true, CharSet = CharSet.Unicode)]
        internal static extern int SHGetStockIconInfo(StockIconIdentifier identifier, StockIconOptions flags, ref StockIconInfo info);
		
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        internal struct StockIconInfo
        {
            internal UInt32 StructureSize;
            internal IntPtr Handle;
            internal Int32 ImageIndex;
            internal Int32 Identifier;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 260)] // 260 is MAX_PATH
            internal string Path;
        }
        #endregion

        internal static ImageSource MakeImage(StockIconIdentifier identifier, StockIconOptions flags)
        {
            IntPtr hIcon = GetIcon(identifier, flags);
            try
            {
                // Int32Rect.Empty takes the whole icon, and null applies no sizing options.
                return System.Windows.Interop.Imaging.CreateBitmapSourceFromHIcon(hIcon, Int32Rect.Empty, null);
            }
            finally
            {
                // Runs whether or not the conversion throws, so the handle that GetIcon returned
                // is released here.
                DestroyIcon(hIcon);
            }
        }
		
        #region User32.dll
		
        [DllImport("User32.dll", SetLastError = true)]
        internal static extern Boolean DestroyIcon(IntPtr handle);
		
        #endregion

        internal static IntPtr GetIcon(StockIconIdentifier identifier, StockIconOptions flags)
        {
            #region get stock icon info
            // Get the stock icon
            var si = new StockIconInfo();
            // SHGetStockIconInfo reads this size field to know the structure layout, so it must be
            // set before the call.
            si.StructureSize = (UInt32)Marshal.SizeOf(typeof(StockIconInfo));

            try
            {
                // The returned HRESULT is ignored and exceptions are swallowed, so on failure the
                // caller gets whatever Handle holds, which is IntPtr.Zero unless the call wrote
                // it.
                SHGetStockIconInfo(identifier, flags, ref si);
            }
            catch
            {
            }
            #endregion

            return si.Handle;
        }
    }
}
