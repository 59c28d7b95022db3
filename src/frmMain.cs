/*
 * Hosts the board panel, the player list, the log, the chat and the button for the next turn, and
 * starts games from its menu. New game runs the lobby dialog and lets it build the game. Join
 * connects to a server, resets the game, sends this player's name and reads the server's lines on
 * a background thread. Text that arrives on that thread reaches the log and chat boxes through
 * BeginInvoke.
 */
using System;
using System.Drawing;
using System.IO;
using System.Net.Sockets;
using System.Threading;
using System.Windows.Forms;

namespace Tungrorum
{
    /// <summary>
    /// Het hoofdvenster: het bord, de spelerslijst, het log, de chat en de knop voor de volgende speler.
    /// </summary>
    public class frmMain : Form
    {
        public Panel outerPanel;
        public ListView playerList;
        public Button nextPlayer;
        internal TextBox txtLog;
        internal TextBox txtChat;
        internal TextBox txtMessage;

        private Field _newField;

        private delegate void TextDelegate(String text);

        public frmMain()
        {
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            Text = "Tungrorum";
            ClientSize = new Size(1000, 700);

            MainMenu menu = new MainMenu();
            MenuItem game = menu.MenuItems.Add("&Game");
            game.MenuItems.Add("&New game...", new EventHandler(NewGame_Click));
            game.MenuItems.Add("&Join network game...", new EventHandler(Join_Click));
            game.MenuItems.Add("&Highscores...", new EventHandler(Highscores_Click));
            game.MenuItems.Add("E&xit", delegate { Close(); });
            Menu = menu;

            outerPanel = new Panel();
            outerPanel.Location = new Point(0, 0);
            outerPanel.Size = new Size(700, 700);
            outerPanel.AutoScroll = true;
            outerPanel.BorderStyle = BorderStyle.Fixed3D;
            outerPanel.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;

            // rechts van het bord, op (outerPanel.Width + 20, 20), komt de tegel die gelegd moet worden.
            nextPlayer = new Button();
            nextPlayer.Text = "Next player";
            nextPlayer.Location = new Point(840, 20);
            nextPlayer.Size = new Size(140, 40);
            nextPlayer.Enabled = false;
            nextPlayer.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            nextPlayer.Click += delegate { Game.Instance.NextPlayer(); };

            playerList = new ListView();
            playerList.View = View.Details;
            playerList.Columns.Add("Player", 180);
            playerList.Columns.Add("Score", 60);
            playerList.Location = new Point(720, 130);
            playerList.Size = new Size(260, 140);
            playerList.Anchor = AnchorStyles.Top | AnchorStyles.Right;

            txtLog = NewTextBox("Log", new Point(720, 280), new Size(260, 185));
            txtChat = NewTextBox("Chat", new Point(720, 475), new Size(260, 185));

            txtMessage = new TextBox();
            txtMessage.Location = new Point(720, 668);
            txtMessage.Size = new Size(260, 20);
            txtMessage.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            txtMessage.KeyDown += new KeyEventHandler(txtMessage_KeyDown);

            Controls.AddRange(new Control[] { outerPanel, nextPlayer, playerList, txtLog, txtChat, txtMessage });
        }

        /// <summary>
        /// Een tekstvak om te lezen, met zijn titel erboven.
        /// </summary>
        private TextBox NewTextBox(String title, Point location, Size size)
        {
            Label label = new Label();
            label.Text = title;
            label.Location = location;
            label.Size = new Size(size.Width, 16);
            label.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            Controls.Add(label);
            // Point and Size are structs, so shifting them changes only the local copies: Log at
            // (720, 280) sized 260 by 185 gets its label at y 280 and its box at (720, 296) sized
            // 260 by 169.
            location.Y += 16;
            size.Height -= 16;
            TextBox box = new TextBox();
            box.Multiline = true;
            box.ReadOnly = true;
            box.ScrollBars = ScrollBars.Vertical;
            box.Location = location;
            box.Size = size;
            box.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            return box;
        }

        /// <summary>
        /// de tegel die de speler aan de beurt nog moet leggen.
        /// </summary>
        public Field newField
        {
            get { return _newField; }
            set { _newField = value; }
        }

        public void Log(String text)
        {
            AddLine(txtLog, text);
        }

        public void Chat(String text)
        {
            AddLine(txtChat, text);
        }

        private void AddLine(TextBox box, String text)
        {
            // berichten van het netwerk komen van een andere thread.
            if (box.InvokeRequired)
            {
                // BeginInvoke does not wait, so the calling thread goes on at once; the inner call
                // runs on the UI thread, where InvokeRequired is false and the line is appended.
                box.BeginInvoke(new TextDelegate(delegate(String line) { AddLine(box, line); }), text);
                return;
            }
            box.AppendText(text + Environment.NewLine);
        }

        private void txtMessage_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Enter && txtMessage.Text.Length > 0)
            {
                Game.Instance.Chat(txtMessage.Text, false);
                txtMessage.Clear();
                // Suppressing the key keeps Enter from reaching the text box after the message is
                // sent.
                e.SuppressKeyPress = true;
            }
        }

        /// <summary>
        /// Een tegel die nog in de hand lag hoort niet bij het nieuwe spel.
        /// </summary>
        internal void ClearHand()
        {
            // Removing the control takes the tile off the form, and clearing the field makes a
            // second call do nothing.
            if (_newField != null)
            {
                Controls.Remove(_newField);
                _newField = null;
            }
        }

        private void NewGame_Click(object sender, EventArgs e)
        {
            frmLobby lobby = new frmLobby(this);
            if (lobby.ShowDialog(this) == DialogResult.OK)
            {
                lobby.StartGame();
            }
        }

        private void Join_Click(object sender, EventArgs e)
        {
            frmJoin join = new frmJoin();
            if (join.ShowDialog(this) == DialogResult.OK)
            {
                try
                {
                    // join.port cannot throw here, because the dialog returns OK only with a port
                    // that parses.
                    Join(join.address, join.port, join.playerName);
                }
                catch (SocketException exc)
                {
                    // A failed connect in TcpClient shows its message and leaves the current game
                    // untouched, since Join connects before it resets anything.
                    MessageBox.Show(exc.Message, "Join network game");
                }
            }
        }

        private void Highscores_Click(object sender, EventArgs e)
        {
            new frmHighscore(Game.Instance.AskHighscores()).ShowDialog(this);
        }

        /// <summary>
        /// Meedoen met een spel op een andere machine: de naam gaat naar de server, en wat de
        /// server stuurt wordt gelezen tot de verbinding sluit.
        /// </summary>
        public void Join(String address, int port, String name)
        {
            TcpClient client = new TcpClient(address, port);
            Game game = Game.Instance;
            ClearHand();
            game.InitGame();
            game.IsServer = false;
            // AutoFlush sends the name line at once instead of leaving it in the writer's buffer.
            new StreamWriter(client.GetStream()) { AutoFlush = true }.WriteLine("N" + name);

            // Reading runs on a background thread so the window keeps responding, and the thread
            // does not keep the process alive.
            Thread receiver = new Thread(delegate() { Receiving(client, name); });
            receiver.IsBackground = true;
            receiver.Start();
        }

        /// <summary>
        /// De server stuurt eerst zijn spelers in volgorde ("N" + naam), zodat de nummers van de
        /// spelers hier dezelfde zijn. De eerste andere speler staat voor de verbinding met de server.
        /// </summary>
        private void Receiving(TcpClient client, String name)
        {
            Game game = Game.Instance;
            StreamReader reader = new StreamReader(client.GetStream());
            // index counts every name received, so each player gets the same color number as on
            // the server; own stays null until this player's name arrives.
            Player own = null;
            bool network = false;
            int index = 0;
            String line;
            // ReadLine returns null when the server closes the connection, which ends the thread.
            while ((line = reader.ReadLine()) != null)
            {
                if (line.StartsWith("N"))
                {
                    String playerName = line.Substring(1);
                    Player player;
                    // For example, with the names Ann, Bob and Cy and the own name Bob, Ann
                    // becomes the NetworkPlayer, Bob the own HumanPlayer and Cy a HumanPlayer with
                    // color 2.
                    if (!network && playerName != name)
                    {
                        player = new NetworkPlayer(playerName, Game.GetColor(index), client.GetStream());
                        network = true;
                    }
                    else
                    {
                        player = new HumanPlayer(playerName, Game.GetColor(index));
                        if (playerName == name)
                        {
                            own = player;
                        }
                    }
                    index++;
                    game.AddPlayer(player);
                }
                else if (line.Length > 0)
                {
                    // zetten en pionnen van deze machine horen bij de eigen speler.
                    if (line == "SR")
                    {
                        game.currentPlayer = own;
                    }
                    // Every other non-empty line goes to NetworkParser, and empty lines are
                    // skipped.
                    new NetworkParser(line, false).Parse();
                }
            }
        }
    }
}
