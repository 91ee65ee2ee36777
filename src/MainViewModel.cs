using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows;

namespace kuaishuo
{
    public class MainViewModel : INotifyPropertyChanged
    {
        public MainViewModel()
        {
            // Items is created once and never replaced, so bindings to it stay valid, and searches
            // refill it in place.
            this.Items = new ObservableCollection<ItemViewModel>();
        }

        /// <summary>
        /// A collection for ItemViewModel objects.
        /// </summary>
        public ObservableCollection<ItemViewModel> Items { get; private set; }

        private string _sampleProperty = "Sample Runtime Property Value";
        /// <summary>
        /// Sample ViewModel property; this property is used to configure the ViewModel when it runs.
        /// </summary>
        /// <returns></returns>
        public string SampleProperty
        {
            get
            {
                return _sampleProperty;
            }
            set
            {
                if (value != _sampleProperty)
                {
                    _sampleProperty = value;
                    NotifyPropertyChanged("SampleProperty");
                }
            }
        }

        /// <summary>
        /// Indicates whether the sample data has been loaded into the view model.
        /// </summary>
        public bool IsDataLoaded
        {
            get;
            private set;
        }

        /// <summary>
        /// Load some data.
        /// </summary>
        public void LoadData()
        {   
            // Marks the model as loaded without adding any items.
            IsDataLoaded = true;
        }

        /// <summary>
        /// records must not be null, yet search returns null for blank or unrecognised queries.
        /// Bound lists see one Clear and then one Add per record.
        /// </summary>
        public void LoadData(DictionaryEntry[] records)
        {
            Items.Clear();

            foreach(var record in records)
            {
                Items.Add(new ItemViewModel
                    {
                        LineOne = record.pinyin,
                        LineTwo = record.english,
                        LineThree = record.simplified,
                        Id = record.id
                    });
            }
            // Never set back to false.
            IsDataLoaded = true;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        private void NotifyPropertyChanged(String propertyName)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (null != handler)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
