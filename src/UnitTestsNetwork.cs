using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using csUnit;

namespace Tungrorum
{
    /// <summary>
    /// A network game over a real loopback connection: this program on one side, the lines of the
    /// other machine on the other.
    /// </summary>
    [TestFixture]
    public class UnitTestsNetwork
    {
        /// <summary>
        /// The other machine: what it sends and every line it has read.
        /// </summary>
        private class Peer
        {
            private TcpClient _client;
            private StreamWriter _writer;
            private List<String> _lines = new List<String>();

            public Peer(TcpClient client)
            {
                _client = client;
                _writer = new StreamWriter(client.GetStream());
                _writer.AutoFlush = true;
                StreamReader reader = new StreamReader(client.GetStream());
                Thread receiver = new Thread(delegate()
                {
                    String line;
                    while ((line = reader.ReadLine()) != null)
                    {
                        lock (_lines) _lines.Add(line);
                    }
                });
                receiver.IsBackground = true;
                receiver.Start();
            }

            public void Send(String line)
            {
                _writer.WriteLine(line);
            }

            public List<String> Lines
            {
                get { lock (_lines) return new List<String>(_lines); }
            }

            public void Close()
            {
                _client.Client.Shutdown(SocketShutdown.Send);
            }
        }

        /// <summary>
        /// Lets the window handle what the network threads hand it until the condition holds.
        /// </summary>
        private static void WaitFor(Func<bool> condition)
        {
            DateTime end = DateTime.Now.AddSeconds(20);
            while (!condition() && DateTime.Now < end)
            {
                Application.DoEvents();
                Thread.Sleep(10);
            }
            Assert.Equals(true, condition());
        }

        [Test]
        public void TestHost()
        {
            frmMain form = UnitTestsPlay.NewForm();
            form.Show();
            frmLobby lobby = new frmLobby(form);
            lobby.Show();
            TcpListener free = new TcpListener(IPAddress.Loopback, 0);
            free.Start();
            int port = ((IPEndPoint)free.LocalEndpoint).Port;
            free.Stop();
            lobby.Listen(port);

            // an empty and an unknown line do not stop the host reading the name
            Peer bob = new Peer(new TcpClient("127.0.0.1", port));
            bob.Send("");
            bob.Send("Xnothing");
            bob.Send("NBob");
            WaitFor(() => lobby.lstPlayers.Items.Count == 1 && "Bob - Network - Red".Equals(lobby.lstPlayers.Items[0]));

            lobby.AddPlayer("Comp", 1);
            lobby.StartGame();
            lobby.Close();
            Game game = Game.Instance;
            Player remote = game.GetPlayer(0);
            Assert.Equals(typeof(NetworkPlayer), remote.GetType());

            // the client gets the players in order, the start tile and its turn
            WaitFor(() => bob.Lines.Contains("SR"));
            List<String> lines = bob.Lines;
            Assert.Equals("NBob", lines[0]);
            Assert.Equals("NComp", lines[1]);
            Assert.Equals("SM0@@0@@" + game.board.GetTile(0, 0), lines[2]);
            Assert.Equals("SR", lines[3]);

            // its move is laid here with its pawn; the turn passes to the computer, whose move
            // the client gets, and back
            int x = 0, y = 0;
            Field tile = Matching(game.board, ref x, ref y);
            bob.Send("SM" + x + "@@" + y + "@@" + tile + "@@0@@" + (int)Field.Locations.C);
            WaitFor(() => bob.Lines.Count == 6);
            Assert.Equals(true, bob.Lines[4].StartsWith("SM"));
            Assert.Equals("SR", bob.Lines[5]);
            Field laid = game.board.GetTile(x, y);
            Assert.Equals(tile.ToString(), laid.ToString());
            Assert.Equals(remote, ((Pion)laid.pions[0]).player);
            Assert.Equals(true, form.txtLog.Text.Contains("Bob has 6 pions left."));

            // a chat line from a client is shown here and sent to every client, once
            bob.Send("Chello");
            WaitFor(() => bob.Lines.Contains("Chello") && form.txtChat.Text.Contains("hello"));
            Assert.Equals("hello" + Environment.NewLine, form.txtChat.Text);

            // a connection closed here ends the host's reading instead of spinning
            GameClient client = ((List<GameClient>)typeof(frmLobby).GetField("_clients", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(lobby))[0];
            Thread receiver = (Thread)typeof(GameClient).GetField("_receiver", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(client);
            client.getStream().Close();
            WaitFor(() => !receiver.IsAlive);
            bob.Close();
            form.Close();
        }

        /// <summary>
        /// A monastery whose sides match the tiles around the first free cell next to the board.
        /// </summary>
        private static Field Matching(Board board, ref int x, ref int y)
        {
            for (x = -2; x <= 2; x++)
            {
                for (y = -2; y <= 2; y++)
                {
                    Field[] around = { board.GetTile(x - 1, y), board.GetTile(x, y + 1), board.GetTile(x + 1, y), board.GetTile(x, y - 1) };
                    Field tile = new Field();
                    tile.SetCenter();
                    for (int side = 0; side < 4; side++)
                    {
                        if (around[side] != null && around[side].IsRoad((side + 2) % 4)) tile.SetRoad(side);
                        if (around[side] != null && around[side].IsArea((side + 2) % 4)) tile.SetArea(side);
                    }
                    if (board.CanLayTile(x, y, tile)) return tile;
                }
            }
            throw new Exception("no free cell");
        }

        [Test]
        public void TestJoin()
        {
            frmMain form = UnitTestsPlay.NewForm();
            form.Show();
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            form.Join("127.0.0.1", ((IPEndPoint)listener.LocalEndpoint).Port, "Bob");
            Peer host = new Peer(listener.AcceptTcpClient());
            listener.Stop();
            WaitFor(() => host.Lines.Contains("NBob"));

            // the host's players in its order, the start tile, and Ann's moves with her pawns
            Game game = Game.Instance;
            Field start = new Field();
            start.SetRoad(Field.EAST);
            start.SetRoad(Field.WEST);
            start.SetArea(Field.NORTH);
            Field[] moves = { new Field(), new Field() };
            host.Send("NAnn");
            host.Send("NBob");
            host.Send("SM0@@0@@" + start);
            for (int i = 0; i < 2; i++)
            {
                moves[i].SetCenter();
                moves[i].SetRoad(Field.NORTH);
                host.Send("SM" + (i * 2 - 1) + "@@0@@" + moves[i] + "@@0@@" + (int)Field.Locations.C);
            }
            host.Send("SR");
            WaitFor(() => form.newField != null);
            Assert.Equals(start.ToString(), game.board.GetTile(0, 0).ToString());
            for (int i = 0; i < 2; i++)
            {
                Field laid = game.board.GetTile(i * 2 - 1, 0);
                Assert.Equals(game.GetPlayer(0), ((Pion)laid.pions[0]).player);
            }
            Assert.Equals("Ann", game.GetPlayer(0).name);
            Assert.Equals(Game.GetColor(0), game.GetPlayer(0).color);
            Assert.Equals("Bob", game.currentPlayer.name);

            // Bob lays his tile with a pawn; next player sends the move and hands out no turn
            Field tile = form.newField;
            System.Drawing.Point cell = UnitTestsPlay.Fit(game.board, tile);
            UnitTestsPlay.Drop(game.board, cell);
            for (int location = 0; location < 9 && tile.pions.Count == 0; location++)
            {
                tile.SetPion((Field.Locations)location);
            }
            game.NextPlayer();
            String move = "SM" + cell.X + "@@" + cell.Y + "@@" + tile + "@@1@@" + (int)((Pion)tile.pions[0]).location;
            WaitFor(() => host.Lines.Contains(move));
            Assert.Equals("Bob", game.currentPlayer.name);
            Assert.Equals(null, form.newField);

            // a chat line from the host shows here; one typed here goes to the host, which shows
            // and relays it
            host.Send("Chello");
            WaitFor(() => form.txtChat.Text.Contains("hello"));
            game.Chat("hi", false);
            WaitFor(() => host.Lines.Contains("Chi"));
            Assert.Equals(false, form.txtChat.Text.Contains("hi"));
            host.Close();
            form.Close();
        }
    }
}
