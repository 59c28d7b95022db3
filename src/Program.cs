using System;
using System.Windows.Forms;

namespace Tungrorum
{
    static class Program
    {
        /// <summary>
        /// Start van het programma: het hoofdvenster met het bord.
        /// </summary>
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            frmMain form = new frmMain();
            Game.Instance.SetForm(form);
            Application.Run(form);
        }
    }
}
