using System.Windows;

namespace AuslogicAgent
{
    /// <summary>
    /// Starts the hidden main window, which runs the command line's clean-up command.
    /// </summary>
    public partial class App : Application
    {
    }
}
