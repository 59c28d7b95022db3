/*
 * Collects the players of a new game and then builds that game. Three parallel lists hold one
 * entry per player, and an entry's position is both its turn order and its color through
 * Game.GetColor. Local and computer players come from the Add button. After Listen, a background
 * thread accepts connections and hands each one to the UI thread, where it becomes a Network entry
 * with a GameClient. StartGame turns every entry into a player of the matching kind and sends each
 * client the full name list before starting.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Windows.Forms;

namespace Tungrorum
{
    /// <summary>
    /// Het voorbereiden van een spel: spelers aan dit scherm, computerspelers en, als er op een
    /// poort geluisterd wordt, spelers op andere machines, in de volgorde waarin ze aan de beurt komen.
    /// </summary>
    public class frmLobby : Form
    {
        /// <summary>
        /// De soorten spelers, in de volgorde van de keuzelijst.
        /// </summary>
        public static readonly String[] PlayerTypes = { "Human", "Computer (RandomStrategy)", "Computer (SimpleStrategy)", "Computer (DifficultStrategy)" };
        /// <summary>
        /// De soort van een speler op een andere machine.
        /// </summary>
        private const int Network = -1;

        private frmMain _form;
        // per speler: de naam, de soort en, voor een client, zijn verbinding.
        private List<String> _names = new List<String>();
        /// <summary>
        /// _names, _types and _clients grow together in AddPlayer, so one index names the same
        /// player in all three; _clients holds null for every entry that is not a network
        /// connection.
        /// </summary>
        private List<int> _types = new List<int>();
        private List<GameClient> _clients = new List<GameClient>();
        /// <summary>
        /// This is null until Listen; FormClosed and StartGame stop it when it is set.
        /// </summary>
        private TcpListener _listener;

        private TextBox txtName;
        private ComboBox cmbType;
        internal ListBox lstPlayers;
        private TextBox txtPort;
        private Button btnListen;
        private Button btnStart;

        private delegate void ClientDelegate(TcpClient client);
        private delegate void NameDelegate(String name, int index);

        public frmLobby(frmMain form)
        {
            _form = form;
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            Text = "New game";
            ClientSize = new Size(440, 320);
            FormBorderStyle = FormBorderStyle.FixedDialog;

            txtName = new TextBox();
            txtName.Location = new Point(10, 10);
            txtName.Size = new Size(130, 20);
            cmbType = new ComboBox();
            cmbType.DropDownStyle = ComboBoxStyle.DropDownList;
            cmbType.Items.AddRange(PlayerTypes);
            cmbType.SelectedIndex = 0;
            cmbType.Location = new Point(150, 10);
            cmbType.Size = new Size(190, 20);
            Button btnAdd = NewButton("Add", new Point(350, 8));
            btnAdd.Click += delegate
            {
                if (txtName.Text.Length > 0)
                {
                    AddPlayer(txtName.Text, cmbType.SelectedIndex);
                    txtName.Clear();
                }
            };
            lstPlayers = new ListBox();
            lstPlayers.Location = new Point(10, 40);
            lstPlayers.Size = new Size(420, 205);

            Label lblPort = new Label();
            lblPort.Text = "Host on port:";
            lblPort.Location = new Point(10, 258);
            lblPort.Size = new Size(90, 20);
            txtPort = new TextBox();
            txtPort.Location = new Point(100, 255);
            txtPort.Size = new Size(80, 20);
            btnListen = NewButton("Listen", new Point(190, 253));
            btnListen.Click += delegate
            {
                int port;
                if (Int32.TryParse(txtPort.Text, out port))
                {
                    Listen(port);
                }
            };

            btnStart = NewButton("Start", new Point(270, 288));
            btnStart.DialogResult = DialogResult.OK;
            btnStart.Enabled = false;
            Button btnCancel = NewButton("Cancel", new Point(355, 288));
            btnCancel.DialogResult = DialogResult.Cancel;
            CancelButton = btnCancel;

            Controls.AddRange(new Control[] { txtName, cmbType, btnAdd, lstPlayers, lblPort, txtPort, btnListen, btnStart, btnCancel });
            FormClosed += delegate
            {
                if (_listener != null)
                {
                    _listener.Stop();
                }
            };
        }

        private Button NewButton(String text, Point location)
        {
            Button button = new Button();
            button.Text = text;
            button.Location = location;
            button.Size = new Size(75, 24);
            return button;
        }

        /// <summary>
        /// Een speler aan dit scherm of een computerspeler; type is een index in PlayerTypes, of Network.
        /// </summary>
        public void AddPlayer(String name, int type)
        {
            _names.Add(name);
            _types.Add(type);
            _clients.Add(null);
            // Describe reads the lists by the last index, so the new entry must already be in
            // them.
            lstPlayers.Items.Add(Describe(_names.Count - 1));
            btnStart.Enabled = true;
        }

        private String Describe(int index)
        {
            // Network (-1) is checked first because it is not an index in PlayerTypes; for
            // example, index 0, type 2 and name Ann give "Ann - Computer (SimpleStrategy) - "
            // followed by the name of color 0.
            String type = _types[index] == Network ? "Network" : PlayerTypes[_types[index]];
            return _names[index] + " - " + type + " - " + Game.GetColor(index).Name;
        }

        /// <summary>
        /// Luisteren naar spelers op andere machines.
        /// </summary>
        public void Listen(int port)
        {
            _listener = new TcpListener(IPAddress.Any, port);
            _listener.Start();
            // Disabling the button keeps a second listener from being started on this form.
            btnListen.Enabled = false;
            Thread accepter = new Thread(Accepting);
            accepter.IsBackground = true;
            accepter.Start();
        }

        private void Accepting()
        {
            try
            {
                while (true)
                {
                    // This blocks until a machine connects; stopping the listener makes it throw,
                    // which ends the loop.
                    TcpClient client = _listener.AcceptTcpClient();
                    // Invoke runs AddClient on the UI thread and waits, so the lists and the list
                    // box are changed on the thread that owns them.
                    Invoke(new ClientDelegate(AddClient), client);
                }
            }
            catch (Exception)
            {
                // de lobby is gesloten.
            }
        }

        private void AddClient(TcpClient client)
        {
            // The remote end point text is the entry's name until SetName replaces it with the
            // name the client sent.
            AddPlayer(client.Client.RemoteEndPoint.ToString(), Network);
            // AddPlayer stored null for the client, so the connection is filled in at the new last
            // index, and the GameClient gets that same index together with this lobby.
            _clients[_names.Count - 1] = new GameClient(client, _names.Count - 1, this);
        }

        /// <summary>
        /// De naam die de client op plaats index in de lijst gestuurd heeft.
        /// </summary>
        public void SetName(String name, int index)
        {
            // When called off the UI thread, the method runs itself again there through Invoke and
            // returns.
            if (InvokeRequired)
            {
                Invoke(new NameDelegate(SetName), name, index);
                return;
            }
            _names[index] = name;
            // Replacing the item keeps its position, so the list row and the player index stay
            // equal.
            lstPlayers.Items[index] = Describe(index);
        }

        /// <summary>
        /// Een nieuw spel met de spelers in de volgorde van de lijst, met een netwerkspeler voor
        /// elke client.
        /// </summary>
        public void StartGame()
        {
            if (_listener != null)
            {
                _listener.Stop();
            }
            Game game = Game.Instance;
            // Order matters here: the leftover tile is removed and the game is reset before the
            // start tile is laid and the players are added.
            _form.ClearHand();
            game.InitGame();
            game.board.LayStartTile();
            List<NetworkPlayer> network = new List<NetworkPlayer>();
            for (int i = 0; i < _names.Count; i++)
            {
                Color color = Game.GetColor(i);
                Player player;
                // Human (0) has no case of its own and falls to default, as does any other
                // unlisted value.
                switch (_types[i])
                {
                    case Network:
                        // Only Network entries have a non-null client here, filled in by
                        // AddClient.
                        NetworkPlayer client = new NetworkPlayer(_names[i], color, _clients[i].getStream());
                        network.Add(client);
                        player = client;
                        break;
                    case 1: player = new ComputerPlayer(_names[i], color, new RandomStrategy()); break;
                    case 2: player = new ComputerPlayer(_names[i], color, new SimpleStrategy()); break;
                    case 3: player = new ComputerPlayer(_names[i], color, new DifficultStrategy()); break;
                    default: player = new HumanPlayer(_names[i], color); break;
                }
                game.AddPlayer(player);
            }
            game.IsServer = true;
            // elke client krijgt de spelers in dezelfde volgorde, zodat de nummers overeenkomen.
            foreach (NetworkPlayer client in network)
            {
                // Every client gets every name in list order, its own included; with three players
                // and two clients that is six SendName calls.
                foreach (String name in _names)
                {
                    client.SendName(name);
                }
            }
            // Start comes last, after every player is added and every client has the list.
            game.Start();
        }
    }
}
