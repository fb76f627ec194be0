using System.ServiceModel;
namespace MiteVel.VCOneClick.SystemTuneupService
{
    /// <summary>
    /// 	<para>An interface to invoke function of Auslogic assembly.</para>
    /// </summary>
    /// 
    /// <example>This example show how to user ISystemTuneup interface.
    /// <para>Get scan progress: </para>
    ///	 <code> int progress = m_proxyObj.GetProgress();</code>
    ///	 <para>return value: from 0% - 100%</para>
    ///  <para>Get scan status: </para>
    ///  <code> int status = m_proxyObj.GetStatus();</code>
    /// 	<para>return value: one of these value:</para>
    /// 	<para>SCANNER_STATUS_STARTED , </para>
    /// 	<para>SCANNER_STATUS_CANCELED , </para>
    ///	 <para>SCANNER_STATUS_DONE</para>
    ///	 <para>SCANNER_STATUS_ERROR</para>
    /// 	<para>Get the item desciption which is scanning: </para>
    /// 	<code>  string itemDescription = m_proxyObj.GetItemText(); </code>
    /// 	<code>  M_proxyObj.StopScan(); </code>
    /// 	<para>Get if the scan is finised: </para>
    ///	 <code> bool isDone = m_proxyobj.IsDoneScanning();</code>
    ///	 <para>return false,  indicate that the scan is not done.</para>
    /// </example>
    [System.CodeDom.Compiler.GeneratedCode("System.ServiceModel", "3.0.0.0")]
    [ServiceContract(ConfigurationName = "SystemTuneupService.ISystemTuneup")]
    public interface ISystemTuneup
    {
        /// <summary>
        /// 	<para>Create an instance of Auslogic assembly.</para>
        /// </summary>
        /// 
        /// <param name="languagePath">see Auslogic assembly help.</param>
        /// 
        /// <remarks>
        /// 	<para>call StartScan function first to start a new scan.</para>
        /// 	<para>To stop a scan in the process of scanning, call StopScan or  StopClean.</para>
        /// </remarks>
        [OperationContract()]
        void CreateAuslogicInstance(string languagePath);

        /// <summary>
        /// 	<para>Start to scan the machine.</para>
        /// </summary>
        /// <param name="item"> see Auslogic assembly help.</param>
        /// <returns>see Auslogic assembly help.</returns>
        /// 
        /// <remarks>
        /// 	<para>To stop a scan in the process of scanning, call StopScan.</para>
        /// </remarks>
        [OperationContract()]
        int StartScan(int item);

        /// <summary>
        /// 	<para>Start to clean the selected registry items, which are scaned found to have problem.</para>
        /// </summary>
        /// 
        /// <returns>see Auslogic assembly help.</returns>
        /// 
        /// <param name="item"> see Auslogic assembly help.</param>
        /// <remarks>
        /// 	<para>To stop a clean in the process of cleaning, call StopClean.</para>
        /// </remarks>
        [OperationContract()]
        int StartClean(int item);

        /// <summary>
        /// 	<para>To stop a scan.</para>
        /// </summary>
        [OperationContract()]
        void StopScan();

        /// <summary>
        /// 	<para>To stop a clean.</para>
        /// </summary>
        [OperationContract()]
        void StopClean();

        /// <summary>
        /// 	<para>Get the progress of scan or clean.</para>
        /// </summary>
        /// <returns>the value from 0 to 100.</returns>
        [OperationContract()]
        int GetProgress();

        /// <summary>
        /// 	<para>Get the current item description which is scanning or  cleaning.</para>
        /// </summary>
        /// <returns>A string which describe the item.</returns>
        [OperationContract()]
        string GetItemText();

        /// <summary>
        /// 	<para>Get the scan status.</para>
        /// </summary>
        /// <returns>A value.See Auslogic help for the value.</returns>
        [OperationContract()]
        int GetStatus();

        /// <summary>
        /// Return the scan is done or not. 
        /// </summary>
        /// <returns>Return true if scan is done.</returns>
        /// <returns>return false if scan is not done.</returns>
        [OperationContract()]
        bool IsDoneScanning();

        /// <summary>
        /// Get Auslogic scan result
        /// </summary>
        /// <returns>return the result in XML string format.</returns>
        [OperationContract()]
        string GetResult();

        /// <summary>
        /// Get Auslogic clean result
        /// </summary>
        /// <returns>return the result in XML string format.</returns>
        [OperationContract()]
        string GetCleanResult();

        /// <summary>
        /// Get the scan result number.
        /// </summary>
        /// <returns>return the number of the scan result.</returns>
        [OperationContract()]
        int GetResultNumber();

        /// <summary>
        /// Check if the rescue list has been changed.
        /// </summary>
        /// <returns>return true if list has been changed.</returns>
        [OperationContract()]
        bool IsListChanged();
        [OperationContract()]
        void RunRescueList();
        /// <summary>
        /// Get Auslogic rescue list file session data, which is in xml format.
        /// </summary>
        /// <returns> return rescue file session data in xml format.</returns>
        [OperationContract()]
        string GetAuslogicXML();

        /// <summary>
        /// Rescue a selected item.
        /// </summary>
        /// <param name="index">the index of the item.</param>
        [OperationContract()]
        void RescueItem(int index);

        /// <summary>
        /// Delete a selected item from rescue list.
        /// </summary>
        /// <param name="index">the index of the item.</param>
        [OperationContract()]
        void DeleteRescueItem(int index);

        /// <summary>
        /// Set the UI list has been changed.
        /// </summary>
        /// <param name="changed"> flag of the list.</param>
        [OperationContract()]
        void SetListChanged(bool changed);

        /// <summary>
        /// Get the current value of the list of UI.
        /// </summary>
        /// <returns> the value .</returns>
        [OperationContract()]
        int GetListValue();

        /// <summary>
        /// Get the Auslogic Key.
        /// </summary>
        /// <param name="item">the index of list.</param>
        /// <returns>Auslogic Key.</returns>
        [OperationContract()]
        string GetAusKey(int item);

        /// <summary>
        /// Get the clean list name.
        /// </summary>
        /// <returns>the list name.</returns>
        [OperationContract()]
        string GetListName();

        [OperationContract()]
        void TryToCommunication();
    }
}
