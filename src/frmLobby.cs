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
    /// poort geluisterd wordt, spelers op andere machines.
    /// </summary>
    public class frmLobby : Form
    {
        /// <summary>
        /// De soorten spelers, in de volgorde van de keuzelijst.
        /// </summary>
        public static readonly String[] PlayerTypes = { "Human", "Computer (RandomStrategy)", "Computer (SimpleStrategy)", "Computer (DifficultStrategy)" };

        private frmMain _form;
        private List<Player> _players = new List<Player>();
        private List<GameClient> _clients = new List<GameClient>();
        private List<String> _names = new List<String>();
        private TcpListener _listener;

        private TextBox txtName;
        private ComboBox cmbType;
        private ListBox lstPlayers;
        private TextBox txtPort;
        private Button btnListen;
        private Button btnStart;
        internal ListBox lstClients;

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
            ClientSize = new Size(440, 330);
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
            lstPlayers.Size = new Size(400, 110);

            Label lblPort = new Label();
            lblPort.Text = "Host on port:";
            lblPort.Location = new Point(10, 163);
            lblPort.Size = new Size(90, 20);
            txtPort = new TextBox();
            txtPort.Location = new Point(100, 160);
            txtPort.Size = new Size(80, 20);
            btnListen = NewButton("Listen", new Point(190, 158));
            btnListen.Click += delegate
            {
                int port;
                if (Int32.TryParse(txtPort.Text, out port))
                {
                    Listen(port);
                }
            };
            lstClients = new ListBox();
            lstClients.Location = new Point(10, 190);
            lstClients.Size = new Size(400, 95);

            btnStart = NewButton("Start", new Point(250, 295));
            btnStart.DialogResult = DialogResult.OK;
            btnStart.Enabled = false;
            Button btnCancel = NewButton("Cancel", new Point(335, 295));
            btnCancel.DialogResult = DialogResult.Cancel;
            CancelButton = btnCancel;

            Controls.AddRange(new Control[] { txtName, cmbType, btnAdd, lstPlayers, lblPort, txtPort, btnListen, lstClients, btnStart, btnCancel });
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
        /// Een speler aan dit scherm of een computerspeler; type is een index in PlayerTypes.
        /// </summary>
        public void AddPlayer(String name, int type)
        {
            Color color = Game.GetColor(_players.Count);
            Player player;
            switch (type)
            {
                case 1: player = new ComputerPlayer(name, color, new RandomStrategy()); break;
                case 2: player = new ComputerPlayer(name, color, new SimpleStrategy()); break;
                case 3: player = new ComputerPlayer(name, color, new DifficultStrategy()); break;
                default: player = new HumanPlayer(name, color); break;
            }
            _players.Add(player);
            btnStart.Enabled = true;
            lstPlayers.Items.Add(name + " - " + PlayerTypes[type] + " - " + color.Name);
        }

        /// <summary>
        /// Luisteren naar spelers op andere machines.
        /// </summary>
        public void Listen(int port)
        {
            _listener = new TcpListener(IPAddress.Any, port);
            _listener.Start();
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
                    TcpClient client = _listener.AcceptTcpClient();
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
            _names.Add(client.Client.RemoteEndPoint.ToString());
            lstClients.Items.Add(_names[_names.Count - 1]);
            _clients.Add(new GameClient(client, _clients.Count, this));
            btnStart.Enabled = true;
        }

        /// <summary>
        /// De naam die client index gestuurd heeft.
        /// </summary>
        public void SetName(String name, int index)
        {
            if (InvokeRequired)
            {
                Invoke(new NameDelegate(SetName), name, index);
                return;
            }
            _names[index] = name;
            lstClients.Items[index] = name;
        }

        /// <summary>
        /// Een nieuw spel met de spelers van dit scherm en een netwerkspeler voor elke client.
        /// </summary>
        public void StartGame()
        {
            if (_listener != null)
            {
                _listener.Stop();
            }
            Game game = Game.Instance;
            _form.ClearHand();
            game.InitGame();
            game.board.LayStartTile();
            foreach (Player player in _players)
            {
                game.AddPlayer(player);
            }
            List<NetworkPlayer> network = new List<NetworkPlayer>();
            for (int i = 0; i < _clients.Count; i++)
            {
                NetworkPlayer player = new NetworkPlayer(_names[i], Game.GetColor(_players.Count + i), _clients[i].getStream());
                network.Add(player);
                game.AddPlayer(player);
            }
            game.IsServer = true;
            // elke client krijgt de spelers in dezelfde volgorde, zodat de nummers overeenkomen.
            foreach (NetworkPlayer client in network)
            {
                foreach (Player player in _players)
                {
                    client.SendName(player.name);
                }
                foreach (NetworkPlayer player in network)
                {
                    client.SendName(player.name);
                }
            }
            game.Start();
        }
    }
}
