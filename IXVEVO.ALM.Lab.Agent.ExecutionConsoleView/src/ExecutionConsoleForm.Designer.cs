namespace IXVEVO.ALM.Lab.Agent.ExecutionConsoleView
{
    using System;
    using System.ComponentModel;
    using System.IO;
    using System.Windows.Forms;

    using IXVEVO.ALM.Lab.Agent.ExecutionManager.ExecutionManager;

    partial class ExecutionConsoleForm
    {
        private IContainer components;
        private Label _labelUserName;
        private Label _labelPassword;
        private Label _labelURL;
        private TextBox _textBoxUserName;
        private TextBox _textBoxURL;
        private TextBox _textBoxPassword;
        private Button _buttonStart;
        private StatusStrip _statusStrip;
        private ToolStripStatusLabel _toolStripStatusLabel;
        private RichTextBox _richTextBoxLog;
        private ToolStripProgressBar _toolStripProgressBar;
        private Panel _panelTop;
        private Panel _panelBottom;
        private FileSystemWatcher _fileSystemWatcher;
        private Label _labelDomain;
        private TextBox _textBoxDomain;
        private GroupBox groupBox1;
        private bool _running;
        private RadioButton _logLevelVerbose;
        private RadioButton _logLevelInfo;
        private RadioButton _logLevelWarnings;
        private RadioButton _logLevelErrors;
        private RadioButton _logLevelNone;
        private TextBox _hostName;
        private Label label1;
        private IExecutionManager _executionManager;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this._labelUserName = new System.Windows.Forms.Label();
            this._labelPassword = new System.Windows.Forms.Label();
            this._labelURL = new System.Windows.Forms.Label();
            this._textBoxUserName = new System.Windows.Forms.TextBox();
            this._textBoxURL = new System.Windows.Forms.TextBox();
            this._textBoxPassword = new System.Windows.Forms.TextBox();
            this._buttonStart = new System.Windows.Forms.Button();
            this._statusStrip = new System.Windows.Forms.StatusStrip();
            this._toolStripStatusLabel = new System.Windows.Forms.ToolStripStatusLabel();
            this._toolStripProgressBar = new System.Windows.Forms.ToolStripProgressBar();
            this._richTextBoxLog = new System.Windows.Forms.RichTextBox();
            this._panelTop = new System.Windows.Forms.Panel();
            this._hostName = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this._logLevelVerbose = new System.Windows.Forms.RadioButton();
            this._logLevelInfo = new System.Windows.Forms.RadioButton();
            this._logLevelWarnings = new System.Windows.Forms.RadioButton();
            this._logLevelErrors = new System.Windows.Forms.RadioButton();
            this._logLevelNone = new System.Windows.Forms.RadioButton();
            this._labelDomain = new System.Windows.Forms.Label();
            this._textBoxDomain = new System.Windows.Forms.TextBox();
            this._panelBottom = new System.Windows.Forms.Panel();
            this._fileSystemWatcher = new System.IO.FileSystemWatcher();
            this._statusStrip.SuspendLayout();
            this._panelTop.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this._panelBottom.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._fileSystemWatcher)).BeginInit();
            this.SuspendLayout();
            // 
            // _labelUserName
            // 
            this._labelUserName.AutoSize = true;
            this._labelUserName.Location = new System.Drawing.Point(9, 82);
            this._labelUserName.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this._labelUserName.Name = "_labelUserName";
            this._labelUserName.Size = new System.Drawing.Size(77, 17);
            this._labelUserName.TabIndex = 0;
            this._labelUserName.Text = "User name";
            // 
            // _labelPassword
            // 
            this._labelPassword.AutoSize = true;
            this._labelPassword.Location = new System.Drawing.Point(9, 114);
            this._labelPassword.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this._labelPassword.Name = "_labelPassword";
            this._labelPassword.Size = new System.Drawing.Size(69, 17);
            this._labelPassword.TabIndex = 0;
            this._labelPassword.Text = "Password";
            // 
            // _labelURL
            // 
            this._labelURL.AutoSize = true;
            this._labelURL.Location = new System.Drawing.Point(9, 18);
            this._labelURL.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this._labelURL.Name = "_labelURL";
            this._labelURL.Size = new System.Drawing.Size(112, 17);
            this._labelURL.TabIndex = 0;
            this._labelURL.Text = "ALM server URL";
            // 
            // _textBoxUserName
            // 
            this._textBoxUserName.Location = new System.Drawing.Point(129, 79);
            this._textBoxUserName.Margin = new System.Windows.Forms.Padding(4);
            this._textBoxUserName.Name = "_textBoxUserName";
            this._textBoxUserName.Size = new System.Drawing.Size(380, 22);
            this._textBoxUserName.TabIndex = 2;
            this._textBoxUserName.Text = "sa";
            // 
            // _textBoxURL
            // 
            this._textBoxURL.Location = new System.Drawing.Point(129, 15);
            this._textBoxURL.Margin = new System.Windows.Forms.Padding(4);
            this._textBoxURL.Name = "_textBoxURL";
            this._textBoxURL.Size = new System.Drawing.Size(380, 22);
            this._textBoxURL.TabIndex = 0;
            this._textBoxURL.Text = "http://almserver.example:8080/qcbin";
            // 
            // _textBoxPassword
            // 
            this._textBoxPassword.Location = new System.Drawing.Point(129, 111);
            this._textBoxPassword.Margin = new System.Windows.Forms.Padding(4);
            this._textBoxPassword.Name = "_textBoxPassword";
            this._textBoxPassword.PasswordChar = '*';
            this._textBoxPassword.Size = new System.Drawing.Size(380, 22);
            this._textBoxPassword.TabIndex = 3;
            // 
            // _buttonStart
            // 
            this._buttonStart.Location = new System.Drawing.Point(411, 143);
            this._buttonStart.Margin = new System.Windows.Forms.Padding(4);
            this._buttonStart.Name = "_buttonStart";
            this._buttonStart.Size = new System.Drawing.Size(100, 28);
            this._buttonStart.TabIndex = 4;
            this._buttonStart.Text = "Start Polling";
            this._buttonStart.UseVisualStyleBackColor = true;
            this._buttonStart.Click += new System.EventHandler(this.OnButtonStartClick);
            // 
            // _statusStrip
            // 
            this._statusStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[]
            {
                this._toolStripStatusLabel,
                this._toolStripProgressBar
            });
            this._statusStrip.Location = new System.Drawing.Point(0, 520);
            this._statusStrip.Name = "_statusStrip";
            this._statusStrip.Padding = new System.Windows.Forms.Padding(1, 0, 19, 0);
            this._statusStrip.Size = new System.Drawing.Size(859, 26);
            this._statusStrip.TabIndex = 4;
            this._statusStrip.Text = "statusStrip1";
            // 
            // _toolStripStatusLabel
            // 
            this._toolStripStatusLabel.Name = "_toolStripStatusLabel";
            this._toolStripStatusLabel.Size = new System.Drawing.Size(34, 21);
            this._toolStripStatusLabel.Text = "Idle";
            // 
            // _toolStripProgressBar
            // 
            this._toolStripProgressBar.Name = "_toolStripProgressBar";
            this._toolStripProgressBar.Size = new System.Drawing.Size(133, 20);
            // 
            // _richTextBoxLog
            // 
            this._richTextBoxLog.Dock = System.Windows.Forms.DockStyle.Fill;
            this._richTextBoxLog.Location = new System.Drawing.Point(13, 12);
            this._richTextBoxLog.Margin = new System.Windows.Forms.Padding(4);
            this._richTextBoxLog.Name = "_richTextBoxLog";
            this._richTextBoxLog.Size = new System.Drawing.Size(833, 316);
            this._richTextBoxLog.TabIndex = 0;
            this._richTextBoxLog.Text = "";
            // 
            // _panelTop
            // 
            this._panelTop.Controls.Add(this._hostName);
            this._panelTop.Controls.Add(this.label1);
            this._panelTop.Controls.Add(this.groupBox1);
            this._panelTop.Controls.Add(this._textBoxURL);
            this._panelTop.Controls.Add(this._labelDomain);
            this._panelTop.Controls.Add(this._labelUserName);
            this._panelTop.Controls.Add(this._labelPassword);
            this._panelTop.Controls.Add(this._labelURL);
            this._panelTop.Controls.Add(this._buttonStart);
            this._panelTop.Controls.Add(this._textBoxDomain);
            this._panelTop.Controls.Add(this._textBoxUserName);
            this._panelTop.Controls.Add(this._textBoxPassword);
            this._panelTop.Dock = System.Windows.Forms.DockStyle.Top;
            this._panelTop.Location = new System.Drawing.Point(0, 0);
            this._panelTop.Margin = new System.Windows.Forms.Padding(4);
            this._panelTop.Name = "_panelTop";
            this._panelTop.Size = new System.Drawing.Size(859, 180);
            this._panelTop.TabIndex = 0;
            // 
            // _hostName
            // 
            this._hostName.Location = new System.Drawing.Point(129, 143);
            this._hostName.Margin = new System.Windows.Forms.Padding(4);
            this._hostName.Name = "_hostName";
            this._hostName.ReadOnly = true;
            this._hostName.Size = new System.Drawing.Size(272, 22);
            this._hostName.TabIndex = 8;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(9, 146);
            this.label1.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(82, 17);
            this.label1.TabIndex = 7;
            this.label1.Text = "Host Name:";
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this._logLevelVerbose);
            this.groupBox1.Controls.Add(this._logLevelInfo);
            this.groupBox1.Controls.Add(this._logLevelWarnings);
            this.groupBox1.Controls.Add(this._logLevelErrors);
            this.groupBox1.Controls.Add(this._logLevelNone);
            this.groupBox1.Location = new System.Drawing.Point(519, 15);
            this.groupBox1.Margin = new System.Windows.Forms.Padding(4);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Padding = new System.Windows.Forms.Padding(4);
            this.groupBox1.Size = new System.Drawing.Size(324, 121);
            this.groupBox1.TabIndex = 6;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Log level:";
            // 
            // _logLevelVerbose
            // 
            this._logLevelVerbose.AutoSize = true;
            this._logLevelVerbose.Checked = true;
            this._logLevelVerbose.Location = new System.Drawing.Point(140, 55);
            this._logLevelVerbose.Margin = new System.Windows.Forms.Padding(4);
            this._logLevelVerbose.Name = "_logLevelVerbose";
            this._logLevelVerbose.Size = new System.Drawing.Size(137, 26);
            this._logLevelVerbose.TabIndex = 4;
            this._logLevelVerbose.TabStop = true;
            this._logLevelVerbose.Text = "4 - Verbose";
            this._logLevelVerbose.UseVisualStyleBackColor = true;
            this._logLevelVerbose.CheckedChanged += new System.EventHandler(this._logLevelVerbose_CheckedChanged);
            // 
            // _logLevelInfo
            // 
            this._logLevelInfo.AutoSize = true;
            this._logLevelInfo.Location = new System.Drawing.Point(140, 25);
            this._logLevelInfo.Margin = new System.Windows.Forms.Padding(4);
            this._logLevelInfo.Name = "_logLevelInfo";
            this._logLevelInfo.Size = new System.Drawing.Size(160, 26);
            this._logLevelInfo.TabIndex = 3;
            this._logLevelInfo.Text = "3 - Information";
            this._logLevelInfo.UseVisualStyleBackColor = true;
            this._logLevelInfo.CheckedChanged += new System.EventHandler(this._logLevelInfo_CheckedChanged);
            // 
            // _logLevelWarnings
            // 
            this._logLevelWarnings.AutoSize = true;
            this._logLevelWarnings.Location = new System.Drawing.Point(9, 84);
            this._logLevelWarnings.Margin = new System.Windows.Forms.Padding(4);
            this._logLevelWarnings.Name = "_logLevelWarnings";
            this._logLevelWarnings.Size = new System.Drawing.Size(147, 26);
            this._logLevelWarnings.TabIndex = 2;
            this._logLevelWarnings.Text = "2 - Warnings";
            this._logLevelWarnings.UseVisualStyleBackColor = true;
            this._logLevelWarnings.CheckedChanged += new System.EventHandler(this._logLevelWarnings_CheckedChanged);
            // 
            // _logLevelErrors
            // 
            this._logLevelErrors.AutoSize = true;
            this._logLevelErrors.Location = new System.Drawing.Point(9, 55);
            this._logLevelErrors.Margin = new System.Windows.Forms.Padding(4);
            this._logLevelErrors.Name = "_logLevelErrors";
            this._logLevelErrors.Size = new System.Drawing.Size(119, 26);
            this._logLevelErrors.TabIndex = 1;
            this._logLevelErrors.Text = "1 - Errors";
            this._logLevelErrors.UseVisualStyleBackColor = true;
            this._logLevelErrors.CheckedChanged += new System.EventHandler(this._logLevelErrors_CheckedChanged);
            // 
            // _logLevelNone
            // 
            this._logLevelNone.AutoSize = true;
            this._logLevelNone.Location = new System.Drawing.Point(9, 25);
            this._logLevelNone.Margin = new System.Windows.Forms.Padding(4);
            this._logLevelNone.Name = "_logLevelNone";
            this._logLevelNone.Size = new System.Drawing.Size(112, 26);
            this._logLevelNone.TabIndex = 0;
            this._logLevelNone.Text = "0 - None";
            this._logLevelNone.UseVisualStyleBackColor = true;
            this._logLevelNone.CheckedChanged += new System.EventHandler(this._logLevelNone_CheckedChanged);
            // 
            // _labelDomain
            // 
            this._labelDomain.AutoSize = true;
            this._labelDomain.Location = new System.Drawing.Point(9, 50);
            this._labelDomain.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this._labelDomain.Name = "_labelDomain";
            this._labelDomain.Size = new System.Drawing.Size(56, 17);
            this._labelDomain.TabIndex = 0;
            this._labelDomain.Text = "Domain";
            // 
            // _textBoxDomain
            // 
            this._textBoxDomain.Location = new System.Drawing.Point(129, 47);
            this._textBoxDomain.Margin = new System.Windows.Forms.Padding(4);
            this._textBoxDomain.Name = "_textBoxDomain";
            this._textBoxDomain.Size = new System.Drawing.Size(380, 22);
            this._textBoxDomain.TabIndex = 1;
            this._textBoxDomain.Text = "DEFAULT";
            // 
            // _panelBottom
            // 
            this._panelBottom.Controls.Add(this._richTextBoxLog);
            this._panelBottom.Dock = System.Windows.Forms.DockStyle.Fill;
            this._panelBottom.Location = new System.Drawing.Point(0, 180);
            this._panelBottom.Margin = new System.Windows.Forms.Padding(4);
            this._panelBottom.Name = "_panelBottom";
            this._panelBottom.Padding = new System.Windows.Forms.Padding(13, 12, 13, 12);
            this._panelBottom.Size = new System.Drawing.Size(859, 340);
            this._panelBottom.TabIndex = 1;
            // 
            // _fileSystemWatcher
            // 
            this._fileSystemWatcher.EnableRaisingEvents = true;
            this._fileSystemWatcher.NotifyFilter = System.IO.NotifyFilters.LastWrite;
            this._fileSystemWatcher.SynchronizingObject = this;
            // 
            // ExecutionConsoleForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(859, 546);
            this.Controls.Add(this._panelBottom);
            this.Controls.Add(this._panelTop);
            this.Controls.Add(this._statusStrip);
            this.Margin = new System.Windows.Forms.Padding(4);
            this.MinimumSize = new System.Drawing.Size(538, 434);
            this.Name = "ExecutionConsoleForm";
            this.Text = "Execution Console";
            this.Load += new System.EventHandler(this.ExecutionConsoleForm_Load);
            this._statusStrip.ResumeLayout(false);
            this._statusStrip.PerformLayout();
            this._panelTop.ResumeLayout(false);
            this._panelTop.PerformLayout();
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this._panelBottom.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this._fileSystemWatcher)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
    }
}
