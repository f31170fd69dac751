/*
 * Runs a console window that starts and stops an execution manager and shows logger messages in a
 * text box. The constructor starts the logger listener, builds the controls and subscribes to log
 * events. Load then fills the host name box and may start polling at once. The start button
 * toggles polling through StartExecutionManager, which builds the manager on the first start and
 * reuses it afterwards. The log-level radio buttons set the shared logger's level.
 */
using System;

namespace IXVEVO.ALM.Lab.Agent.ExecutionConsoleView
{
    using System.Windows.Forms;

    using IXVEVO.ALM.Lab.Agent.ExecutionAgentLogger;
    using IXVEVO.ALM.Lab.Agent.ExecutionManager.ConnectionProvider;
    using IXVEVO.ALM.Lab.Agent.ExecutionManager.ExecutionManager;
    using IXVEVO.ALM.Lab.Agent.Common.Util;
    using IXVEVO.ALM.Lab.Agent.ExecutionAgentAPI;
    using System.Diagnostics;
    using IXVEVO.ALM.Lab.Agent.ExecutionManager.Activities;

    public partial class ExecutionConsoleForm : Form
    {
        /// <summary>
        /// Set only by the constructor and read in Load to decide whether polling begins without a
        /// click.
        /// </summary>
        private readonly bool _startAutomatically;

        public ExecutionConsoleForm(bool startAutomatically)
        {
            LoggerProvider.StartListener();
            InitializeComponent();
            // The handler is attached before any start, so the start's own messages reach the log box.
            LoggerProvider.Logger.LogEvent += this.LogEvent;
            _startAutomatically = startAutomatically;
        }

        /// <summary>
        /// Log events may be raised off the UI thread; in that case the handler re-posts itself
        /// with BeginInvoke and returns, so the rich text box is only touched on the thread that
        /// owns it.
        /// </summary>
        private void LogEvent(object sender, LogEventArgs e)
        {
            if (this.InvokeRequired)
            {
                EventHandler<LogEventArgs> action = this.LogEvent;
                this.BeginInvoke(action, sender, e);
                return;
            }
            _richTextBoxLog.Focus();
            _richTextBoxLog.AppendText(e.LogMessage + Environment.NewLine);
        }

        private void OnButtonStartClick(object sender, EventArgs e)
        {
            this.StartExecutionManager();
        }

        /// <summary>
        /// The state lives in _running, which flips after either branch runs. Stopping keeps the
        /// manager, so a later start reuses the one built from the first start's URL, domain and
        /// host name. The input boxes are never made writable again.
        /// </summary>
        private void StartExecutionManager()
        {
            if (_running)
            {
                _executionManager.Stop();
                _buttonStart.Text = "Start Polling";
            }
            else
            {
                if (_executionManager == null)
                {
                    var conf = (SSEHostConfiguration)HostUtilities.AgentConfiguration.GetSection("HostConfig");
                    var details = new ConnectionDetails()
                    {
                        AlmUri = string.IsNullOrEmpty(_textBoxURL.Text) ? "http://localhost:8081/qcbin": _textBoxURL.Text,
                        DomainName = this._textBoxDomain.Text
                    };

                    conf.AlmUri = string.IsNullOrEmpty(_textBoxURL.Text) ? "http://localhost:8081/qcbin" : _textBoxURL.Text;
                    conf.HostName = _hostName.Text;
                    _executionManager = new ExecutionManager(details, Environment.UserName, true);
                }
                _executionManager.Start();
                _textBoxURL.ReadOnly = true;
                _textBoxPassword.ReadOnly = true;
                _textBoxUserName.ReadOnly = true;
                _textBoxDomain.ReadOnly = true;
                _buttonStart.Text = "Stop Polling";
                _toolStripStatusLabel.Text = "Idle";
                _toolStripProgressBar.Value = 0;
            }
            _running = !_running;
        }

        /// <summary>
        /// Switching buttons raises CheckedChanged on both the newly checked and the unchecked
        /// button; the Checked test lets only the newly checked one set the level.
        /// </summary>
        private void _logLevelNone_CheckedChanged(object sender, EventArgs e)
        {
            if (this._logLevelNone.Checked)
            {
                LoggerProvider.Logger.LogLevel = TraceLevel.Off;
            }
        }

        private void _logLevelErrors_CheckedChanged(object sender, EventArgs e)
        {
            if (this._logLevelErrors.Checked)
            {
                LoggerProvider.Logger.LogLevel = TraceLevel.Error;
            }
        }

        private void _logLevelWarnings_CheckedChanged(object sender, EventArgs e)
        {
            if (this._logLevelWarnings.Checked)
            {
                LoggerProvider.Logger.LogLevel = TraceLevel.Warning;
            }
        }

        private void _logLevelInfo_CheckedChanged(object sender, EventArgs e)
        {
            if (this._logLevelInfo.Checked)
            {
                LoggerProvider.Logger.LogLevel = TraceLevel.Info;
            }
        }

        private void _logLevelVerbose_CheckedChanged(object sender, EventArgs e)
        {
            if (this._logLevelVerbose.Checked)
            {
                LoggerProvider.Logger.LogLevel = TraceLevel.Verbose;
            }
        }

        private void ExecutionConsoleForm_Load(object sender, EventArgs e)
        {
            _hostName.Text = ActivityExtensionsMethods.HostName;
            // An automatic start waits for Load, which fills the host name box that starting reads.
            if (_startAutomatically)
            {
                StartExecutionManager();
            }
        }
    }
}
