/*
 * Base class that raises PropertyChanged with the given name when a subclass calls
 * NotifyPropertyChanged, and does nothing without subscribers.
 */
using System.ComponentModel;

namespace Solbetec.Helpers
{
	public class NotifyPropertyChangedAbstract : INotifyPropertyChanged
	{
		public event PropertyChangedEventHandler PropertyChanged;
		protected void NotifyPropertyChanged(string propertyName)
		{
			if (PropertyChanged != null)
			{
				PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
			}
		}
	}

}
