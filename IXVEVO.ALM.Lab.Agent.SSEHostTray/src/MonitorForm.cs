using System;
using System.Drawing;
using System.Windows.Forms;

using IXVEVO.ALM.Lab.Agent.ExecutionAgentLogger;

namespace IXVEVO.ALM.Lab.Agent.SSEHostTray
{
    /// <summary>
    /// The monitor window (tray menu, when HostConfig EnableMonitor is on): shows every line the
    /// agent logger (014) logs in this process, as it is logged. Closing it only hides it, so the
    /// tray can show it again.
    /// </summary>
    public class MonitorForm : Form
    {
        private readonly TextBox _log;

        public MonitorForm()
        {
            LoggerProvider.StartListener();

            _log = new TextBox { Dock = DockStyle.Fill, Multiline = true, ReadOnly = true, ScrollBars = ScrollBars.Both, WordWrap = false, BackColor = Color.White };
            Controls.Add(_log);
            Text = "ALM Lab Service Monitor";
            ClientSize = new Size(700, 400);
            Icon = Images.lab_service_app_icon;

            // The window's handle is made now, so lines logged before it is first shown reach it.
            CreateHandle();
            LoggerProvider.Logger.LogEvent += OnLogEvent;
            FormClosing += OnFormClosing;
        }

        private void OnLogEvent(object sender, LogEventArgs e)
        {
            // Lines are logged on any thread; the box is written on the window's own thread.
            if (IsDisposed)
            {
                return;
            }
            if (InvokeRequired)
            {
                BeginInvoke(new EventHandler<LogEventArgs>(OnLogEvent), sender, e);
                return;
            }
            _log.AppendText(e.LogMessage + Environment.NewLine);
        }

        private void OnFormClosing(object sender, FormClosingEventArgs e)
        {
            if (e.CloseReason == CloseReason.UserClosing)
            {
                e.Cancel = true;
                Hide();
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && LoggerProvider.Logger != null)
            {
                LoggerProvider.Logger.LogEvent -= OnLogEvent;
            }
            base.Dispose(disposing);
        }
    }
}
