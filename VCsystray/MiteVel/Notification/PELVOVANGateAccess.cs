/*
 * Declares the managed view of a COM notification object: a value type that holds every setting of
 * one notification, and an IUnknown-based interface whose AddNotification takes those settings in
 * the same order and returns an identifier through its out parameter. GetStatus and
 * RemoveNotification take that identifier to query or withdraw the same notification.
 */
using System;
using System.Runtime.InteropServices;


namespace MiteVel.Notification
{
    /// <summary>
    /// Fields follow AddNotification's parameter order one for one, so a filled instance can be
    /// passed across field by field.
    /// </summary>
    public struct ConfigNotification
    {
        public string strApplication;

        public string strMessageText;

        public string strIconUrl;

        public string strTargetOperation;

        public string strTargetFile;

        public string strTargetParameters;

        public string strTargetDirectory;

        public Int32 iTargetDisplay;

        public Int32 iNumberOfDisplays;

        public DateTime BeginDate;

        public DateTime EndDate;

        public bool bEndOnClick;

        public Int32 iMinNumberOfSecondsBetweenDisplays;

        public Int32 iMinNumberOfRebootsBetweenDisplays;

        public Int32 iPriority;

    }



    [ComImport]
    [Guid("9B154F39-78D8-4660-AA5F-BC71196C7AFA")]//guid of com object, you must assign this guid to com object

    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]

    //Declare the interface
    internal interface IVAIOGateNotifications
    {
        /// <summary>
        /// PreserveSig keeps the raw HRESULT as the return value instead of turning a failure into
        /// an exception, so callers must test it. The two out counts are filled by the COM object
        /// for the given identifier.
        /// </summary>
        [PreserveSig]
        Int32 GetStatus([In, MarshalAs(UnmanagedType.BStr)] String strNotificationId, [Out] out Int32 iNumberOfDisplays, [Out] out Int32 iNumberOfClicks);

        [PreserveSig]
        Int32 RemoveNotification([In, MarshalAs(UnmanagedType.BStr)] String strNotificationId);

        /// <summary>
        /// Strings cross as BSTRs, and several inputs are passed by reference although they are
        /// marked In only. The new notification's identifier comes back in strNotificationId and
        /// should be read only when the returned HRESULT reports success.
        /// </summary>
        [PreserveSig]
        Int32 AddNotification(
                                [In, MarshalAs(UnmanagedType.BStr)] String strApplication,
                                [In, MarshalAs(UnmanagedType.BStr)] String strMessageText,
                                [In, MarshalAs(UnmanagedType.BStr)] ref String strIconUrl,
                                [In, MarshalAs(UnmanagedType.BStr)] ref String strTargetOperation,
                                [In, MarshalAs(UnmanagedType.BStr)] ref String strTargetFile,
                                [In, MarshalAs(UnmanagedType.BStr)] ref String strTargetParameters,
                                [In, MarshalAs(UnmanagedType.BStr)] ref String strTargetDirectory,
                                [In] ref Int32 iTargetDisplay,
                                [In] ref Int32 iNumberOfDisplays,
                                [In] ref DateTime BeginDate,
                                [In] ref DateTime EndDate,
                                [In] Boolean bEndOnClick,
                                [In] Int32 iMinNumberOfSecondsBetweenDisplays,
                                [In] Int32 iMinNumberOfRebootsBetweenDisplays,
                                [In] Int32 iPriority,
                                [Out, MarshalAs(UnmanagedType.BStr)] out String strNotificationId
                             );

    }    
}
