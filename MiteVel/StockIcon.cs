using System.Windows.Media.Imaging;

namespace MiteVel
{
    /// <summary>
    /// Windows' stock icons the program draws (SHSTOCKICONID values).
    /// </summary>
    public enum StockIconIdentifier
    {
        Shield = 77
    }

    /// <summary>
    /// The form of a stock icon (SHGSI flags).
    /// </summary>
    [System.Flags]
    public enum StockIconOptions
    {
        Large = 0x0,
        Small = 0x1,
        ShellSize = 0x4,
        Handle = 0x100
    }

    /// <summary>
    /// A stock icon of Windows as a bitmap.
    /// </summary>
    public class StockIcon
    {
        private readonly StockIconIdentifier _identifier;
        private readonly StockIconOptions _options;

        public StockIcon(StockIconIdentifier identifier, StockIconOptions options)
        {
            _identifier = identifier;
            _options = options;
        }

        public BitmapSource Bitmap
        {
            get { return (BitmapSource)InteropHelper.MakeImage(_identifier, _options | StockIconOptions.Handle); }
        }
    }
}
