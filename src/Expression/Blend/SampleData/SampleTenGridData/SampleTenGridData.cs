using System.ComponentModel;

namespace Expression.Blend.SampleData.SampleTenGridData
{
	// To significantly reduce the sample data footprint in your production application, you can set
	// the DISABLE_SAMPLE_DATA conditional compilation constant and disable sample data at runtime.
	#if DISABLE_SAMPLE_DATA
	#else // DISABLE_SAMPLE_DATA

	public class SampleTenGridData : INotifyPropertyChanged
	{
		public SampleTenGridData()
		{
			try
			{
				System.Uri resourceUri = new System.Uri("/Microsoft.Xbox.Sample.Controls;component/SampleData/SampleTenGridData/SampleTenGridData.xaml", System.UriKind.Relative);
				if (System.Windows.Application.GetResourceStream(resourceUri) != null)
					System.Windows.Application.LoadComponent(this, resourceUri);
			}
			catch (System.Exception)
			{
			}
		}

		private ItemCollection _Collection = new ItemCollection();

		public ItemCollection Collection
		{
			get
			{
				return this._Collection;
			}
		}

		#region INotifyPropertyChanged Members

		public event PropertyChangedEventHandler PropertyChanged;

		protected virtual void OnPropertyChanged(string propertyName)
		{
			if (this.PropertyChanged != null)
				this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
		}

		#endregion
	}

	public class Item : INotifyPropertyChanged
	{
		private string _SomeText;

		public string SomeText
		{
			get
			{
				return this._SomeText;
			}
			set
			{
				if (this._SomeText != value)
				{
					this._SomeText = value;
					this.OnPropertyChanged("SomeText");
				}
			}
		}

		private System.Windows.Media.ImageSource _ImageUrl;

		public System.Windows.Media.ImageSource ImageUrl
		{
			get
			{
				return this._ImageUrl;
			}
			set
			{
				if (this._ImageUrl != value)
				{
					this._ImageUrl = value;
					this.OnPropertyChanged("ImageUrl");
				}
			}
		}

		public Item()
		{
			this.SomeText = string.Empty;
		}

		#region INotifyPropertyChanged Members

		public event PropertyChangedEventHandler PropertyChanged;

		protected virtual void OnPropertyChanged(string propertyName)
		{
			if (this.PropertyChanged != null)
				this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
		}

		#endregion
	}

	public class ItemCollection : System.Collections.ObjectModel.ObservableCollection<Item>
	{
	}

	#endif // DISABLE_SAMPLE_DATA
}
