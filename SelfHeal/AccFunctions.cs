/*
 * Reads the machine's model, BIOS serial number and product version through WMI, starts hidden
 * console programs with optional capture of their standard output, and checks whether a file
 * carries an Authenticode signature that still matches its content, whose certificate chain builds
 * for code signing and whose subject holds a fixed name. The methods share no state.
 * VerifyDigitalSignature leans on the private chain check for part of its answer.
 */
using System;
using System.Management;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;
using System.Security.Cryptography.X509Certificates;

namespace SelfHeal
{
    class AccFunctions
    {
        public AccFunctions()
        {

        }

        // To Get Vaio Info ModelName, Serial number and Stag
        public static void GetVAIOInfo(ref string strModName, ref string strSlNr, ref string strStag)
        {


            ManagementClass mgntclass = new ManagementClass("Win32_ComputerSystem");
            ManagementObjectCollection mngntobj = mgntclass.GetInstances();
            // Each instance overwrites strModName, so with several instances the last one's model
            // stays, and with none the caller's value is kept.
            foreach (ManagementObject mgntMod in mngntobj)
            {
                strModName = mgntMod["Model"].ToString().Trim();
            }




            //Get Bios Serial Number
            mgntclass = new ManagementClass("Win32_Bios");
            mngntobj = mgntclass.GetInstances();

            // Unlike the model and version reads, a failure here is swallowed, which leaves
            // strSlNr as the caller passed it or as an earlier instance set it.
            try
            {
                foreach (ManagementObject mgntSN in mngntobj)
                {
                    strSlNr = mgntSN["SerialNumber"].ToString().Trim();
                }
            }
            catch (Exception)
            {

            }

            //Get STAG

            mgntclass = new ManagementClass("Win32_ComputerSystemProduct");
            mngntobj = mgntclass.GetInstances();

            foreach (ManagementObject mgntProd in mngntobj)
            {
                strStag = mgntProd["Version"].ToString().Trim();
            }
        }


        public string LaunchProgram(string command, string strCmdLine, string startuppath, bool waitforWindow)
        {
            string ReadData = string.Empty;

            try
            {
                Process myProcess = new Process();
                ProcessStartInfo startinfo = new ProcessStartInfo(command);
                if (startuppath == "")
                {
                    startinfo.WorkingDirectory = Directory.GetCurrentDirectory();
                }
                else
                {
                    startinfo.WorkingDirectory = startuppath;
                }

                startinfo.Arguments = strCmdLine;
                // UseShellExecute must be false for output redirection and CreateNoWindow to take
                // effect.
                startinfo.UseShellExecute = false;
                // Output is taken only when it is read below; an unread pipe would stall the
                // program once it fills.
                startinfo.RedirectStandardOutput = waitforWindow;
                startinfo.CreateNoWindow = true;
                startinfo.WindowStyle = ProcessWindowStyle.Hidden;
                myProcess.StartInfo = startinfo;


                myProcess.Start();
                if (waitforWindow)
                {
                    // The output is read to its end before WaitForExit, so the child cannot block
                    // on a full pipe while this side waits for it.
                    ReadData = myProcess.StandardOutput.ReadToEnd();

                    myProcess.WaitForExit();
                }

                
            }
            catch (Exception)
            {

            }
            // ReadData stays "" both when waitforWindow is false and when starting failed, so
            // callers cannot tell these cases apart.
            return ReadData;

        }

        /// <summary>
        /// Starts the program as LaunchProgram does, but never calls WaitForExit after reading the
        /// output. A failure is shown in a message box before "" is returned.
        /// </summary>
        public string LaunchProgramForBackup(string command, string strCmdLine, string startuppath, bool waitforWindow)
        {


            try
            {
               
                Process myProcess = new Process();
                ProcessStartInfo startinfo = new ProcessStartInfo(command);
                if (startuppath == "")
                {
                    startinfo.WorkingDirectory = Directory.GetCurrentDirectory();
                }
                else
                {
                    startinfo.WorkingDirectory = startuppath;
                }

                startinfo.Arguments = strCmdLine;
                startinfo.UseShellExecute = false;
                // Output is taken only when it is read below; an unread pipe would stall the
                // program once it fills.
                startinfo.RedirectStandardOutput = waitforWindow;
                startinfo.CreateNoWindow = true;
                startinfo.WindowStyle = ProcessWindowStyle.Hidden;
                myProcess.StartInfo = startinfo;

                myProcess.Start();
                if (waitforWindow)
                {

                    // ReadToEnd returns when the child's standard output closes, and nothing here
                    // waits for the process itself.
                    return myProcess.StandardOutput.ReadToEnd();
                }
                else
                    return "";

              

            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);

            }
            return "";

        }

        /// <summary>
        /// Gives true only when the signing certificate can be read, its chain builds, the
        /// Authenticode content check passes, and the subject contains a fixed name compared
        /// without case. Any exception gives false.
        /// </summary>
        public bool VerifyDigitalSignature(string fileName)
        {
            bool IsVerified = false;
            try
            {
                X509Certificate X509CertSubject = X509Certificate.CreateFromSignedFile(fileName);
                if (null != X509CertSubject && IsCertificateChainValid(X509CertSubject) && KeyUtilities.Authenticode.IsContentIntact(fileName))
                {
                    if (!string.IsNullOrEmpty(X509CertSubject.Subject))
                    {
                        if (X509CertSubject.Subject.IndexOf("sony", StringComparison.InvariantCultureIgnoreCase) != -1)
                        {
                            IsVerified = true;
                        }

                    }
                }
            }
            catch (Exception)
            {
               
            }
            return IsVerified;
        }

        private static bool IsCertificateChainValid(X509Certificate certificate)
        {
            X509Certificate2 signer = new X509Certificate2(certificate);
            X509Chain chain = new X509Chain();
            // Revocation is checked online for every certificate but the root. Unknown revocation
            // states and expired certificates are ignored, so an offline check or an expired
            // signer can still build a chain.
            chain.ChainPolicy.RevocationMode = X509RevocationMode.Online;
            chain.ChainPolicy.RevocationFlag = X509RevocationFlag.ExcludeRoot;
            chain.ChainPolicy.VerificationFlags = X509VerificationFlags.IgnoreNotTimeValid
                | X509VerificationFlags.IgnoreEndRevocationUnknown
                | X509VerificationFlags.IgnoreCertificateAuthorityRevocationUnknown
                | X509VerificationFlags.IgnoreRootRevocationUnknown;
            // This OID is the code-signing usage, so the chain must be valid for signing code.
            chain.ChainPolicy.ApplicationPolicy.Add(new System.Security.Cryptography.Oid("1.3.6.1.5.5.7.3.3"));
            return chain.Build(signer);
        }
    } 
}
