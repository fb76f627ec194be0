/*
 * Turns an XmlNode bound from XAML into an image by reading its "icon" and "tag" attributes, and
 * returns null for anything else. For the tag value "sc_systemtuneup", when the user is not in the
 * admin group, UAC is enabled and the "Admload" session check does not return 1, it draws a shield
 * stock icon over a fixed asset and returns the rendered bitmap. ConvertBack is not supported.
 */
using System;
using System.Windows.Data;
using System.Xml;
using System.Windows.Media.Imaging;
using System.Windows.Media;
using System.Windows;
using VCUtility;

namespace MiteVel
{
    public class HeaderToImageConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            XmlNode xNode = value as XmlNode;
            if (xNode != null)
            {
                string xNodeString = xNode.OuterXml;
                var fName = string.Empty;
                var iconNodes = xNode.Attributes;

                // Attribute order matters: fName comes from "icon", but the image is returned as
                // soon as "tag" is seen. If "tag" comes first, fName is still empty and the URI is
                // only the pack prefix.
                foreach (XmlAttribute singleIconNode in iconNodes)
                {
                    if (singleIconNode.Name == "icon")
                    {
                        fName = singleIconNode.Value;
                    }

                    if (singleIconNode.Name == "tag")
                    {
                        Uri fileUri = null;
                        BitmapImage fileImage = null;

                        fName = "pack://application:,,,/" + fName;

                        if (singleIconNode.Value == "sc_systemtuneup")
                        {
                            if (!VCCommonFunc.Instance.IsUserInAdminGroup() && VCCommonFunc.Instance.IsUACEnabled() && VCAgentInstance.CommonAPIInstance.IsProcessExistsInActiveSession("Admload") != 1)
                            {
                                fileUri = new Uri("pack://application:,,,/Assets/system-tuneup.png");
                                fileImage = new BitmapImage(fileUri);

                                var drawingImage = new DrawingVisual();
                                var drawingContext = drawingImage.RenderOpen();
                                // The base image is drawn at its own pixel size, while the target
                                // below is fixed at 256×256. Anything larger than that is cut off.
                                var imageRect = new Rect(0, 0, fileImage.PixelWidth, fileImage.PixelHeight);

                                drawingContext.DrawImage(fileImage, imageRect);

                                var shield = new StockIcon(StockIconIdentifier.Shield, StockIconOptions.ShellSize).Bitmap;

                                // The 128×128 shield sits at (130,120), reaching x=258 and y=248
                                // on the 256×256 canvas, so it overlaps the lower right corner.
                                var shieldRect = new Rect(130, 120, 128, 128);

                                drawingContext.DrawImage(shield, shieldRect);

                                // The context must be closed before Render, so that the drawing
                                // content is committed to the visual.
                                drawingContext.Close();

                                // At 96 DPI one device-independent unit equals one pixel, so the
                                // Rect values above are pixel positions.
                                RenderTargetBitmap bmp = new RenderTargetBitmap(256, 256, 96, 96, PixelFormats.Pbgra32);
                                bmp.Render(drawingImage);

                                return bmp;
                            }
                            else
                            {
                                fileUri = new Uri(fName);
                                fileImage = new BitmapImage(fileUri);

                                return fileImage; 
                            }
                        }
                        else
                        {
                            fileUri = new Uri(fName);
                            fileImage = new BitmapImage(fileUri);

                            return fileImage; 
                        }
                    }
                }
            }
            else
            {
                return null;
            }

            // Reached when the node has no "tag" attribute.
            return null;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
