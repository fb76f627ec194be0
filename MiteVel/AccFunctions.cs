using System;
using System.Threading;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Media;
using VCUtility;

namespace MiteVel
{
    /// <summary>
    /// The main program's helpers: the user's elevation, the elevated helper, programs, the
    /// region and culture, and software rendering.
    /// </summary>
    public class AccFunctions
    {
        private readonly VCCommonFunc _vccf = VCCommonFunc.Instance;

        /// <summary>
        /// The language region's folder.
        /// </summary>
        public string regionFolder
        {
            get { return _vccf.RegionFolder; }
        }

        public string currentCulture
        {
            get { return _vccf.CurrentCulture; }
        }

        /// <summary>
        /// The shield for actions that need elevation, when the user is no administrator and user
        /// account control is on; else none.
        /// </summary>
        public ImageSource IsShieldIconShow()
        {
            return !_vccf.IsUserInAdminGroup() && _vccf.IsUACEnabled() ? new StockIcon(StockIconIdentifier.Shield, StockIconOptions.ShellSize).Bitmap : null;
        }

        /// <summary>
        /// Whether a guest user (no administrator) has user account control off, so that nothing
        /// can be elevated.
        /// </summary>
        public bool IsUACDisableUnderGuestUser()
        {
            return !_vccf.IsUserInAdminGroup() && !_vccf.IsUACEnabled();
        }

        /// <summary>
        /// Hands the command to the elevated helper (through its pipe when it runs, else by starting
        /// it); true when the caller is to wait for it.
        /// </summary>
        public bool LaunchAdminLoad(string fileName, string parameters, bool wait)
        {
            if (_vccf.IsProcessRunning("Admload") && _vccf.LaunchProcessByPipe(parameters))
            {
                return wait;
            }
            try
            {
                _vccf.LaunchProcessAsCurrentUser(fileName, parameters);
                return wait;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Hands the fix of all of the report's items to the clean-up agent through the elevated
        /// helper, with the region's texts, as the report window's Fix All does; true when the
        /// caller is to wait for AdmLoadEvent.
        /// </summary>
        public bool LaunchFixAll(string report)
        {
            return LaunchAdminLoad("Admload.exe", "Auslogic*fixAll+" + report + "+" + regionFolder + "*wait", true);
        }

        /// <summary>
        /// Waits until the elevated helper signals AdmLoadEvent, or has ended without signalling
        /// it (it crashed), then closes the event's handle.
        /// </summary>
        public void WaitForAdmLoad(EventWaitHandle done)
        {
            while (!done.WaitOne(1000) && _vccf.IsProcessRunning("Admload"))
            {
            }
            done.Close();
        }

        public string LaunchProgram(string command, string arguments, string workingDirectory, bool wait)
        {
            return _vccf.LaunchProgramForBackup(command, arguments, workingDirectory, wait);
        }

        public void SleepMilliseconds(int milliseconds)
        {
            Thread.Sleep(milliseconds);
        }

        /// <summary>
        /// Draws the window in software when the product value RenderWithSoftware is "1"; the
        /// choice, once made, is kept in the option passed back in.
        /// </summary>
        public object renderWithSoftware(Window window, object option)
        {
            bool software = option is bool ? (bool)option : VCCommonFunc.GetRegistryValue("RenderWithSoftware") == "1";
            HwndSource source = PresentationSource.FromVisual(window) as HwndSource;
            if (software && source != null)
            {
                source.CompositionTarget.RenderMode = RenderMode.SoftwareOnly;
            }
            return software;
        }
    }
}
