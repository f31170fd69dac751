using System;
using System.Drawing;
using System.Windows.Forms;

using IXVEVO.ALM.Lab.Agent.Common.VersionValidator;

namespace IXVEVO.ALM.Lab.Agent.SSEHostTray
{
    /// <summary>
    /// The About window (tray menu): the About image and the lab service's version (the file
    /// version of the service, as the host reports it to the server). Closing it only hides it.
    /// </summary>
    public class AboutForm : Form
    {
        public AboutForm()
        {
            Image image = Images.About_ALM_labService;
            var picture = new PictureBox { Image = image, Location = new Point(12, 12), Size = image.Size, SizeMode = PictureBoxSizeMode.AutoSize };
            var version = new Label { Text = string.Format("ALM Lab Service version {0}", VersionValidator.GetVersion()), Location = new Point(12, picture.Bottom + 12), AutoSize = true };
            var ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Location = new Point(12, version.Bottom + 12) };
            ok.Click += (s, e) => Hide();
            Controls.AddRange(new Control[] { picture, version, ok });

            Text = "About ALM Lab Service";
            Icon = Images.lab_service_app_icon;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            AcceptButton = ok;
            ClientSize = new Size(Math.Max(picture.Right, 300) + 12, ok.Bottom + 12);
            FormClosing += (s, e) =>
            {
                if (e.CloseReason == CloseReason.UserClosing)
                {
                    e.Cancel = true;
                    Hide();
                }
            };
        }
    }
}
