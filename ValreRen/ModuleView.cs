/*
 * Bindable view of one module's selected and installed flags, its name and its description. Each
 * setter stores the new value and then raises PropertyChanged with that property's name, so bound
 * controls refresh. Setters raise the event even when the value is unchanged. The constructor
 * assigns the fields directly and raises nothing.
 */
using System.ComponentModel;


namespace ValreRen
{
	public class ModuleView : INotifyPropertyChanged
	{
		public virtual event PropertyChangedEventHandler PropertyChanged;

		private bool	m_fIsSelected;
		private bool	m_fIsInstalled;
		private string	m_sName;
		private string	m_sDescription;


		public ModuleView(bool fIsSelected, bool fIsInstalled, string sName, string sDescription)
		{
			m_fIsSelected	= fIsSelected;
			m_fIsInstalled	= fIsInstalled;
			m_sName			= sName;
			m_sDescription	= sDescription;
		}



		public bool IsSelected
		{
			get
			{
				return m_fIsSelected;
			}
			set
			{
				m_fIsSelected = value;
				NotifyPropertyChanged("IsSelected");
			}
		}
		public bool IsInstalled
		{
			get
			{
				return m_fIsInstalled;
			}
			set
			{
				m_fIsInstalled = value;
				NotifyPropertyChanged("IsInstalled");
			}
		}
		public string Name
		{
			get
			{
				return m_sName;
			}
			set
			{
				m_sName = value;
				NotifyPropertyChanged("Name");
			}
		}
		public string Description
		{
			get
			{
				return m_sDescription;
			}
			set
			{
				m_sDescription = value;
				NotifyPropertyChanged("Description");
			}
		}

		private void NotifyPropertyChanged(string sName)
		{
			// Raising is skipped when no handler is attached, because invoking a null delegate
			// would throw.
			if (PropertyChanged != null)
				PropertyChanged(this, new PropertyChangedEventArgs(sName));
		}
	}
}
