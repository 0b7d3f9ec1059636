// Stand-in for the CAD host's application services: the application, its documents, system
// variables and user configuration. Plain, with only the members that the layer manager calls,
// and the methods that play the host's part by raising its events (RunCommand, Add, Close, Quit).
using System;
using System.Collections;
using System.Collections.Generic;
using Autodesk.AutoCAD.DatabaseServices;

namespace Autodesk.AutoCAD.ApplicationServices
{
    public static class Application
    {
        #region Private Fields
        private static readonly DocumentCollection documentManager_ = new DocumentCollection();
        private static readonly Publishing.Publisher publisher_ = new Publishing.Publisher();
        private static readonly UserConfigurationManager userConfigurationManager_ = new UserConfigurationManager();
        private static readonly Dictionary<string, object> systemVariables_ = new Dictionary<string, object>
        {
            { "TILEMODE", (short)1 },
            { "CVPORT", (short)2 },
            { "LAYERFILTERALERT", (short)2 },
        };
        #endregion

        public static DocumentCollection DocumentManager { get { return documentManager_; } }
        public static Publishing.Publisher Publisher { get { return publisher_; } }
        public static UserConfigurationManager UserConfigurationManager { get { return userConfigurationManager_; } }

        /// <summary>
        /// The host is idle whenever the UI message loop is.
        /// </summary>
        public static event EventHandler Idle
        {
            add { System.Windows.Forms.Application.Idle += value; }
            remove { System.Windows.Forms.Application.Idle -= value; }
        }

        public static event EventHandler BeginQuit;
        public static event SystemVariableChangedEventHandler SystemVariableChanged;

        public static object GetSystemVariable(string name)
        {
            return systemVariables_[name];
        }

        public static void SetSystemVariable(string name, object value)
        {
            object old;
            // Any name and any value type is stored here, and a new name is simply added, unlike
            // AutoCAD, which rejects a system variable it does not know.
            systemVariables_.TryGetValue(name, out old);
            systemVariables_[name] = value;
            OnSystemVariableChanged(name, !Equals(old, value));
        }

        /// <summary>
        /// Starts the host's quit: BeginQuit is raised before anything closes.
        /// </summary>
        public static void Quit()
        {
            // Only BeginQuit is raised here: no document closes and the host keeps running, unlike
            // AutoCAD, whose Quit ends the session.
            if (BeginQuit != null)
                BeginQuit(null, EventArgs.Empty);
        }

        internal static void OnSystemVariableChanged(string name, bool bChanged)
        {
            if (SystemVariableChanged != null)
                SystemVariableChanged(null, new SystemVariableChangedEventArgs(name, bChanged));
        }
    }

    public static class MainForm
    {
        public static string HelpFile = "help.chm";
    }

    public delegate void SystemVariableChangedEventHandler(object sender, SystemVariableChangedEventArgs e);

    public class SystemVariableChangedEventArgs : EventArgs
    {
        public SystemVariableChangedEventArgs(string name, bool bChanged)
        {
            Name = name;
            Changed = bChanged;
        }

        public string Name { get; private set; }
        public bool Changed { get; private set; }
    }

    #region Documents

    public class DocumentCollection : IEnumerable
    {
        private readonly List<Document> documents_ = new List<Document>();
        private Document active_;

        public event DocumentCollectionEventHandler DocumentCreated;
        public event DocumentCollectionEventHandler DocumentActivated;
        public event DocumentCollectionEventHandler DocumentToBeDestroyed;

        public int Count { get { return documents_.Count; } }

        public Document MdiActiveDocument
        {
            get { return active_; }
            set
            {
                active_ = value;
                Raise(DocumentActivated, value);
            }
        }

        /// <summary>
        /// Opens a drawing: the new document is created, then activated.
        /// </summary>
        public Document Add(Database db)
        {
            Document doc = new Document(db);
            documents_.Add(doc);
            Raise(DocumentCreated, doc);
            MdiActiveDocument = doc;
            return doc;
        }

        /// <summary>
        /// Closes a drawing; the last one leaves no active document.
        /// </summary>
        public void Close(Document doc)
        {
            Raise(DocumentToBeDestroyed, doc);
            documents_.Remove(doc);
            if (documents_.Count == 0)
                active_ = null;
            else if (doc == active_)
                MdiActiveDocument = documents_[documents_.Count - 1];
        }

        public IEnumerator GetEnumerator()
        {
            return documents_.GetEnumerator();
        }

        private void Raise(DocumentCollectionEventHandler handler, Document doc)
        {
            if (handler != null)
                handler(this, new DocumentCollectionEventArgs(doc));
        }
    }

    public delegate void DocumentCollectionEventHandler(object sender, DocumentCollectionEventArgs e);

    public class DocumentCollectionEventArgs : EventArgs
    {
        public DocumentCollectionEventArgs(Document doc)
        {
            Document = doc;
        }

        public Document Document { get; private set; }
    }

    public class Document
    {
        internal Document(Database db)
        {
            Database = db;
        }

        public Database Database { get; private set; }

        public event CommandEventHandler CommandWillStart;
        public event CommandEventHandler CommandEnded;
        public event CommandEventHandler CommandCancelled;
        public event CommandEventHandler CommandFailed;

        public DocumentLock LockDocument()
        {
            // This lock holds nothing and its Dispose does nothing, unlike AutoCAD, where
            // LockDocument locks the document until the returned lock is disposed.
            return new DocumentLock();
        }

        /// <summary>
        /// Runs a command: CommandWillStart, its work, then CommandEnded, or CommandCancelled when
        /// the work is cancelled and CommandFailed when it throws anything else.
        /// </summary>
        public void RunCommand(string globalCommandName, Action work)
        {
            CommandEventArgs e = new CommandEventArgs(globalCommandName);
            Raise(CommandWillStart, e);
            try
            {
                work();
            }
            catch (OperationCanceledException)
            {
                Raise(CommandCancelled, e);
                return;
            }
            catch (System.Exception)
            {
                Raise(CommandFailed, e);
                throw;
            }
            Raise(CommandEnded, e);
        }

        private void Raise(CommandEventHandler handler, CommandEventArgs e)
        {
            if (handler != null)
                handler(this, e);
        }
    }

    public sealed class DocumentLock : IDisposable
    {
        public void Dispose()
        {
        }
    }

    public delegate void CommandEventHandler(object sender, CommandEventArgs e);

    public class CommandEventArgs : EventArgs
    {
        public CommandEventArgs(string globalCommandName)
        {
            GlobalCommandName = globalCommandName;
        }

        public string GlobalCommandName { get; private set; }
    }

    #endregion

    #region User configuration

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ConfigurationSectionNameAttribute : Attribute
    {
        public ConfigurationSectionNameAttribute(string name)
        {
            Name = name;
        }

        public string Name { get; private set; }
    }

    public interface IConfigurationSection : IDisposable
    {
        bool ContainsSubsection(string name);
        IConfigurationSection OpenSubsection(string name);
        IConfigurationSection CreateSubsection(string name);
        object ReadProperty(string name, object defaultValue);
        void WriteProperty(string name, object value);
    }

    /// <summary>
    /// Keeps the sections in memory for the host's run.
    /// </summary>
    public class UserConfigurationManager
    {
        private readonly ConfigurationSection root_ = new ConfigurationSection();

        /// <summary>
        /// The section of a dialog, named by its ConfigurationSectionName attribute.
        /// </summary>
        public IConfigurationSection OpenDialogSection(object dialog)
        {
            ConfigurationSectionNameAttribute attribute = (ConfigurationSectionNameAttribute)Attribute.GetCustomAttribute(
                dialog.GetType(), typeof(ConfigurationSectionNameAttribute));
            string name = attribute != null ? attribute.Name : dialog.GetType().FullName;
            return root_.ContainsSubsection(name) ? root_.OpenSubsection(name) : root_.CreateSubsection(name);
        }
    }

    public class ConfigurationSection : IConfigurationSection
    {
        private readonly Dictionary<string, ConfigurationSection> subsections_ = new Dictionary<string, ConfigurationSection>();
        private readonly Dictionary<string, object> properties_ = new Dictionary<string, object>();

        public bool ContainsSubsection(string name)
        {
            return subsections_.ContainsKey(name);
        }

        public IConfigurationSection OpenSubsection(string name)
        {
            return subsections_[name];
        }

        public IConfigurationSection CreateSubsection(string name)
        {
            ConfigurationSection section = new ConfigurationSection();
            subsections_[name] = section;
            return section;
        }

        public object ReadProperty(string name, object defaultValue)
        {
            object value;
            return properties_.TryGetValue(name, out value) ? value : defaultValue;
        }

        public void WriteProperty(string name, object value)
        {
            properties_[name] = value;
        }

        public void Dispose()
        {
        }
    }

    #endregion
}
