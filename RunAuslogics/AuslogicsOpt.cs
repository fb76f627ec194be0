using System;
using Auslogics;
using System.Windows.Forms;

using System.Collections.Generic;


/// <summary>
/// Drives Auslogics SDK components one at a time: each Run method fills _list, then two 1-second
/// timers poll the current task and start the next one when it stops. Progress is published through
/// registry values and results through cleanResult.
/// </summary>
class AuslogicsOpt
{
    // mask values used for scan and clean requests
    private const int HDDDEFRAG = 1;
    private const int HDDCLEANER = 2;
    private const int REGISTRYDEFRAG = 4;
    private const int REGISTRYCLEANER = 8;

	public String cleanResult;
	private System.Windows.Forms.Timer TimerScan;
	private System.Windows.Forms.Timer TimerClean;
	private bool DoneScan = false;
	private bool DoneClean = false;

    private int _currentItem = -1;

    private AccFunctions acc = new AccFunctions();
    private VCUtility.VCOptionsSetting vcSetting = new VCUtility.VCOptionsSetting();

    // "list" will contain the list we will be working with...
   	List<SDKComponent> _list = new List<SDKComponent>();

    // Constructor
	public AuslogicsOpt()
	{
		TimerScan = new System.Windows.Forms.Timer();
		// Polling period of 1 second. Each tick both reports progress and advances to the next
		// task once the current one reports Stopped.
		TimerScan.Interval = 1000;
		TimerScan.Tick += new System.EventHandler(TimerScan_Tick);

		TimerClean = new System.Windows.Forms.Timer();
		TimerClean.Interval = 1000;
		TimerClean.Tick += new System.EventHandler(TimerClean_Tick);
	}

    public int GetListValue()
    {
        // Reads the first entry only, and throws if _list is empty.
        return _list[0].ProblemCount;
    }

    public int GetListProblemCount(int i)
    {
        return _list[i].ProblemCount;
    }

	public int GetListCount()
	{
		return _list.Count;
	}

	public string GetListName()
	{
		// Uses the first entry only. Unmatched names map to an empty string.
		return replaceName(_list[0].Name);
	}
	
	private string replaceName(string name)
	{
		// Names not listed below return an empty string.
		string s = "";
		switch (name)
		{
			case "Disk Defrag": s = acc.ReadResourceValue("PELVOVANResource", "DiskDefragment"); break;
			case "Disk Cleaner": s = acc.ReadResourceValue("PELVOVANResource", "DiskCleaner"); break;
			case "Registry Defrag": s = acc.ReadResourceValue("PELVOVANResource", "RegistryDefragment"); break;
			case "Registry Cleaner": s = acc.ReadResourceValue("PELVOVANResource", "RegistryCleaner"); break;
		}
		
		return s;
	}

	// iteratively get the scan results
    public string GetResult(ref int pc)
    {
        // place result in string "ScanResult"
        string ScanResult = null;
        // ScanResult starts null, and null concatenates as empty text. It stays null when _list is
        // empty.
        for (int i = 0; i < _list.Count; i++)
        {
            ScanResult += replaceName( _list[i].Name ) + ": " + _list[i].ProblemCount + " " + acc.ReadResourceValue("PELVOVANResource", "problemsfound") + "\r\n";
        }

        // find first non-zero problem count in "_list" components
		for (int i = 0; i < _list.Count; i++)
		{
			// pc ends as the first non-zero count, or as the last entry's count when all are zero.
			// It is left unchanged when _list is empty.
			pc = _list[i].ProblemCount;
			if ( pc != 0 )
			{
				// get out of for loop
				break;
			}
		}
		return ScanResult;
    }
    // get the results string that will show on the clean hard disk screen
    public string GetResultForFix()
    {
        // Only components with a non-zero problem count are listed. The last two characters, the
        // trailing ", ", are removed before the "?" is appended.
        string FixResult = acc.ReadResourceValue("PELVOVANResource", "Doyouwanttorun")  + " ";
        for (int i = 0; i < _list.Count; i++)
        {
            if ( _list[i].ProblemCount != 0 )
                FixResult += replaceName( _list[i].Name ) + ", ";

        }
        // Remove trailing comma
        FixResult = FixResult.Remove(FixResult.Length - 2, 2);
        FixResult += "?";

        return FixResult;
    }
    // adds the components selected by the mask and scans them
    public void RunScan(int mask)
    {
		// get settings
		uint DCList_value, RCList_value;

		vcSetting.GetSettingValue(VCUtility.VCOptionsSetting.SettingEnum.DCList, out DCList_value);
		// Convert.ToInt32 on a uint throws OverflowException for values above int.MaxValue.
		int dcValue = Convert.ToInt32(DCList_value);

		vcSetting.GetSettingValue(VCUtility.VCOptionsSetting.SettingEnum.RCList, out RCList_value);
		int rcValue = Convert.ToInt32(RCList_value);

        // Based on the mask, add components to "_list"
		if ( (mask & HDDDEFRAG) == HDDDEFRAG )
		{
			_list.Add(Auslogics.SDK.Instance.DiskDefragger);
		}

		if ( (mask & HDDCLEANER) == HDDCLEANER )
		{
			_list.Add(Auslogics.SDK.Instance.DiskCleaner);
			((DiskCleanerTaskScanner)Auslogics.SDK.Instance.DiskCleaner.Scanner).Categories = (DiskCategories) dcValue;
		}

		if ( (mask & REGISTRYDEFRAG) == REGISTRYDEFRAG )
		{
			_list.Add(Auslogics.SDK.Instance.RegDefragger);
		}

		if ( (mask & REGISTRYCLEANER) == REGISTRYCLEANER )
		{
			_list.Add(Auslogics.SDK.Instance.RegistryCleaner);
			((RegistryCleanerTaskScanner)Auslogics.SDK.Instance.RegistryCleaner.Scanner).Categories = (RegistryCategories) rcValue;
		}

        // Scan() will perform the actual functions of the components in "_list"
		Scan();
    }

    // adds the components selected by the mask and cleans them
	public void RunCleanMulti(int mask)
	{
		// get settings
		uint DCList_value, RCList_value;

		vcSetting.GetSettingValue(VCUtility.VCOptionsSetting.SettingEnum.DCList, out DCList_value);
		int dcValue = Convert.ToInt32(DCList_value);

		vcSetting.GetSettingValue(VCUtility.VCOptionsSetting.SettingEnum.RCList, out RCList_value);
		int rcValue = Convert.ToInt32(RCList_value);

		// Based on the mask, add components to "_list"
		if ( (mask & HDDDEFRAG) == HDDDEFRAG )
		{
			_list.Add(Auslogics.SDK.Instance.DiskDefragger);
		}

		if ( (mask & HDDCLEANER) == HDDCLEANER )
		{
			_list.Add(Auslogics.SDK.Instance.DiskCleaner);
			((DiskCleanerTaskScanner)Auslogics.SDK.Instance.DiskCleaner.Scanner).Categories = (DiskCategories) dcValue;
		}

		if ( (mask & REGISTRYDEFRAG) == REGISTRYDEFRAG )
		{
			_list.Add(Auslogics.SDK.Instance.RegDefragger);
		}

		if ( (mask & REGISTRYCLEANER) == REGISTRYCLEANER )
		{
			_list.Add(Auslogics.SDK.Instance.RegistryCleaner);
			((RegistryCleanerTaskScanner)Auslogics.SDK.Instance.RegistryCleaner.Scanner).Categories = (RegistryCategories) rcValue;
		}

		// Clean() will perform the actual functions of the components in "_list"
		Clean();	
	}
    
    // cleans the scanned components that reported problems
	public void RunClean()
	{
        int j = 0;
        // Runs once per original entry. j only advances when an entry is kept, because RemoveAt
        // shifts the next entry into slot j. Example: problem counts [0,5,0,3] leave [5,3].
        for (int i = _list.Count; i>0; i--)
		{
			if (_list[j].ProblemCount == 0)
				_list.RemoveAt(j);
			else
				j++;
		}

        Clean();
	}
    // adds the single component given and cleans it
    public void RunCleanOne(int i)
    {
        // get user settings
		uint DCList_value, RCList_value;

		vcSetting.GetSettingValue(VCUtility.VCOptionsSetting.SettingEnum.DCList, out DCList_value);
		int dcValue = Convert.ToInt32(DCList_value);

		vcSetting.GetSettingValue(VCUtility.VCOptionsSetting.SettingEnum.RCList, out RCList_value);
		int rcValue = Convert.ToInt32(RCList_value);

		// i is matched against single mask values only. A combined value such as 3 adds nothing,
		// and Clean then runs on whatever is already in _list.
		switch (i)
		{
			case HDDDEFRAG: _list.Add(Auslogics.SDK.Instance.DiskDefragger); break;
			case HDDCLEANER:
				_list.Add(Auslogics.SDK.Instance.DiskCleaner);
				((DiskCleanerTaskScanner)Auslogics.SDK.Instance.DiskCleaner.Scanner).Categories = (DiskCategories) dcValue;
				break;
			case REGISTRYDEFRAG: _list.Add(Auslogics.SDK.Instance.RegDefragger); break;
			case REGISTRYCLEANER:
				_list.Add(Auslogics.SDK.Instance.RegistryCleaner);
				((RegistryCleanerTaskScanner)Auslogics.SDK.Instance.RegistryCleaner.Scanner).Categories = (RegistryCategories) rcValue;
				break;
		}

        // start clean mode
		Clean();
    }

    // only works if doing a clean
    public void StopCleaning()
    {
        Cleaner cleaner = CurrentCleaner();

        string cleaningSection = null;

		if (cleaner != null)
		{
			// Matched against SDK type names returned by ToString. An unmatched type leaves the
			// section name null.
			switch (cleaner.ToString())
			{
				case "Auslogics.DiskDefragTaskCleaner":
					cleaningSection = acc.ReadResourceValue("PELVOVANResource", "DiskDefragment");
					break;
				case "Auslogics.DiskCleanerTaskCleaner":
					cleaningSection = acc.ReadResourceValue("PELVOVANResource", "DiskCleaner");
					break;
				case "Auslogics.RegDefragTaskCleaner":
					cleaningSection = acc.ReadResourceValue("PELVOVANResource", "RegistryDefragment");
					break;
				case "Auslogics.RegistryCleanerTaskCleaner":
					cleaningSection = acc.ReadResourceValue("PELVOVANResource", "RegistryCleaner");
					break;
			}
		}
        
        // iterate through the clean things in the "_list"
        while (cleaner != null)
        {
            // Stop this cleaner...
            cleaner.Stop();
            // ... and add to output cleanResult string
            cleanResult += "\r\n" + cleaningSection + " " + acc.ReadResourceValue("PELVOVANResource", "wasnotcompleted");

            // Each stopped cleaner is skipped past. The loop ends once _currentItem passes the end
            // of _list and CurrentCleaner returns null.
            _currentItem++;
            // go to the next cleaner in  "_list"
            cleaner = CurrentCleaner();
            if (cleaner != null)
			{
				switch (cleaner.ToString())
				{
					case "Auslogics.DiskDefragTaskCleaner":
						cleaningSection = acc.ReadResourceValue("PELVOVANResource", "DiskDefragment");
						break;
					case "Auslogics.DiskCleanerTaskCleaner":
						cleaningSection = acc.ReadResourceValue("PELVOVANResource", "DiskCleaner");
						break;
					case "Auslogics.RegDefragTaskCleaner":
						cleaningSection = acc.ReadResourceValue("PELVOVANResource", "RegistryDefragment");
						break;
					case "Auslogics.RegistryCleanerTaskCleaner":
						cleaningSection = acc.ReadResourceValue("PELVOVANResource", "RegistryCleaner");
						break;
				}
			}
        }

        // cleaning is done: end the session that a running clean began, as DoneCleaning does, and
        // disable timer
        if (TimerClean.Enabled)
        {
            Auslogics.SDK.Instance.RescueCenter.EndSession(true);
        }
        TimerClean.Enabled = false;
        DoneClean = true;
    }

    // only works if doing a scan
    public void StopScanning()
    {
        Scanner scanner = CurrentScanner();
        if (scanner != null)
            scanner.Stop();

        // As with StopCleaning, the scan is marked done without going through the remaining
        // scanners.
        TimerScan.Enabled = false;
        DoneScan = true;
    }

    public bool IsDoneScanning()
    {
        return DoneScan;
    }

    public bool IsDoneCleaning()
    {
        return DoneClean;
    }

	private void TimerScan_Tick(Object sender, EventArgs e)
	{
		// Checking the flag stops the tick from doing work after completion, even if a tick is
		// already queued.
		if (!DoneScan)
		{
			DisplayScanProgress();
		}
	}

	private void TimerClean_Tick(Object sender, EventArgs e)
	{
		if (!DoneClean)
			DisplayCleanProgress();
	}

	// starts the timer and the first scanner
    private void Scan()
    {
        TimerScan.Enabled = true;
		// Starts at -1 so the increment in ScanNext lands on index 0.
		_currentItem = -1;   

	    // begin the scanning...
		ScanNext();
    }

    // returns a scanner object that the task manager is using
	private Scanner CurrentScanner()
	{
		if ( (_currentItem >= 0) && (_currentItem < _list.Count) )
			return _list[_currentItem].Scanner;
		else
			return null;
	}

    // loop through all scanner tasks in "_list". Perform the scanner task.
	private bool ScanNext()
	{

		_currentItem++;
		// Keeps the index at 0 or above even if it held a lower value.
		if ( _currentItem < 0 )
			_currentItem = 0;

		if ( _currentItem < _list.Count )
		{
			_list[_currentItem].Scanner.Start();
			return true;
		}
		else
			return false;
	}

    // loop through all cleaner tasks in "_list". Perform the cleaner task.
	private bool CleanNext()
	{
		_currentItem++;
		if ( _currentItem < 0 )
			_currentItem = 0;

		if ( _currentItem < _list.Count )
		{
			_list[_currentItem].Cleaner.Start();
			return true;
		}
		else
			return false;
	}
	
	private void Clean()
	{
        // The session is opened before any cleaner starts, so every clean in _list runs inside one
        // restore session. DoneCleaning closes it with EndSession(true).
        Auslogics.SDK.Instance.RescueCenter.BeginSession("Automatic");
		TimerClean.Enabled = true;
		// Starts at -1 so the increment in CleanNext lands on index 0.
		_currentItem = -1;   

		// begin the cleaning...
		CleanNext();
	}

    // returns a cleaner object that the task manager is using
	private Cleaner CurrentCleaner()
	{
		if ( (_currentItem >= 0) && (_currentItem < _list.Count) )
			return _list[_currentItem].Cleaner;
		else
			return null;
	}

    // Calls for updating screen about progress
	private void DisplayScanProgress()
	{
		Scanner scanner = CurrentScanner();
        string currentItem = null;
        
        // determine what we will show on the screen; with nothing to scan the scan is done
        if (scanner == null)
        {
            DoneScanning();
            return;
        }

		// get the name of the current scanner task
		switch (scanner.ToString())
		{
			case "Auslogics.DiskDefragTaskScanner":
				currentItem = acc.ReadResourceValue("PELVOVANResource", "DiskDefragment");
				break;
			case "Auslogics.DiskCleanerTaskScanner":
				currentItem = acc.ReadResourceValue("PELVOVANResource", "DiskCleaner");
				break;
			case "Auslogics.RegDefragTaskScanner":
				currentItem = acc.ReadResourceValue("PELVOVANResource", "RegistryDefragment");
				break;
			case "Auslogics.RegistryCleanerTaskScanner":
				currentItem = acc.ReadResourceValue("PELVOVANResource", "RegistryCleaner");
				break;
		}
        

		// Update progress bar with info from sdk
		if (scanner != null)
		{
			// Progress text and percent are published as registry values named PBText and
			// PBPercent.
			acc.SetRegistryValue("PBText", acc.ReadResourceValue("PELVOVANResource", "Checking") + " " + currentItem);
			acc.SetRegistryValue("PBPercent", scanner.Progress.ToString());

			switch (scanner.TaskState)
			{
				// If we are still doing the scan, wait 1 second and go back and do this again
				case TaskStates.Idle:
				case TaskStates.Running:
				case TaskStates.Stopping:
                    break;

                // this scanner has finished, go on with the next one or stop
				case TaskStates.Stopped:
					// ScanNext returns false once the index reaches _list.Count, which ends the
					// scan.
					if (!ScanNext())
                    {
						DoneScanning();
                    }
					break;
			}
		}
		else
			DoneScanning();
	}

	private void DisplayCleanProgress()
	{
		Cleaner cleaner = CurrentCleaner();
        string currentItem = null;

		// Update some stuff related to specific item displayed in the progress bar
		if (cleaner != null)
		{
			switch (cleaner.ToString())
			{
				case "Auslogics.DiskDefragTaskCleaner":
					currentItem = acc.ReadResourceValue("PELVOVANResource", "DiskDefragment");
					break;
				case "Auslogics.DiskCleanerTaskCleaner":
					currentItem = acc.ReadResourceValue("PELVOVANResource", "DiskCleaner");
					break;
				case "Auslogics.RegDefragTaskCleaner":
					currentItem = acc.ReadResourceValue("PELVOVANResource", "RegistryDefragment");
					break;
				case "Auslogics.RegistryCleanerTaskCleaner":
					currentItem = acc.ReadResourceValue("PELVOVANResource", "RegistryCleaner");
					break;
			}
		}
         
        // Update progress bar with info from sdk
		if (cleaner != null)
		{
			acc.SetRegistryValue("PBText", acc.ReadResourceValue("PELVOVANResource", "Cleaning") + " " + currentItem);
			acc.SetRegistryValue("PBPercent", cleaner.Progress.ToString());

			switch (cleaner.TaskState)
			{
				// If we are still doing the clean, wait 1 second and go back and do this again
				case TaskStates.Idle:
				case TaskStates.Running:
				case TaskStates.Stopping:
                    break;

                case TaskStates.Stopped:
					// Registry defrag reports a boot-time message instead of "completed". The
					// check compares localized resource text, so both sides must come from the
					// same resource key.
					if (currentItem == acc.ReadResourceValue("PELVOVANResource", "RegistryDefragment"))
					{
						cleanResult += "\r\n" + acc.ReadResourceValue("PELVOVANResource", "RegistryDefragWindowbootup");
					}
					else
					{
						cleanResult += "\r\n" + currentItem + " " + acc.ReadResourceValue("PELVOVANResource", "wascompleted");
                    }
					// CleanNext returns false once the index reaches _list.Count, which closes the
					// session through DoneCleaning.
					if (!CleanNext())
                    {
						DoneCleaning();
                    }
					break;
			}
		}
		else
			DoneCleaning();
	}
	
	private void DoneScanning()
	{
		TimerScan.Enabled = false;
		DoneScan = true;
	}
	
	private void DoneCleaning()
	{
		// finish the clean by ending a session that we started earlier
		Auslogics.SDK.Instance.RescueCenter.EndSession(true);

	    TimerClean.Enabled = false;
		DoneClean = true;

		// Replaces any accumulated text, but only when nothing was queued for cleaning.
		if (_list.Count == 0)
			cleanResult = acc.ReadResourceValue("PELVOVANResource", "Nocleaningwasdone");
	}

    // returns the restore items that have been made and put on disk earlier
	public Auslogics.RescueCenterItems getRestoreList()
	{
		// The items come from the SDK's RescueCenter, which stores the sessions opened by Clean.
		return Auslogics.SDK.Instance.RescueCenter.Items;
	}
    
}
