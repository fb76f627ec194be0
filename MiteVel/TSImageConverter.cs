/*
 * Turns a bound list item into the arrow image for its button, adding a shield overlay when the
 * item's action would need elevation. Convert reads btnFunc and RequiresElevation from the item.
 * "web|" entries get the shield when no process named Admload is reported in the active session.
 * "WD|" entries get it when the item's own flag is set. Both cases apply only to non-admin users
 * with UAC on. Everything else returns the plain arrow.
 */
using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Data;

namespace MiteVel
{
    // Store the images as local resources
    public class TSImageConverter : IValueConverter
    {
        public object Convert(Object value, Type targetType, object parameter,
            System.Globalization.CultureInfo culture)
        {
            // Starting empty means a null value finds neither marker and falls through to the
            // plain arrow.
            string btnFunc = String.Empty;
            bool hasElevationRequired = false;

            // Works From Visual Studio and Actual Installation
            Uri iconUri = new Uri("pack://application:,,,/Assets/arrow.png");

            // This image is both the default return and the base layer of the shielded composite.
            BitmapImage curImageJPEG = new BitmapImage(iconUri);

            if (value != null)
            {
                // Any value that is not null must be a PELVOVANStatusPage.lvitems, or this cast
                // throws InvalidCastException.
                btnFunc = ((PELVOVANStatusPage.lvitems)value).btnFunc;
                hasElevationRequired = ((PELVOVANStatusPage.lvitems)value).RequiresElevation;
            }

            // Check for Normal Recovery Link
            if (btnFunc.IndexOf("web|") >= 0)
            {
                // Admin-group users, or any user with UAC off, always get the plain arrow.
                if (!VCUtility.VCCommonFunc.Instance.IsUserInAdminGroup() && VCUtility.VCCommonFunc.Instance.IsUACEnabled())
                {
                    // The shield is drawn only when this query returns anything other than 1.
                    if (VCAgentInstance.CommonAPIInstance.IsProcessExistsInActiveSession("Admload") != 1)
                    {
                        DrawingVisual dv = new DrawingVisual();
                        DrawingContext dc = dv.RenderOpen();
                        // The arrow is drawn at its pixel size from the origin, but the target is
                        // 20x20, so anything beyond 20 pixels is cropped.
                        Rect arrowRect = new Rect(0, 0, curImageJPEG.PixelWidth, curImageJPEG.PixelHeight);
                        dc.DrawImage(curImageJPEG, arrowRect);
                        BitmapSource stockIconBitmapSource = new StockIcon(StockIconIdentifier.Shield, StockIconOptions.ShellSize).Bitmap;
                        // The 12x12 square at (8,8) ends at (20,20), pinning the shield to the
                        // bottom-right corner.
                        Rect shieldRect = new Rect(8, 8, 12, 12);
                        dc.DrawImage(stockIconBitmapSource, shieldRect);
                        // Drawing commands are committed only on Close, so this must come before
                        // Render.
                        dc.Close();
                        RenderTargetBitmap bmp = new RenderTargetBitmap(20, 20, 96, 96, PixelFormats.Pbgra32);
                        bmp.Render(dv);

                        return bmp;
                    }
                }
            }

            // This check is not an else, so a "web|" item that got no shield above can still get
            // one here.
            if (btnFunc.IndexOf("WD|") >= 0)
            {

                if (!VCUtility.VCCommonFunc.Instance.IsUserInAdminGroup() && VCUtility.VCCommonFunc.Instance.IsUACEnabled())
                {
                    // Unlike the web branch, this uses the item's own flag instead of a process
                    // check.
                    if (hasElevationRequired)
                    {
                        DrawingVisual dv = new DrawingVisual();
                        DrawingContext dc = dv.RenderOpen();
                        Rect arrowRect = new Rect(0, 0, curImageJPEG.PixelWidth, curImageJPEG.PixelHeight);
                        dc.DrawImage(curImageJPEG, arrowRect);
                        BitmapSource stockIconBitmapSource = new StockIcon(StockIconIdentifier.Shield, StockIconOptions.ShellSize).Bitmap;
                        Rect shieldRect = new Rect(8, 8, 12, 12);
                        dc.DrawImage(stockIconBitmapSource, shieldRect);
                        dc.Close();
                        RenderTargetBitmap bmp = new RenderTargetBitmap(20, 20, 96, 96, PixelFormats.Pbgra32);
                        bmp.Render(dv);

                        return bmp;

                    }
                }
            }

            return curImageJPEG;
        }

        /// <summary>
        /// Throwing restricts this converter to OneWay bindings.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter,
            System.Globalization.CultureInfo culture)
        {
            // ConvertBack is not implemented for a OneWay binding.
            throw new NotSupportedException();
        }

    }
}
