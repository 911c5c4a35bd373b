/*
 * A Windows Forms editor that loads the FTP jobs through ConfigurationController, lets the user
 * add, remove and edit them, and writes the whole list back on Save. The constructor builds the
 * controls in tab order, fills the job list from the loaded jobs and shows the first one. Typed
 * values stay in the controls until StoreJob copies them into the job shown. ShowJob, AddJob and
 * SaveJobs call it first, and so does leaving the name box, so edits are kept when switching jobs
 * or saving. The _configurations list and the list box hold the same job objects, and AddJob and
 * RemoveJob keep the two in step.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using AutoFtp.Control;
using AutoFtp.Model;

namespace AutoFtp
{
    /// <summary>
    /// The job editor: the stored FTP jobs on the left, the fields of the chosen job on the right,
    /// Add and Remove below the list, and Save, which writes every job to Config.xml.
    /// </summary>
    public class ConfigurationForm : Form
    {
        /// <summary>
        /// The jobs that Save writes; the list box items are these same objects, so edits to one
        /// show in the other.
        /// </summary>
        private readonly List<FtpConfiguration> _configurations;
        private readonly ListBox _jobList = new ListBox { Location = new Point(10, 10), Size = new Size(180, 380) };
        private readonly Label _id = new Label();
        private readonly Label _status = new Label { Location = new Point(10, 430), Size = new Size(440, 20) };
        private readonly TextBox _name = new TextBox();
        private readonly TextBox _server = new TextBox();
        private readonly TextBox _port = new TextBox();
        private readonly TextBox _username = new TextBox();
        private readonly TextBox _password = new TextBox { PasswordChar = '*' };
        private readonly TextBox _remoteFolder = new TextBox();
        private readonly TextBox _localFolder = new TextBox();
        private readonly TextBox _archiveFolder = new TextBox();
        private readonly TextBox _errorFolder = new TextBox();
        private readonly TextBox _filter = new TextBox();
        private readonly ComboBox _operation = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList };
        private readonly CheckBox _usePassive = new CheckBox { Text = "Passive mode" };
        private readonly CheckBox _logEnabled = new CheckBox { Text = "Logging" };
        /// <summary>
        /// The controls added through AddField, which ShowJob enables or disables together.
        /// </summary>
        private readonly List<System.Windows.Forms.Control> _fields = new List<System.Windows.Forms.Control>();
        /// <summary>
        /// The job whose values the fields show and into which StoreJob writes; null when no job is
        /// shown.
        /// </summary>
        private FtpConfiguration _current;
        /// <summary>
        /// The next field row for AddField; each row is 29 pixels below the previous one.
        /// </summary>
        private int _row;
        /// <summary>
        /// Set while StoreJob puts a list item back, so the selection handler does not call ShowJob
        /// in the middle of storing.
        /// </summary>
        private bool _refreshing;

        public ConfigurationForm()
        {
            Text = "AutoFtp jobs";
            ClientSize = new Size(570, 460);
            // Loaded before the controls are built, because the job list is filled from it below.
            _configurations = LoadConfigurations();

            Add(_jobList);
            AddButton("&Add", new Point(10, 395), (s, e) => AddJob());
            AddButton("&Remove", new Point(100, 395), (s, e) => RemoveJob());
            AddField("Id", _id);
            AddField("Name", _name);
            AddField("Server", _server);
            AddField("Port", _port);
            AddField("Username", _username);
            AddField("Password", _password);
            AddField("Remote folder", _remoteFolder);
            AddField("Local folder", _localFolder);
            AddField("Archive folder", _archiveFolder);
            AddField("Error folder", _errorFolder);
            AddField("Filter", _filter);
            AddField("Operation", _operation);
            AddField(string.Empty, _usePassive);
            AddField(string.Empty, _logEnabled);
            AddButton("&Save", new Point(480, 425), (s, e) => SaveJobs());
            Add(_status);

            // The box holds the enum values themselves, so StoreJob can cast SelectedItem back to
            // OperationType.
            _operation.Items.AddRange(Enum.GetValues(typeof(OperationType)).Cast<object>().ToArray());
            _jobList.Items.AddRange(_configurations.Cast<object>().ToArray());
            _jobList.SelectedIndexChanged += (s, e) =>
            {
                if (!_refreshing)
                    ShowJob(_jobList.SelectedItem as FtpConfiguration);
            };
            // The list shows the new name once the name box is left.
            _name.Leave += (s, e) => StoreJob();
            // Selecting index 0 raises SelectedIndexChanged, which shows the first job; with no
            // jobs, ShowJob(null) disables the fields instead.
            if (_jobList.Items.Count > 0)
                _jobList.SelectedIndex = 0;
            else
                ShowJob(null);
        }

        /// <summary>
        /// The stored jobs; none when Config.xml is not there yet. Other load errors are shown, and
        /// the editor starts empty.
        /// </summary>
        private static List<FtpConfiguration> LoadConfigurations()
        {
            try
            {
                // OfType keeps only the entries that are FtpConfiguration and drops any other
                // kind.
                return ConfigurationController.GetConfigurations().OfType<FtpConfiguration>().ToList();
            }
            catch (FileNotFoundException)
            {
                return new List<FtpConfiguration>();
            }
            catch (Exception ex)
            {
                MessageBox.Show("Config.xml could not be read; saving will replace it.\n" + ex.Message, "AutoFtp");
                return new List<FtpConfiguration>();
            }
        }

        private void Add(System.Windows.Forms.Control control)
        {
            // The tab order follows the order of adding, so Tab moves through buttons and fields
            // as the constructor adds them.
            control.TabIndex = Controls.Count;
            Controls.Add(control);
        }

        private void AddButton(string text, Point location, EventHandler click)
        {
            var button = new Button { Text = text, Location = location, Size = new Size(85, 25) };
            button.Click += click;
            Add(button);
        }

        private void AddField(string caption, System.Windows.Forms.Control control)
        {
            // Example: the first field (Id) is at top 10, and the fourth (Port) is at 10 + 3 × 29
            // = 97; its label sits 3 pixels lower to line up with the box.
            var top = 10 + _row++ * 29;
            Add(new Label { Text = caption, Location = new Point(200, top + 3), Size = new Size(110, 20) });
            control.Location = new Point(315, top);
            control.Size = new Size(245, 22);
            if (control is TextBox box)
                box.Enter += (s, e) => box.SelectAll();
            Add(control);
            _fields.Add(control);
        }

        private void AddJob()
        {
            // Stores the job shown before the new one is selected, since selecting it replaces
            // _current.
            StoreJob();
            var configuration = new FtpConfiguration(ConfigurationController.GetNextConfigurationId(_configurations));
            _configurations.Add(configuration);
            _jobList.Items.Add(configuration);
            // This raises SelectedIndexChanged, which calls ShowJob and so fills the fields from
            // the new job.
            _jobList.SelectedItem = configuration;
            _name.Focus();
        }

        private void RemoveJob()
        {
            if (_current == null)
                return;
            _configurations.Remove(_current);
            var removed = _current;
            // Cleared before the item leaves the list, so the ShowJob raised by the selection
            // change does not store the fields into the removed job.
            _current = null;
            _jobList.Items.Remove(removed);
            if (_jobList.Items.Count > 0)
                _jobList.SelectedIndex = 0;
            else
                ShowJob(null);
        }

        private void SaveJobs()
        {
            // Copies the fields of the job shown first, so its unsaved edits are written too.
            StoreJob();
            try
            {
                ConfigurationController.SaveConfigurations(_configurations);
                _status.Text = string.Format("Saved {0} job(s) to Config.xml", _configurations.Count);
                // The status text that was just shown is also written to the log.
                LogController.WriteDefaultLogEntry(_status.Text);
            }
            catch (Exception ex)
            {
                MessageBox.Show("Config.xml could not be saved.\n" + ex.Message, "AutoFtp");
            }
        }

        /// <summary>
        /// Keeps the fields of the job shown so far, then shows the given one (none: fields off).
        /// </summary>
        private void ShowJob(FtpConfiguration configuration)
        {
            // Runs while _current is still the previous job, so its edits are kept before the
            // fields are overwritten.
            StoreJob();
            _current = configuration;
            // With no job, every field is disabled and keeps its last text; nothing is cleared.
            _fields.ForEach(x => x.Enabled = configuration != null);
            if (configuration == null)
                return;

            _id.Text = configuration.Id.ToString();
            _name.Text = configuration.Name;
            _server.Text = configuration.Server;
            _port.Text = configuration.Port.ToString();
            _username.Text = configuration.Username;
            _password.Text = configuration.Password;
            _remoteFolder.Text = configuration.RemoteFolder;
            _localFolder.Text = configuration.LocalFolder;
            _archiveFolder.Text = configuration.UploadArchiveFolder;
            _errorFolder.Text = configuration.UploadErrorFolder;
            _filter.Text = configuration.Filter;
            _operation.SelectedItem = configuration.Operation;
            _usePassive.Checked = configuration.UsePassive;
            _logEnabled.Checked = configuration.LogEnabled;
        }

        /// <summary>
        /// Copies the fields into the job shown; a port that is not a number is left as it was.
        /// </summary>
        private void StoreJob()
        {
            if (_current == null)
                return;

            _current.Name = _name.Text;
            _current.Server = _server.Text;
            int port;
            // Example: "21" sets the port to 21, while "" or "ftp" keep the earlier port.
            if (int.TryParse(_port.Text, out port))
                _current.Port = port;
            _current.Username = _username.Text;
            _current.Password = _password.Text;
            _current.RemoteFolder = _remoteFolder.Text;
            _current.LocalFolder = _localFolder.Text;
            _current.UploadArchiveFolder = _archiveFolder.Text;
            _current.UploadErrorFolder = _errorFolder.Text;
            _current.Filter = _filter.Text;
            _current.Operation = (OperationType)_operation.SelectedItem;
            _current.UsePassive = _usePassive.Checked;
            _current.LogEnabled = _logEnabled.Checked;

            // The list shows the name: put the item back so it is drawn anew.
            var index = _jobList.Items.IndexOf(_current);
            // The index is negative when _current is no longer in the list, and then there is
            // nothing to redraw.
            if (index < 0)
                return;
            _refreshing = true;
            _jobList.Items[index] = _current;
            _refreshing = false;
        }
    }
}
