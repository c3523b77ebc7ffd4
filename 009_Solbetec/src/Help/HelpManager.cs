using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;

namespace Solbetec.Help {

    /// <summary>
    /// This object handles the information about the help viewer. This includes a list of help topics and 
    /// which control should get those topics.
    /// </summary>
    public abstract class HelpManager : IDisposable {
        private HelpProvider _helpProvider;
        private HelpViewerServer _helpViewer;
        private Dictionary<string, string> _availableTopics = new Dictionary<string, string>();

        /// <summary>
        /// Builds a help information object that collects the .html help pages in a folder and connects them to the help viewer.
        /// </summary>
        /// <param name="folder">Folder that holds the .html help pages.</param>
        /// <param name="homePage">Name of the help topic to use as the home page of the help viewer.</param>
        protected HelpManager(string folder, string homePage) {
            _helpViewer = new HelpViewerServer();
            _helpProvider = new HelpProvider();

            SetAvailableHelpTopics(folder);

            string helpFile;
            // The home page is matched case-insensitively; when no file has that topic, Homepage
            // is left unset.
            if (_availableTopics.TryGetValue(homePage.ToLower(), out helpFile))
                _helpViewer.Homepage = helpFile;
        }

        /// <summary>
        /// Clears up the help viewer wrapper.
        /// </summary>
        protected virtual void Dispose(bool disposing) {
            // Closes the viewer client before disposing the help provider; both happen only when
            // disposing is true.
            if (disposing) {
                _helpViewer.CloseClient();
                //Free other state (managed objects).
                if (_helpProvider != null) _helpProvider.Dispose();
            }
        }

        /// <summary>
        /// Clears up the help viewer wrapper.
        /// </summary>
        public void Dispose() {
            Dispose(true);
            // Use SupressFinalize in case a subclass 
            // of this type implements a finalizer.
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Closes out the help viewer.
        /// </summary>
        public void Close() {
            _helpViewer.CloseClient();
        }

        /// <summary>
        /// Sets the help topic for a control
        /// </summary>
        /// <param name="control">Control that should get the given help topic.</param>
        /// <param name="helpTopic">Help topic to show when the user asks for help for a control.</param>
        public void SetHelpTopic(Control control, string helpTopic) {
            // Removing first keeps repeated calls from attaching the handler twice; removing a
            // handler that was never added does nothing.
            control.HelpRequested -= OnControl_HelpRequested;
            _helpProvider.SetHelpNavigator(control, HelpNavigator.Topic);
            _helpProvider.SetHelpKeyword(control, helpTopic);
            control.HelpRequested += OnControl_HelpRequested;

            GetHelpTopicHtml(control);
        }

        /// <summary>
        /// Show the help topic if someone presses the help button for a control.
        /// </summary>
        private void OnControl_HelpRequested(object sender, HelpEventArgs hlpevent) {
            ShowHelp(sender);
        }

        /// <summary>
        /// Shows the help topic for a control.
        /// </summary>
        /// <param name="sender">Control to show the help for.</param>
        public virtual void ShowHelp(object sender) {
            // Accepts a control, resolved through its help keyword, or a topic string; senders of
            // any other type show nothing.
            if (sender is Control)
                _helpViewer.ShowHelp(GetHelpTopicHtml(sender as Control));
            else if (sender is string)
                _helpViewer.ShowHelp(GetHelpTopicHtml(sender as string));
        }

        /// <summary>
        /// Gets the name of the help topic for a control.
        /// </summary>
        /// <param name="control">Name of the help topic that is connected with this control.</param>
        public string GetHelpTopic(Control control) {
            return _helpProvider.GetHelpKeyword(control);
        }

        /// <summary>
        /// Checks the folder for help topics and finds all the available help topic files.
        /// </summary>
        private void SetAvailableHelpTopics(string folder) {
            _availableTopics.Clear();

            if (Directory.Exists(folder)) {
                // Only .html files directly in the folder are scanned. A file whose topic is
                // already taken makes Add throw and is skipped, so the first file enumerated keeps
                // that topic.
                foreach (var htmlPage in Directory.EnumerateFiles(folder, "*.html")) {
                    try {
                        var topic = GetTopicFromHtml(htmlPage);
                        // Keys are lower-cased so every lookup ignores case.
                        _availableTopics.Add(topic.ToLower(), htmlPage);
                    } catch (Exception) {
                    }
                }
            }
        }

        /// <summary>
        /// Gets the help topic name from the html page name. The help topic name is defined as the file name before the first underscore,
        /// with dashes replaced by spaces.
        /// </summary>
        /// <param name="htmlPage">file name for a .html help page.</param>
        /// <returns>Topic from the HTML file.</returns>
        static string GetTopicFromHtml(string htmlPage) {
            string page = Path.GetFileNameWithoutExtension(htmlPage);
            int index = page.IndexOf('_');
            int length = page.Length;
            int result = 0;
            // The name must be topic, underscore, then at least six characters that parse as an
            // Int32. Example: "Getting-Started_100200" gives index 15 and length 22; 22 - 15 = 7 >
            // 6, so the topic is "Getting Started".
            if (((length - index) > 6) && Int32.TryParse(page.Substring(index + 1), out result)) {
                var topic = page.Substring(0, index);
                return topic.Replace('-', ' ');
            }
            return string.Empty;
        }

        /// <summary>
        /// Gets the fully qualified file name for the .html help page for a control.
        /// </summary>
        /// <param name="control">Control to get the help page for.</param>
        /// <returns>Fully qualified file name for the .html page.</returns>
        protected string GetHelpTopicHtml(Control control) {
            var helpTopic = _helpProvider.GetHelpKeyword(control);
            return GetHelpTopicHtml(helpTopic);
        }

        /// <summary>
        /// Gets the fully qualified file name for the .html help page for the given help topic.
        /// </summary>
        /// <param name="helpTopic">Help topic to get the html file name for.</param>
        /// <returns>Fully qualified file name for the .html page.</returns>
        protected string GetHelpTopicHtml(string helpTopic) {
            string page;
            // A topic with no file returns an empty string, which ShowHelp passes on to the viewer
            // as it is.
            if (_availableTopics.TryGetValue(helpTopic.ToLower(), out page)) {
                return page;
            }
            return string.Empty;
        }
    }
}
