using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;
using System.ComponentModel;
using System.Windows.Resources;
using System.IO.IsolatedStorage;
using Vici.CoolStorage;
using ICSharpCode.SharpZipLib.Zip;
using System.Net;
using System.Windows.Documents;

namespace kuaishuo
{
    public partial class MainPage : PhoneApplicationPage
    {
        // The file name and path for our dictionary (SQLite database file)
        public const string filename = "cedict_ts.db";
        public const string compressed = "cedict_ts.zip";
        // The dictionary database access class
        DictionaryDatabase dictionary = null;
        // Text to display in search box when it doesn't have focus
        string defaultText;
        MovingAverage moving;

        // Constructor
        public MainPage()
        {
            InitializeComponent();

            // Set the data context of the page to the view model
            DataContext = App.ViewModel;

            this.Loaded += new RoutedEventHandler(MainPage_Loaded);
        }

        // Load data for the ViewModel items
        private void MainPage_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                IsolatedStorageFile isolatedStorage = IsolatedStorageFile.GetUserStoreForApplication(); 
                // A missing database file means the dictionary was never downloaded; dictionary
                // stays null, and the search and selection handlers check for that.
                if (!isolatedStorage.FileExists(filename))
                {
                    // Pivot to the About pane so the dictionary can be downloaded
                    pivot.SelectedIndex = pivot.Items.IndexOf(AboutPane);
                }
                else
                {
                    // The dictionary is already present, so there is nothing to download.
                    DownloadButton.IsEnabled = false;
                    // Open connection to dictionary
                    dictionary = new DictionaryDatabase(filename);
                    LoadStats();
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
            // Runs even when opening the dictionary failed, so the view model is always loaded.
            if (!App.ViewModel.IsDataLoaded)
            {
                App.ViewModel.LoadData();
            }

        }

        #region Search

        protected override void OnOrientationChanged(OrientationChangedEventArgs e)
        {
            const int landscape_height = 267;
            const int portrait_height = 554;
            // Landscape is a flag shared by both landscape orientations, so the mask matches
            // either side.
            bool isLandscape = ((e.Orientation & PageOrientation.Landscape) == PageOrientation.Landscape);
            SearchResults.Height = isLandscape ? landscape_height : portrait_height;
            base.OnOrientationChanged(e);
        }

        private void SearchBox_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Enter)
            {
                // Check to see if we still haven't downloaded the database
                if (dictionary == null)
                {
                    // Pivot to the About pane
                    pivot.SelectedIndex = pivot.Items.IndexOf(AboutPane);
                    // Hide software keyboard by giving another control focus
                    bool WasEnabled = DownloadButton.IsEnabled;
                    // Focus() does nothing on a disabled control, so the button is enabled just
                    // long enough to take focus and hide the keyboard, then its earlier state is
                    // put back.
                    if (!WasEnabled) DownloadButton.IsEnabled = true;
                    DownloadButton.Focus();
                    if (!WasEnabled) DownloadButton.IsEnabled = false;
                }
                else
                {
                    // Search for the text entered in the search box
                    DictionaryEntry[] results = dictionary.search((sender as TextBox).Text);
                    // A null result leaves the previous results on screen.
                    if (results == null) return;
                    // If no results were returned, try the search again
                    if (results.Length == 0) results = dictionary.search((sender as TextBox).Text);
                    // Display the entries, if any in the ListBox
                    App.ViewModel.LoadData(results);
                    // Hide software keyboard by moving focus to the ListBox
                    SearchResults.Focus();
                }
            }
        }

        /// <summary>
        /// The first text seen on focus is kept as the placeholder and cleared only while it is
        /// unchanged.
        /// </summary>
        private void SearchBox_GotFocus(object sender, RoutedEventArgs e)
        {
            // Grab the default text value so next time it loses focus we can reset
            if (defaultText == null) defaultText = (sender as TextBox).Text;
            // Clear the text box if it contains the default text (i.e. we've not typed anything)
            if ((sender as TextBox).Text.Equals(defaultText)) { (sender as TextBox).Text = ""; }
        }

        /// <summary>
        /// An empty box gets the placeholder back when it loses focus.
        /// </summary>
        private void SearchBox_LostFocus(object sender, RoutedEventArgs e)
        {
            // If the search text is empty, reset it to the defaults text
            if ((sender as TextBox).Text.Equals(string.Empty)) (sender as TextBox).Text = defaultText;
        }

        private void SearchResults_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Reset value to not selected, so we can reselect the same entry
            if (SearchResults.SelectedIndex == -1) return; else SearchResults.SelectedIndex = -1;
            // Pivot to detailed results if we're not in offline mode
            if (dictionary == null) { pivot.SelectedIndex = pivot.Items.IndexOf(AboutPane); return; }
            else pivot.SelectedIndex = pivot.Items.IndexOf(DetailPane);
            // Get the database id of the selected item
            long id = (e.AddedItems[0] as ItemViewModel).Id;
            // Bind the detailed entry to the DetailPane
            DetailPane.DataContext = new EntryDetail(id, dictionary);
        }

        #endregion

        // Event handlers for returning from the Pivot Detail (back to Search) rather than
        // exiting the application at that point...
        // http://www.developer.nokia.com/Community/Wiki/Back_button_navigation_in_WP7_apps#Pivots
        protected override void OnBackKeyPress(System.ComponentModel.CancelEventArgs e)
        {
            if (pivot.SelectedIndex == pivot.Items.IndexOf(DetailPane))
            {
                // Cancelling here keeps the app open and returns to the Search pane instead of
                // leaving the page.
                e.Cancel = true;
                pivot.SelectedIndex = pivot.Items.IndexOf(SearchPane);
            }

            base.OnBackKeyPress(e);
        }

        #region Download

        private void DownloadButton_Click(object sender, RoutedEventArgs e)
        {
            DownloadProgressText.Text = "Starting download, please wait...";
            // The button stays disabled until the download fails or the unpack fails.
            DownloadButton.IsEnabled = false;
            // Calculate moving average to provide steady update of download rate
            moving = new MovingAverage(5);
            // Stop idle detection during download
            PhoneApplicationService.Current.UserIdleDetectionMode = IdleDetectionMode.Disabled;
            // Download the compressed dictionary file
            WebClient webClient = new WebClient();
            webClient.DownloadProgressChanged += new DownloadProgressChangedEventHandler(webClient_DownloadProgressChanged);
            webClient.OpenReadCompleted += new OpenReadCompletedEventHandler(webClient_OpenReadCompleted);
            webClient.OpenReadAsync(new Uri(@"http://downloads.example/" + compressed));
        }

        private void webClient_DownloadProgressChanged(object sender, DownloadProgressChangedEventArgs e)
        {
            try
            {
                // Track download speed
                moving.AddDataPoint(e.BytesReceived / 1024);
                float megabytesReceived = (float)e.BytesReceived / (1024*1024);
                float megabytesToReceive = (float)e.TotalBytesToReceive / (1024*1024);
                float speed = moving.Average();
                // Above 100 KB/s the rate is shown in MB/s; 2048 becomes 2.0MB/s.
                if (speed > 100)
                {
                    float speedmb = speed / 1024;
                    DownloadProgressText.Text = String.Format(
                        "Downloading {0}...{1}% ({2:f1}/{3:f1}MB at {4:f1}MB/s)",
                        compressed, e.ProgressPercentage, megabytesReceived, megabytesToReceive, speedmb);
                }
                else
                {
                    DownloadProgressText.Text = String.Format(
                        "Downloading {0}...{1}% ({2:f1}/{3:f1}MB at {4:f1}KB/s)",
                        compressed, e.ProgressPercentage, megabytesReceived, megabytesToReceive, speed);
                }
                if (DownloadProgress.Value <= DownloadProgress.Maximum)
                    DownloadProgress.Value = (e.ProgressPercentage / 2f);
            }
            catch (Exception ex)
            {
                // Any failure while updating progress ends the wait: the button and idle detection
                // come back so the user can try again.
                DownloadProgressText.Text = ex.Message;
                DownloadButton.IsEnabled = true;
                PhoneApplicationService.Current.UserIdleDetectionMode = IdleDetectionMode.Enabled;
            }
        }

        private void webClient_OpenReadCompleted(object sender, OpenReadCompletedEventArgs e)
        {
            try
            {
                // Spawn background thread to uncompress
                BackgroundWorker unzipper = new BackgroundWorker();
                unzipper.WorkerReportsProgress = true;
                unzipper.WorkerSupportsCancellation = false;
                unzipper.DoWork += new DoWorkEventHandler(unzip_DoWork);
                unzipper.ProgressChanged += new ProgressChangedEventHandler(unzip_ProgressChanged);
                unzipper.RunWorkerCompleted += new RunWorkerCompletedEventHandler(unzip_RunWorkerCompleted);
                // Reading e.Result throws if the download failed or was cancelled, so the catch
                // below also handles a failed download by re-enabling the button and idle
                // detection.
                unzipper.RunWorkerAsync(e.Result);
            }
            catch (Exception ex)
            {
                DownloadProgressText.Text = ex.Message;
                DownloadButton.IsEnabled = true;
                PhoneApplicationService.Current.UserIdleDetectionMode = IdleDetectionMode.Enabled;
            }
        }

        /// <summary>
        /// Runs on the worker thread, so it touches no controls; progress reaches the UI only
        /// through ReportProgress.
        /// </summary>
        private void unzip_DoWork(object sender, DoWorkEventArgs e)
        {
            BackgroundWorker backgroundWorker = sender as BackgroundWorker;
            IsolatedStorageFile isolatedStorage = IsolatedStorageFile.GetUserStoreForApplication();
            // FileMode.Create truncates any existing file, and the output is the dictionary file
            // itself; a failed unpack leaves a partial file that the completion handler deletes.
            using (IsolatedStorageFileStream output = new IsolatedStorageFileStream(filename, FileMode.Create, isolatedStorage))
            using (ZipInputStream stream = new ZipInputStream(e.Argument as System.IO.Stream))
            {
                // Only the first entry in the archive is read, and its size from the entry header
                // is the 100% mark.
                ZipEntry entry = stream.GetNextEntry();
                long size = entry.Size;
                long total = 0;
                // count starts as the 32 KB buffer size, then holds the bytes read on each pass.
                int count = 1024 * 32;
                byte[] buffer = new byte[count];
                while ((count = stream.Read(buffer, 0, buffer.Length)) > 0)
                {
                    output.Write(buffer, 0, count);
                    total += count;
                    // The float cast keeps the division from truncating to zero; 16384 of 32768
                    // bytes gives 100 * 0.5 = 50.
                    int progress = (int)(100 * (total / (float)size));
                    backgroundWorker.ReportProgress(progress);
                }
            }
        }

        private void unzip_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            DownloadProgressText.Text = string.Format("Decompressing {0}...{1}%", filename, e.ProgressPercentage);
            if (DownloadProgress.Value <= DownloadProgress.Maximum)
                DownloadProgress.Value = 50 + (e.ProgressPercentage / 2);
        }

        private void unzip_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // Idle detection is switched back on whether the unpack succeeded or failed.
            PhoneApplicationService.Current.UserIdleDetectionMode = IdleDetectionMode.Enabled;
            DownloadProgress.Value = 0;
            DownloadProgressText.Text = "";
            if (e.Error != null)
            {
                // Unpacking failed: show why, and remove the partial file so that it is not
                // opened as the dictionary and the download can be tried again
                DownloadProgressText.Text = e.Error.Message;
                DownloadButton.IsEnabled = true;
                IsolatedStorageFile isolatedStorage = IsolatedStorageFile.GetUserStoreForApplication();
                if (isolatedStorage.FileExists(filename)) isolatedStorage.DeleteFile(filename);
                return;
            }
            dictionary = new DictionaryDatabase(filename);
            LoadStats();
        }

        #endregion

        #region About

        private void LoadStats()
        {
            // Clearing Text also clears Inlines, so a second call, on page load or after a
            // download, does not append the stats twice.
            DictionaryInfo.Text = "";
            Run run = new Run();
            run.Text = "CC-CEDICT\n";
            run.FontWeight = FontWeights.Bold;
            DictionaryInfo.Inlines.Add(run);
            run = new Run();
            run.Text = "Community-maintained, free Chinese-English dictionary published by MDBG;" +
                " converted to SQLite for this application (by Sam Porter).\n\n";
            DictionaryInfo.Inlines.Add(run);
            run = new Run();
            run.Text = "Dictionary Statistics\n";
            run.FontWeight = FontWeights.Bold;
            DictionaryInfo.Inlines.Add(run);
            long records = dictionary.countRecords();
            long english = dictionary.countEnglish();
            long pinyin = dictionary.countPinyin();
            long hanzi = dictionary.countHanzi();
            run = new Run();
            // The unique search term total is the sum of the English, Pinyin and Hanzi counts.
            run.Text = string.Format("The dictionary contains {0} records, indexed by {1} unique search terms comprising:\n" +
                    "• {2} English words/phrases\n• {3} Pinyin syllable/tone combinations\n" +
                    "• {4} Chinese Hanzi (characters)", records, english + pinyin + hanzi, english, pinyin, hanzi);
            DictionaryInfo.Inlines.Add(run);
            run = new Run();
            run.Text = "\r\n\r\nFor more information about CC-CEDICT:\r\n" +
                "http://cc-cedict.org/wiki/\r\n\r\nSQLite database available from:\r\n" +
                "http://downloads.example/" + compressed;
            DictionaryInfo.Inlines.Add(run);
        }

        #endregion
    }
}
