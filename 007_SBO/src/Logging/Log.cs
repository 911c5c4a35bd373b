using System;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;
using System.Xml;
using System.Threading;
using System.Text;
using SBO.AddonLogic.Control;

namespace SBO.Logging
{
  #region Log Class

  /// <summary>
  /// Ideas collected from System.Diagnostics.EventLog. Idea is to make free from OS (i.e. C# Express compatible).
  /// </summary>
  public class Log
  {
    #region Constants, static

    static readonly string DefaultLogPath;

    #endregion

    #region Fields

    static Log _defaultLog;

    bool _errorFailSafe;

    readonly string _path;
    string _source;
    string _user;
    string _database;
    int _autoArchiveMaxLimit;

    private bool? _isExtendedStartupDebuggingEnabled;
    private bool? _isExtendedBusinessLogicDebuggingEnabled;

    private readonly Stopwatch _extendedLoggingStopwatch;

    #endregion

    #region Constructors

    #region Constructors overloads
    public Log(string name, string path, string source) : this(name, path, source, string.Empty, string.Empty) {}
    #endregion

    /// <summary>
    /// Creates a new instance of the Logging.Log class.
    /// </summary>
    /// <param name="name">Log name.</param>
    /// <param name="path">Log path.</param>
    /// <param name="source">Log source.</param>
    public Log(string name, string path, string source, string database, string user)
    {
      _extendedLoggingStopwatch = new Stopwatch();
      Name = name;
      _path = path;
      _source = source;
      _user = user;
      _database = database;
      _autoArchiveMaxLimit = 1000; // set limit
    }


    #endregion

    #region Properties, non-static
    /// <summary>
    /// Integer representing maximum size of eventlog collection before a new log-file is created to prevent heavy xml reader. Default is at least 1000.
    /// </summary>
    public int AutoArchiveMaxLimit
    {
      get { return _autoArchiveMaxLimit; }
      // Values of 3 or less are rejected. The header plus the audit entries written during archive
      // would otherwise hit the limit again immediately.
      set { if (value <= 3) throw new LogException("AutoArchiveMaxLimit cannot be below 4"); _autoArchiveMaxLimit = value; }
    }

    /// <summary>
    /// Gets or sets the name of the log file.
    /// </summary>
    public string Name { get; set; }

    public string Path
    {
      get { return _path; }
    }

    public string Source
    {
      get { return _source; }
      set { _source = value; }
    }

    public string Database
    {
      get { return _database; }
      set { _database = value; }
    }

    public string User
    {
      get { return _user; }
      set { _user = value; }
    }

    #endregion

    #region Methods, non-static

    /// <summary>
    /// Removes all entries from the log-file (en empty log-file still has an inital header-entry).
    /// </summary>
    public void Clear()
    {
      // delete the file
      File.Delete(Path);

      // initialize log-file again
      InitializeLog();
    }

    public string Archive()
    {
      // archive
      string NewFileName = ArchiveFile();

      // wait a sec for file issues
      Thread.Sleep(100);

      // initialize log-file again
      InitializeLog();

      // log
      WriteEntry("Previous log file is now archived to " + NewFileName);

      return NewFileName;
    }

    public void WriteEntry(string message)
    {
      WriteEntry(message, LogEntryType.Information, 0, 0);
    }

    public void WriteEntry(string message, LogEntryType type)
    {
      WriteEntry(message, type, 0, 0);
    }

    public void WriteEntry(string message, LogEntryType type, int eventId)
    {
      WriteEntry(message, type, eventId, 0);
    }

    public void WriteEntry(string message, LogEntryType type, int eventId, int category)
    {
      // lock to prevent any parallel calls
      lock (this)
      {
        // Every exception, including the rethrown XmlException from the third save, ends up in the
        // recovery block below. WriteEntry therefore does not throw to callers.
        try
        {
          // initialize log
          InitializeLog();

          // create current date
          DateTime now = DateTime.Now;

          // load document
          XmlDocument ReadXmlDocument = new XmlDocument();
          ReadXmlDocument.Load(Path);

          // check number of entries
          XmlNodeList AllNodes = ReadXmlDocument.GetElementsByTagName("Event");

          // check for data integrity
          if (AllNodes.Count >= _autoArchiveMaxLimit && _autoArchiveMaxLimit > 0)
          {
            // Archive moves the full file aside and starts a new one. The following two writes
            // then go into that new file, so the notice comes before the original message.
            Archive();
            WriteEntry("Auto-Archive due to over " + _autoArchiveMaxLimit + " entries. Please see previous log", LogEntryType.Information);
            // Re-entry runs after Archive has started a fresh file that holds only the header and
            // a few entries, so the count check passes and the recursion ends after one more
            // level.
            WriteEntry(message, type, eventId, category);
            return;
          }

          // create XML structure
          XmlAttribute xmlDate = ReadXmlDocument.CreateAttribute("Date");
          xmlDate.Value = now.ToString("yyyy-MM-dd");
          XmlAttribute xmlTime = ReadXmlDocument.CreateAttribute("Time");
          xmlTime.Value = now.ToString("HH:mm");
          XmlAttribute xmlType = ReadXmlDocument.CreateAttribute("Type");
          xmlType.Value = type.ToString();
          XmlAttribute xmlSource = ReadXmlDocument.CreateAttribute("Source");
          xmlSource.Value = _source;
          XmlAttribute xmlEventId = ReadXmlDocument.CreateAttribute("EventId");
          xmlEventId.Value = eventId.ToString();
          XmlAttribute xmlCategory = ReadXmlDocument.CreateAttribute("Category");
          xmlCategory.Value = category.ToString();
          XmlAttribute xmlUser = ReadXmlDocument.CreateAttribute("User");
          xmlUser.Value = _user;
          XmlAttribute xmlDatabase = ReadXmlDocument.CreateAttribute("Database");
          xmlDatabase.Value = _database;


          XmlElement xmlEventNode = ReadXmlDocument.CreateElement("Event");
          XmlElement xmlMessageNode = ReadXmlDocument.CreateElement("Message");
          XmlCDataSection xmlMessage = ReadXmlDocument.CreateCDataSection(message);
          xmlEventNode.Attributes.Append(xmlDate);
          xmlEventNode.Attributes.Append(xmlTime);
          xmlEventNode.Attributes.Append(xmlType);
          xmlEventNode.Attributes.Append(xmlSource);
          xmlEventNode.Attributes.Append(xmlEventId);
          xmlEventNode.Attributes.Append(xmlCategory);
          xmlEventNode.Attributes.Append(xmlDatabase);
          xmlEventNode.Attributes.Append(xmlUser);
          xmlMessageNode.AppendChild(xmlMessage);
          xmlEventNode.AppendChild(xmlMessageNode);
          if (ReadXmlDocument.DocumentElement != null)
          {
            ReadXmlDocument.DocumentElement.AppendChild(xmlEventNode);
          }


          // write to log-file
          try
          {
            // maybe when parallel COM-AddOns are being used there might be lock issues
            ReadXmlDocument.Save(Path);
          }
          catch
          {
            // wait a big and retry
            Thread.Sleep(100);
            // errors here will be catch in generic catch
            try
            {
              ReadXmlDocument.Save(Path);
            }
            catch
            {
              // wait a big and retry
              Thread.Sleep(100);
              // errors here will be catch in generic catch
              try
              {
                ReadXmlDocument.Save(Path);
              }
              catch (XmlException xmlex)
              {
                // change of exception
                throw new XmlException("Unable to write to log: " + xmlex.Message);
              }
            }
          }
        }
        catch (Exception ex)
        {
          // _errorFailSafe stops the recovery write from recursing if it also fails. A second
          // failure inside recovery is swallowed, so the original message and the recovery notice
          // are both lost.
          if (!_errorFailSafe)
          {
            _errorFailSafe = true;
            try
            {
              // The damaged file is renamed, not deleted, so its contents survive for inspection.
              // The message that caused the failure is dropped, as the recovery entry says.
              string ArchivedFile = ArchiveFile();
              InitializeLog();
              WriteEntry("Previous log file was damaged (" + ex + ")." + Environment.NewLine + "A copy of the file was taken (" + ArchivedFile + "), and this new log-file was created. Please note that the event that caused the error was not written to the eventlog.");
            }
            catch
            {
              // recovery failed as well; the entry is dropped
            }
            finally
            {
              _errorFailSafe = false;
            }
          }
        }
      }
    }

    /// <summary>
    /// Write log entry to log only if file option for extended logging is set.
    /// Category will be used to enable categorized options (i.e. business logic log only or startup log only).
    /// </summary>
    public void WriteExtendedEntry(string message, ExtendedLogCategory extendedLogCategory = ExtendedLogCategory.BusinessLogic)
    {
      if (!_isExtendedStartupDebuggingEnabled.HasValue)
      {
        // The marker file is checked once per Log instance and cached, so creating or removing it
        // takes effect only in a new instance or after a restart.
        _isExtendedStartupDebuggingEnabled = new FileOptionController(FileType.ExtendedLogStartup).IsFilePresent(default(FileLocation));

        // Startup logging requires clean log
        if (_isExtendedStartupDebuggingEnabled.Value && extendedLogCategory == ExtendedLogCategory.Startup)
        {
          Archive();
          // int.MaxValue effectively turns auto-archive off so that one startup trace stays in a
          // single file.
          AutoArchiveMaxLimit = int.MaxValue;
        }
      }

      if (!_isExtendedBusinessLogicDebuggingEnabled.HasValue)
      {
        _isExtendedBusinessLogicDebuggingEnabled = new FileOptionController(FileType.ExtendedLogBusinessLogic).IsFilePresent(default(FileLocation));
      }

      bool writeEntry = false;

      switch (extendedLogCategory)
      {
        case ExtendedLogCategory.Startup:
          writeEntry = _isExtendedStartupDebuggingEnabled.Value;
          break;
        case ExtendedLogCategory.BusinessLogic:
          writeEntry = _isExtendedBusinessLogicDebuggingEnabled.Value;
          break;
      }

      if (writeEntry)
      {
        // start if it's not
        if (!_extendedLoggingStopwatch.IsRunning)
        {
          _extendedLoggingStopwatch.Start();
        }

        // if elapsed time is > 0 we write it to the entry to track time between logging calls
        long elapsedMs = _extendedLoggingStopwatch.ElapsedMilliseconds;
        if (elapsedMs > 0)
        {
          message += " (" + elapsedMs + " ms)";
        }

        WriteEntry(message, LogEntryType.Information, 0, (int)extendedLogCategory);

        // reset timer and start again
        _extendedLoggingStopwatch.Reset();
        _extendedLoggingStopwatch.Start();
      }
    }

    private string ArchiveFile()
    {
      // get path
      string PathDirectory = System.IO.Path.GetDirectoryName(Path);
      // test for null (file has no path, but assumed filename)
      if (!string.IsNullOrEmpty(PathDirectory))
      {
        // append directory separator
        PathDirectory += @"\";
      }

      // build file name
      string CurrentFileName = System.IO.Path.GetFileNameWithoutExtension(Path);
      string CurrentExtension = System.IO.Path.GetExtension(Path);
      // The timestamp has millisecond precision, e.g. "EventLog.20240131-142502-123.xml". Two
      // archives within the same millisecond would collide, and File.Move would then throw.
      string NewFileName = PathDirectory + CurrentFileName + "." + DateTime.Now.ToString("yyyyMMdd-HHmmss-fff") + CurrentExtension;

      // check existence and rename
      if (File.Exists(Path))
      {
        File.Move(Path, NewFileName);
      }

      // pass back
      return NewFileName;
    }

    #region InitializeLog
    /// <summary>
    /// Opens the log-file (or create a new log-file if it's not already present).
    /// </summary>
    private void InitializeLog()
    {
      string TempPath = Path;

      // check path exists, if not then create
      string PathDirectory = System.IO.Path.GetDirectoryName(TempPath);
      // test for empty or
      if (PathDirectory != null && (!Directory.Exists(PathDirectory) && PathDirectory != string.Empty))
      {
        // needs recursive catch?!
        Directory.CreateDirectory(PathDirectory);
      }

      // check if file is already created (if created, go out from method)
      if (File.Exists(TempPath)) return;

      // create new structure - NOT FOR HUMAN READING
      XmlTextWriter x = new XmlTextWriter(TempPath, System.Text.Encoding.UTF8);
      x.WriteStartDocument();
      x.WriteStartElement("Events");
      x.WriteAttributeString("LogName", Name);
      x.WriteEndDocument();
      x.Close();

      // audit log
      WriteEntry("Log-file created");
    }
    #endregion

    #region GetEntries
    /// <summary>
    /// Gets all log entries in the log-file.
    /// </summary>
    public LogEntryCollection GetEntries()
    {
      // initialize log
      InitializeLog();

      // create a new LogEntryCollection collection to hold entries
      LogEntryCollection logEntries = new LogEntryCollection();

      // create a new XmlDocument and load the XML to it
      XmlDocument BaseXmlDocument = new XmlDocument();
      BaseXmlDocument.Load(Path);

      // get each single log-entry
      XmlNodeList eventNodes = BaseXmlDocument.GetElementsByTagName("Event");
      for (int number = 0; number < eventNodes.Count; number++)
      {
        // get node
        XmlNode node = eventNodes[number];

        // get event message
        string message = node.InnerText;

        // read attribute values
        string date = string.Empty;
        string time = string.Empty;
        string source = string.Empty;
        string type = string.Empty;
        string user = string.Empty;
        string database = string.Empty;
        int eventId = 0;
        int category = 0;

        // loop through attributes
        if (node.Attributes != null) for (int i = 0; i < node.Attributes.Count; i++)
        {
          // set current name
          string currentName = node.Attributes[i].Name;

          // switch for more properties
          switch (currentName)
          {
            case "Date":
              // "+=" on an empty start is the same as assignment for a single attribute. If an
              // attribute were repeated, the values would be joined and the parse would fail.
              date += node.Attributes[i].Value;
              break;
            case "Time":
              time += node.Attributes[i].Value;
              break;
            case "Source":
              source = node.Attributes[i].Value;
              break;
            case "Type":
              type = node.Attributes[i].Value;
              break;
            case "EventId":
              int.TryParse(node.Attributes[i].Value, out eventId);
              break;
            case "Category":
              int.TryParse(node.Attributes[i].Value, out category);
              break;
            case "User":
              user = node.Attributes[i].Value;
              break;
            case "Database":
              database = node.Attributes[i].Value;
              break;
          }
        }

        // create new log entry from values
        // parse date
        DateTime dt;
        // Time is stored only to the minute, so entries within the same minute compare equal on
        // DateTime and fall back to Id for ordering. A failed parse leaves dt as
        // DateTime.MinValue.
        DateTime.TryParseExact(date + time, "yyyy-MM-ddHH:mm", System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out dt);

        // parse type
        LogEntryType logEntryType = LogEntryType.Unknown;
        // IsDefined is case-sensitive, so the ignoreCase flag on Parse never matters here.
        // Unrecognized or missing types become Unknown.
        if(Enum.IsDefined(typeof( LogEntryType ), type ))
        {
          logEntryType = (LogEntryType)Enum.Parse(typeof(LogEntryType), type, true);
        }

        // Id is the node's position in the file, assigned before sorting, so it stays stable as an
        // identifier for that read.
        LogEntry logEntry = new LogEntry(number, dt, source, message, logEntryType, eventId, category, user, database);
        logEntries.InnerList.Add(logEntry);
      }

      // sort values
      logEntries.InnerList.Sort();

      // pass back
      return logEntries;
    }
    #endregion

    #region GetEntries overrides
    /// <summary>
    /// Gets log entries that matches a certain filter.
    /// </summary>
    /// <param name="filter">The filter to use on the log entries (of type Filtering.LogFilter).</param>
    /// <returns>Filtered loginEntries</returns>
    public LogEntryCollection GetEntries(LogFilter filter)
    {
      // get all entries
      LogEntryCollection log = GetEntries();

      // a new collection with filtered log-entries
      LogEntryCollection filteredLog = new LogEntryCollection();

      for (int i = 0; i < log.Count; i++)
      {
        LogEntry entry = log[i];

        // check date first
        if (filter.Date != DateTime.MinValue)
        {
          if (entry.DateTime.Date != filter.Date.Date)
          {
            continue;
          }
        }

        // check user next
        if (filter.User != string.Empty)
        {
          // check for entry having no user
          if (entry.User == string.Empty)
          {
            // evaluate for checking include-none option
            if (!filter.IncludeNoValueUserEntries)
            {
              continue;
            }
          }
          else
          {
            if (entry.User != filter.User)
            {
              continue;
            }
          }
        }

        // check database next
        if (filter.Database != string.Empty)
        {
          // check for entry having no database
          if (entry.Database == string.Empty)
          {
            // evaluate for checking include-none option
            if (!filter.IncludeNoValueDatabaseEntries)
            {
              continue;
            }
          }
          else
          {
            if (entry.Database != filter.Database)
            {
              continue;
            }
          }
        }

        // check source next
        if (filter.Source != string.Empty)
        {
          // check for entry having no source
          if (entry.Source == string.Empty)
          {
            // evaluate for checking include-none option
            if (!filter.IncludeNoValueSourceEntries)
            {
              continue;
            }
          }
          else
          {
            if (entry.Source != filter.Source)
            {
              continue;
            }
          }
        }

        // check category and eventId
        if (filter.Category == -1 || entry.Category == filter.Category)
        {
          if (filter.EventId == -1 || entry.EventId == filter.EventId)
          {
            // both loops passed, now we must check for the type
            switch (entry.Type)
            {
              case LogEntryType.Error:
                if (!filter.IncludeEventTypeError) continue;
                filteredLog.InnerList.Add(entry);
                break;
              case LogEntryType.Information:
                if (!filter.IncludeEventTypeInformation) continue;
                filteredLog.InnerList.Add(entry);
                break;
              case LogEntryType.Warning:
                if (!filter.IncludeEventTypeWarning) continue;
                filteredLog.InnerList.Add(entry);
                break;
              case LogEntryType.Unknown:
                if (!filter.IncludeEventTypeUnknown) continue;
                filteredLog.InnerList.Add(entry);
                break;
              // LogEntryType values not listed above are always included, because no filter flag
              // applies to them.
              default:
                filteredLog.InnerList.Add(entry);
                break;
            }
          }
        }
      }

      // pass back
      return filteredLog;
    }
    #endregion

    #endregion

    #region Properties, static

    public static Log DefaultLog
    {
      // The default log is created lazily on first use. This is not thread-safe, so concurrent
      // first calls may create two instances, each with its own lock.
      get { return _defaultLog = _defaultLog ?? new Log("EventLog", DefaultLogPath, "Application"); }
      set { _defaultLog = value; }
    }
    #endregion

    #region Methods, static

    #region WriteDefaultLogEntry
    /// <summary>
    /// Opens the default event log and writes a message to it. Type of event log entry: Information. Cannot be NULL or empty (no exception will be thrown).
    /// </summary>
    /// <param name="message">Entry message.</param>
    public static void WriteDefaultLogEntry(string message)
    {
      DefaultLog.WriteEntry(message);
    }

    /// <summary>
    /// Opens the default event log and writes a message to it. Cannot be NULL or empty (no exception will be thrown).
    /// </summary>
    /// <param name="message">Entry message.</param>
    /// <param name="type"> One of the LogEntryType values.</param>
    public static void WriteDefaultLogEntry(string message, LogEntryType type)
    {
      DefaultLog.WriteEntry(message, type);
    }

    /// <summary>
    /// Opens the default event log and writes a message to it. Cannot be NULL or empty (no exception will be thrown).
    /// </summary>
    /// <param name="message">Entry message.</param>
    /// <param name="type"> One of the LogEntryType values.</param>
    /// <param name="eventId">eventId.</param>
    public static void WriteDefaultLogEntry(string message, LogEntryType type, int eventId)
    {
      DefaultLog.WriteEntry(message, type, eventId);
    }

    /// <summary>
    /// Opens the default event log and writes a message to it. Cannot be NULL or empty (no exception will be thrown).
    /// </summary>
    /// <param name="message">Entry message.</param>
    /// <param name="type"> One of the LogEntryType values.</param>
    /// <param name="eventId"> The application-specific identifier for the event.</param>
    /// <param name="category">The application-specific subcategory associated with the event.</param>
    public static void WriteDefaultLogEntry(string message, LogEntryType type, int eventId, int category)
    {
      DefaultLog.WriteEntry(message, type, eventId, category);
    }
    #endregion

    /// <summary>
    /// Creates a new Logging.Log from file. Will throw LogException if source is not a valid xml log-file.
    /// </summary>
    public static Log GetLogFromFile(string path)
    {
      try
      {
        XmlDocument BaseXmlDocument = new XmlDocument();
        BaseXmlDocument.Load(path);
        // A missing root element or LogName attribute raises NullReferenceException, not
        // LogException, because only XmlException is translated.
        return new Log(BaseXmlDocument.DocumentElement.Attributes["LogName"].Value, path, string.Empty);
      }
      catch (XmlException)
      {
        throw new LogException();
      }
    }

    /// <summary>
    /// Writes a log entry to the default log if extended logging is enabled.
    /// </summary>
    public static void WriteExtendedDefaultLogEntry(string message, ExtendedLogCategory extendedLogCategory)
    {
      DefaultLog.WriteExtendedEntry(message, extendedLogCategory);
    }

    #endregion
    

    static Log()
    {
      // default path
      DefaultLogPath = string.Format("{0}\\EventLog.xml", Application.StartupPath);
    }
  }

  #endregion

  #region LogEntry Class

  public class LogEntry : IComparable<LogEntry>
  {
    #region Fields

    private int _id;
    private string _user;
    private string _database;
    private string _source;
    private string _message;
    private LogEntryType _type;
    private int _eventId;
    private int _category;
    private DateTime _dateTime;

    #endregion

    #region Constructors

    internal LogEntry(int id, DateTime dateTime, string source, string message, LogEntryType type, int eventId, int category, string user, string database)
    {
      Id = id;
      Source = source;
      Message = message;
      Type = type;
      EventId = eventId;
      Category = category;
      DateTime = dateTime;
      Database = database;
      User = user;
    }

    #endregion

    #region Properties

    /// <summary>
    /// Gets the id (an integer representing current index).
    /// </summary>
    public int Id
    {
      get { return _id; }
      set { _id = value; }
    }
    /// <summary>
    /// Gets the user.
    /// </summary>
    public string User
    {
      get { return _user; }
      set { _user = value; }
    }
    /// <summary>
    /// Gets the database.
    /// </summary>
    public string Database
    {
      get { return _database; }
      set { _database = value; }
    }
    /// <summary>
    /// Gets the source.
    /// </summary>
    public string Source
    {
      get { return _source; }
      set { _source = value; }
    }
    /// <summary>
    /// Gets the message.
    /// </summary>
    public string Message
    {
      get { return _message; }
      private set { _message = value; }
    }
    /// <summary>
    /// Gets the type.
    /// </summary>
    public LogEntryType Type
    {
      get { return _type; }
      private set { _type = value; }
    }
    /// <summary>
    /// Gets the eventId.
    /// </summary>
    public int EventId
    {
      get { return _eventId; }
      private set { _eventId = value; }
    }
    /// <summary>
    /// Gets the category.
    /// </summary>
    public int Category
    {
      get { return _category; }
      private set { _category = value; }
    }
    /// <summary>
    /// Gets the dateTime.
    /// </summary>
    public DateTime DateTime
    {
      get { return _dateTime; }
      private set { _dateTime = value; }
    }

    #endregion

    #region Methods

    public override string ToString()
    {
      return DateTime.ToString("yyyy-MM-dd | HH:mm") + " | " + Type + " | " + Message;
    }
    #endregion

    #region IComparable Members

    public int CompareTo(LogEntry other)
    {
      // date comparing
      if (DateTime != other.DateTime)
      {
        // Negated comparisons give a descending order, newest first.
        return -DateTime.CompareTo(other.DateTime);
      }
      else
      {
        // if dates are equal, use Id instead
        return -Id.CompareTo(other.Id);
      }
    }

    #endregion
  }

  #endregion

  #region LogEntryCollection Class

  /// <summary>
  /// Collection of LogEntry instances.
  /// </summary>
  public class LogEntryCollection
  {
    readonly System.Collections.Generic.List<LogEntry> _innerList;

    internal LogEntryCollection()
    {
      _innerList = new System.Collections.Generic.List<LogEntry>();
    }

    /// <summary>
    /// Gets log entry by index.
    /// </summary>
    public LogEntry this[int index]
    {
      get { return _innerList[index]; }
    }

    /// <summary>
    /// Gets the number of log entries in the collection.
    /// </summary>
    public int Count
    {
      get { return _innerList.Count; }
    }

    internal System.Collections.Generic.List<LogEntry> InnerList
    {
      get
      {
        return _innerList;
      }
      
    }
  }

  #endregion

  #region LogException Class

  /// <summary>
  /// Is throw when file is not recognized as a Logging.Log.
  /// </summary>
  public class LogException : Exception
  {
    /// <summary>
    /// Initializes a new instance of the Logging.LogException class.
    /// </summary>
    public LogException() { }
    /// <summary>
    /// Initializes a new instance of the Logging.LogException class.
    /// </summary>
    /// <param name="message">Exception message.</param>
    public LogException(string message) : base(message) { }
    /// <summary>
    /// Initializes a new instance of the Logging.LogException class.
    /// </summary>
    /// <param name="message">Exception message.</param>
    /// <param name="inner">Inner exception.</param>
    public LogException(string message, Exception inner) : base(message, inner) { }
    /// <summary>
    /// Initializes a new instance of the Logging.LogException class.
    /// </summary>
    protected LogException(
      System.Runtime.Serialization.SerializationInfo info,
      System.Runtime.Serialization.StreamingContext context)
      : base(info, context)
    { }
  }

  #endregion
}
