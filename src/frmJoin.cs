/*
 * Asks for the server's address and port and the player's name. The dialog closes with OK only
 * when all three are usable, and the caller then reads them through the three properties.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Tungrorum
{
    /// <summary>
    /// Vraagt het adres en de poort van de server en de naam van de speler.
    /// </summary>
    public class frmJoin : Form
    {
        private TextBox txtAddress = new TextBox();
        private TextBox txtPort = new TextBox();
        private TextBox txtName = new TextBox();

        public frmJoin()
        {
            Text = "Join network game";
            ClientSize = new Size(280, 130);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            AddRow("Address:", txtAddress, 10);
            AddRow("Port:", txtPort, 40);
            AddRow("Your name:", txtName, 70);
            Button btnOk = new Button();
            btnOk.Text = "Join";
            btnOk.Location = new Point(195, 100);
            btnOk.Click += delegate
            {
                int port;
                // Join closes the dialog only when address and name are not empty and the port
                // parses as an int; with port "abc" the click does nothing and the form stays
                // open.
                if (txtAddress.Text.Length > 0 && txtName.Text.Length > 0 && Int32.TryParse(txtPort.Text, out port))
                {
                    DialogResult = DialogResult.OK;
                }
            };
            Controls.Add(btnOk);
            AcceptButton = btnOk;
        }

        private void AddRow(String text, TextBox box, int y)
        {
            Label label = new Label();
            label.Text = text;
            // The label sits 3 pixels lower than its box so the texts line up.
            label.Location = new Point(10, y + 3);
            label.Size = new Size(80, 20);
            box.Location = new Point(95, y);
            box.Size = new Size(175, 20);
            Controls.Add(label);
            Controls.Add(box);
        }

        public String address
        {
            get { return txtAddress.Text; }
        }

        public int port
        {
            // Parse throws on text that is not a number, so read this only after the dialog
            // returned OK, which the Join check guarantees.
            get { return Int32.Parse(txtPort.Text); }
        }

        public String playerName
        {
            get { return txtName.Text; }
        }
    }
}
