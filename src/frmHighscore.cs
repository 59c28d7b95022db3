/*
 * Shows the saved results in a read-only text box and sorts them again whenever another order is
 * picked. The constructor builds the controls, has the Highscore object load its results, hooks
 * the combo box to PrintHighscores, and then selects the first order so the list is already filled
 * when the form appears.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Tungrorum
{
    /// <summary>
    /// Toont de bewaarde resultaten, gesorteerd zoals gekozen.
    /// </summary>
    public class frmHighscore : Form
    {
        private Highscore _highscore;
        internal ComboBox cmbSort = new ComboBox();
        internal TextBox txtHighscores = new TextBox();

        public frmHighscore(Highscore highscore)
        {
            _highscore = highscore;
            Text = "Highscores";
            ClientSize = new Size(400, 300);
            cmbSort.DropDownStyle = ComboBoxStyle.DropDownList;
            cmbSort.Items.AddRange(Enum.GetNames(typeof(Highscore.sortBy)));
            cmbSort.Location = new Point(10, 10);
            cmbSort.Size = new Size(150, 20);
            txtHighscores.Multiline = true;
            txtHighscores.ReadOnly = true;
            txtHighscores.ScrollBars = ScrollBars.Vertical;
            txtHighscores.Location = new Point(10, 40);
            txtHighscores.Size = new Size(380, 250);
            Button btnClose = new Button();
            btnClose.Text = "Close";
            btnClose.Location = new Point(315, 8);
            btnClose.DialogResult = DialogResult.Cancel;
            CancelButton = btnClose;
            Controls.Add(cmbSort);
            Controls.Add(txtHighscores);
            Controls.Add(btnClose);

            _highscore.OpenHigschores();
            cmbSort.SelectedIndexChanged += delegate
            {
                // The selected index is cast straight back to sortBy, so it matches only while the
                // enum's values run 0, 1, 2 in declaration order, because GetNames lists the names
                // by value.
                _highscore.PrintHighscores(txtHighscores, (Highscore.sortBy)cmbSort.SelectedIndex);
            };
            // This is set after the handler is attached, so the assignment fires the handler once
            // and prints the first order.
            cmbSort.SelectedIndex = 0;
        }
    }
}
