using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using csUnit;

namespace Tungrorum
{
    /// <summary>
    /// A local game as frmMain and frmLobby set it up: turns, pawns, highlights, scoring, the end
    /// and the highscores.
    /// </summary>
    [TestFixture]
    public class UnitTestsPlay
    {
        /// <summary>
        /// A fresh game shown in a new main window, as Program.Main joins them.
        /// </summary>
        internal static frmMain NewForm()
        {
            Game.Kill();
            frmMain form = new frmMain();
            Game.Instance.SetForm(form);
            return form;
        }

        private static Field Tile(String roads, String areas)
        {
            Field field = new Field();
            for (int i = 0; i < 4; i++)
            {
                if (roads[i] == '1') field.SetRoad(i);
            }
            for (int i = 0; i < 5; i++)
            {
                if (areas[i] == '1') field.SetArea(i);
            }
            return field;
        }

        [Test]
        public void TestComputerGameRunsToItsEnd()
        {
            File.Delete("highscore");
            frmMain form = NewForm();
            Board first = null;
            // a second game in the same run starts on a new board and ends as well
            for (int round = 0; round < 2; round++)
            {
                frmLobby lobby = new frmLobby(form);
                lobby.AddPlayer("Random", 1);
                lobby.AddPlayer("Simple", 2);
                lobby.AddPlayer("Difficult", 3);
                lobby.StartGame();

                Game game = Game.Instance;
                Assert.Equals(0, game.board.available);
                Assert.Equals(1, form.outerPanel.Controls.Count);
                Assert.Equals(true, form.outerPanel.Controls.Contains(game.board));
                Assert.Equals(false, game.board == first);
                first = game.board;
                Assert.Equals(3, form.playerList.Items.Count);
                Assert.Equals(Color.Blue, game.GetPlayer(2).color);
                foreach (String name in new String[] { "Random", "Simple", "Difficult" })
                {
                    Assert.Equals(true, form.txtLog.Text.Contains("INFO: Current player: " + name));
                }
                Assert.Equals(round + 1, form.txtLog.Text.Split(new String[] { "INFO: Winner: " }, StringSplitOptions.None).Length - 1);
            }
            File.Delete("highscore");
        }

        [Test]
        public void TestHumanTurn()
        {
            frmMain form = NewForm();
            form.Show();
            frmLobby lobby = new frmLobby(form);
            lobby.AddPlayer("Ann", 0);
            lobby.AddPlayer("Bot", 1);
            lobby.StartGame();
            Game game = Game.Instance;
            Board board = game.board;
            Player ann = game.GetPlayer(0);

            // the tile lies beside the board, ready to be dragged
            Field tile = form.newField;
            Assert.Equals(true, tile.drag);
            Assert.Equals(form, tile.Parent);
            Assert.Equals(new Point(form.outerPanel.Width + 20, 20), tile.Location);

            // dropped where it does not fit or on the board's outermost row and column, it stays
            // in hand; turned until it fits beside the start tile, it is laid there
            Drop(board, new Point(3, 3));
            Assert.Equals(tile, form.newField);
            Drop(board, new Point(-board.size / 2, -board.size / 2));
            Assert.Equals(tile, form.newField);
            Assert.Equals(false, game.NextPlayerStatus);
            Point good = Fit(board, tile);
            Drop(board, good);
            Assert.Equals(null, form.newField);
            Assert.Equals(tile, board.GetTile(good.X, good.Y));
            Assert.Equals(true, game.NextPlayerStatus);

            // one pawn a turn, counted down in the log
            tile.SetPion(Field.Locations.C);
            tile.SetPion(Field.Locations.NW);
            Assert.Equals(1, ann.Pions.Count);
            Assert.Equals(true, form.txtLog.Text.Contains("Ann has 6 pions left."));

            // next player: the computer plays and the turn comes back with a new tile
            game.NextPlayer();
            Assert.Equals(true, form.txtLog.Text.Contains("INFO: Current player: Bot"));
            Assert.Equals(true, form.newField != null && form.newField != tile);
            Assert.Equals(true, ann.canSetPion);

            // the turn can be handed to a player earlier in the order
            Thread turn = new Thread(delegate() { game.currentPlayer = game.GetPlayer(1); game.currentPlayer = ann; });
            turn.IsBackground = true;
            turn.Start();
            Assert.Equals(true, turn.Join(5000));
            Assert.Equals(ann, game.currentPlayer);
            form.Close();
        }

        /// <summary>
        /// Turns the tile, as a right click does, until it fits in a cell near the start tile.
        /// </summary>
        internal static Point Fit(Board board, Field tile)
        {
            for (int turn = 0; turn < 4; turn++)
            {
                for (int i = -2; i <= 2; i++)
                {
                    for (int j = -2; j <= 2; j++)
                    {
                        if (board.CanLayTile(i, j, tile)) return new Point(i, j);
                    }
                }
                tile.Rotate();
            }
            throw new Exception("no place for the tile");
        }

        /// <summary>
        /// Drops the tile in hand on board cell (i, j) the way Board's DragDrop handler gets it.
        /// </summary>
        internal static void Drop(Board board, Point cell)
        {
            Point pixel = new Point((cell.Y + board.size / 2) * 100 + 50, (cell.X + board.size / 2) * 100 + 50);
            Point screen = board.PointToScreen(pixel);
            DragEventArgs e = new DragEventArgs(new DataObject(Game.Instance.form.newField), 0, screen.X, screen.Y, DragDropEffects.Move, DragDropEffects.Move);
            typeof(Board).GetMethod("Board_DragDrop", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(board, new object[] { board, e });
        }

        [Test]
        public void TestPawnLimit()
        {
            NewForm();
            Game game = Game.Instance;
            Player ann = new HumanPlayer("Ann", Color.Red);
            game.AddPlayer(ann);
            for (int i = 0; i < Player.MaxPions; i++)
            {
                Field field = new Field();
                field.SetCenter();
                game.board.LayTile(0, i * 2, field);
                field.SetPion(Field.Locations.C, ann);
                Assert.Equals(Player.MaxPions - i - 1, ann.NumPions);
                ann.canSetPion = true;
            }
            // with every pawn on the board, none can be placed until one comes back
            Assert.Equals(false, ann.canSetPion);
            Pion pion = (Pion)ann.Pions[0];
            pion.field.RemovePion(pion);
            Assert.Equals(true, ann.canSetPion);
        }

        [Test]
        public void TestHighlightClears()
        {
            NewForm();
            Board board = Game.Instance.board;
            // tiles as they come over the network, built by Field.FromString
            Field west = Field.FromString(Tile("0100", "00000").ToString());
            Field east = Field.FromString(Tile("0001", "00000").ToString());
            board.LayTile(0, 0, west);
            board.LayTile(0, 1, east);
            FieldInfo highlights = typeof(Field).GetField("_highlights", BindingFlags.NonPublic | BindingFlags.Instance);
            MethodInfo move = typeof(Control).GetMethod("OnMouseMove", BindingFlags.NonPublic | BindingFlags.Instance);
            MethodInfo leave = typeof(Control).GetMethod("OnMouseLeave", BindingFlags.NonPublic | BindingFlags.Instance);

            // the road under the pointer lights up on both tiles
            move.Invoke(west, new object[] { new MouseEventArgs(MouseButtons.None, 0, 90, 50, 0) });
            Assert.Equals(true, ((System.Collections.ArrayList)highlights.GetValue(west)).Count > 0);
            Assert.Equals(true, ((System.Collections.ArrayList)highlights.GetValue(east)).Count > 0);

            leave.Invoke(west, new object[] { EventArgs.Empty });
            Assert.Equals(0, ((System.Collections.ArrayList)highlights.GetValue(west)).Count);
            Assert.Equals(0, ((System.Collections.ArrayList)highlights.GetValue(east)).Count);
        }

        [Test]
        public void TestScoring()
        {
            frmMain form = NewForm();
            Game game = Game.Instance;
            Board board = game.board;
            Player ann = new HumanPlayer("Ann", Color.Red);
            Player bob = new HumanPlayer("Bob", Color.Yellow);
            game.AddPlayer(ann);
            game.AddPlayer(bob);
            game.currentPlayer = ann;

            // two road ends with a pawn each, joined into one closed loop: a tie, both score 4
            Field f0 = Tile("0110", "00000"), f1 = Tile("0011", "00000"), f2 = Tile("1001", "00000"), f3 = Tile("1100", "00000");
            board.LayTile(0, 0, f0);
            board.LayTile(1, 1, f2);
            f0.SetPion(Field.Locations.C, ann);
            f2.SetPion(Field.Locations.C, bob);
            board.LayTile(0, 1, f1);
            game.MoveDone();
            Assert.Equals(0, ann.Score);
            board.LayTile(1, 0, f3);
            game.MoveDone();
            Assert.Equals(4, ann.Score);
            Assert.Equals(4, bob.Score);
            Assert.Equals(Player.MaxPions, ann.NumPions);
            Assert.Equals("4", form.playerList.Items[1].SubItems[1].Text);

            // a closed town counts double and goes to the majority only; an open road scores nothing
            Field road = Tile("1010", "00000");
            board.LayTile(3, 3, road);
            road.SetPion(Field.Locations.C, ann);
            Field[] town = { Tile("0000", "00100"), Tile("0000", "10101"), Tile("0000", "10101"), Tile("0000", "10101"), Tile("0000", "10000") };
            for (int i = 0; i < 5; i += 2)
            {
                board.LayTile(i - 5, 0, town[i]);
            }
            ann.canSetPion = bob.canSetPion = true;
            town[0].SetPion(Field.Locations.S, ann);
            town[2].SetPion(Field.Locations.C, bob);
            ann.canSetPion = true;
            town[4].SetPion(Field.Locations.N, ann);
            board.LayTile(-4, 0, town[1]);
            board.LayTile(-2, 0, town[3]);
            game.MoveDone();
            Assert.Equals(14, ann.Score);
            Assert.Equals(4, bob.Score);
            Assert.Equals(Player.MaxPions - 1, ann.NumPions);
            Assert.Equals(Player.MaxPions, bob.NumPions);

            // a monastery scores 9 once all eight cells around it hold tiles
            Field monastery = new Field();
            monastery.SetCenter();
            board.LayTile(5, 5, monastery);
            bob.canSetPion = true;
            monastery.SetPion(Field.Locations.C, bob);
            for (int i = 4; i <= 6; i++)
            {
                for (int j = 4; j <= 6; j++)
                {
                    if (board.GetTile(i, j) == null)
                    {
                        game.MoveDone();
                        Assert.Equals(4, bob.Score);
                        board.LayTile(i, j, new Field());
                    }
                }
            }
            game.MoveDone();
            Assert.Equals(13, bob.Score);
        }

        [Test]
        public void TestBoardRules()
        {
            NewForm();
            Game game = Game.Instance;
            Board board = game.board;
            Player ann = new HumanPlayer("Ann", Color.Red);
            Player bob = new HumanPlayer("Bob", Color.Yellow);
            game.AddPlayer(ann);
            game.AddPlayer(bob);

            // a closed road between two junctions: a pawn on another road of a junction is not on it
            Field south = Tile("1110", "00000"), road = Tile("1010", "00000");
            board.LayTile(1, 0, south);
            board.LayTile(0, 0, road);
            board.LayTile(-1, 0, Tile("0111", "00000"));
            road.SetPion(Field.Locations.C, ann);
            south.SetPion(Field.Locations.E, bob);
            game.MoveDone();
            Assert.Equals(3, ann.Score);
            Assert.Equals(0, bob.Score);

            // a town pawn in the corner between two town edges leaves the grass beside them free
            Field corner = Tile("0000", "00110");
            board.LayTile(5, 0, corner);
            ann.canSetPion = bob.canSetPion = true;
            corner.SetPion(Field.Locations.SW, ann);
            corner.SetPion(Field.Locations.NE, bob);
            Assert.Equals(2, corner.pions.Count);

            // a walk that enters a tile more than once lists its pawns once
            Field grass = new Field();
            board.LayTile(8, 0, grass);
            ann.canSetPion = true;
            grass.SetPion(Field.Locations.C, ann);
            int count = 0;
            ArrayList pions = new ArrayList();
            board.IsGrassComplete(grass, Field.Locations.C, ref count, pions);
            Assert.Equals(1, pions.Count);
            Field[] ring = { Tile("0000", "01100"), Tile("0000", "00110"), Tile("0000", "10010"), Tile("0000", "11000") };
            board.LayTile(11, 0, ring[0]);
            board.LayTile(11, 1, ring[1]);
            board.LayTile(12, 1, ring[2]);
            board.LayTile(12, 0, ring[3]);
            ann.canSetPion = true;
            ring[0].SetPion(Field.Locations.SE, ann);
            pions.Clear();
            Assert.Equals(true, board.IsAreaComplete(ring[0], Field.SOUTH, ref count, pions));
            Assert.Equals(1, pions.Count);

            // grass that reaches one town through two town centres counts it once
            Field west = Tile("0000", "01001");
            board.LayTile(15, 0, west);
            board.LayTile(15, 1, Tile("0000", "00011"));
            board.LayTile(14, 0, new Field());
            board.LayTile(14, 1, new Field());
            count = 0;
            Assert.Equals(true, board.IsGrassComplete(west, Field.Locations.N, ref count, new ArrayList()));
            Assert.Equals(1, count);

            // walks from the outermost cell toward the edge meet an empty cell past the array
            Field edge = Tile("1000", "00010");
            board.LayTile(-34, -34, edge);
            Assert.Equals(true, board.IsRoadEmpty(edge));
            Assert.Equals(false, board.IsRoadComplete(edge, Field.NORTH, ref count, new ArrayList()));
            Assert.Equals(true, board.IsAreaEmpty(edge, Field.WEST));
            Assert.Equals(false, board.IsAreaComplete(edge, Field.WEST, ref count, new ArrayList()));
            Assert.Equals(true, board.IsGrassEmpty(edge, Field.Locations.NW));
            count = 0;
            board.IsGrassComplete(edge, Field.Locations.NW, ref count, new ArrayList());
            Assert.Equals(0, count);

            // when no tile left fits anywhere, one is handed out all the same
            Board empty = new Board("default.xml");
            List<Field> available = (List<Field>)typeof(Board).GetField("_available", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(empty);
            available.RemoveRange(1, available.Count - 1);
            Thread give = new Thread(delegate() { empty.GiveTile(); });
            give.IsBackground = true;
            give.Start();
            Assert.Equals(true, give.Join(10000));
            Assert.Equals(0, empty.available);
        }

        [Test]
        public void TestEndScoresGrassAndSavesHighscores()
        {
            File.Delete("highscore");
            frmMain form = NewForm();
            Game game = Game.Instance;
            Board board = game.board;
            Player ann = new HumanPlayer("Ann", Color.Red);
            Player bot = new ComputerPlayer("Bot", Color.Yellow, new RandomStrategy());
            game.AddPlayer(ann);
            game.AddPlayer(bot);

            // a town closed by two caps, with Ann's pawn on the grass beside it
            Field north = Tile("0000", "00100"), south = Tile("0000", "10000");
            board.LayTile(0, 0, north);
            board.LayTile(1, 0, south);
            north.SetPion(Field.Locations.N, ann);
            ((List<Field>)typeof(Board).GetField("_available", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(board)).Clear();

            game.NextPlayer();
            Assert.Equals(4, ann.Score);
            Assert.Equals(true, form.txtLog.Text.Contains("INFO: Winner: Ann"));

            // the human's result is in the file, the computer's is not
            Highscore saved = new Highscore("highscore");
            saved.OpenHigschores();
            TextBox text = new TextBox();
            saved.PrintHighscores(text, Highscore.sortBy.NAME);
            Assert.Equals("Ann: gewonnen:1, laatste:0, higscore:4" + Environment.NewLine, text.Text);
            File.Delete("highscore");
        }

        [Test]
        public void TestHighscoresWindow()
        {
            File.Delete("highscore");
            NewForm();
            Game game = Game.Instance;
            Player[] players = { new HumanPlayer("Cor", Color.Red), new HumanPlayer("Ann", Color.Yellow), new HumanPlayer("Bob", Color.Blue) };
            foreach (Player player in players)
            {
                game.AddPlayer(player);
            }
            // three games end in one run, each saved as the game's end saves it
            int[][] scores = { new int[] { 30, 10, 20 }, new int[] { 30, 10, 20 }, new int[] { 5, 15, 40 } };
            foreach (int[] score in scores)
            {
                for (int i = 0; i < 3; i++)
                {
                    players[i].Score = score[i];
                }
                game.saveHighscore();
            }

            // the window after a restart reads the file and sorts as chosen
            frmHighscore window = new frmHighscore(new Highscore("highscore"));
            String[] orders = { "Ann Bob Cor", "Cor Bob Ann", "Ann Cor Bob", "Bob Cor Ann" };
            for (int sort = 0; sort < 4; sort++)
            {
                window.cmbSort.SelectedIndex = sort;
                String names = "";
                foreach (String line in window.txtHighscores.Lines)
                {
                    if (line.Length > 0) names += (names.Length > 0 ? " " : "") + line.Substring(0, 3);
                }
                Assert.Equals(orders[sort], names);
            }
            Assert.Equals(true, window.txtHighscores.Text.Contains("Ann: gewonnen:0, laatste:2, higscore:15"));

            // the same game's window opened again shows the same, with no entry twice
            frmHighscore again = new frmHighscore(game.AskHighscores());
            again.cmbSort.SelectedIndex = 3;
            Assert.Equals(window.txtHighscores.Text, again.txtHighscores.Text);

            // a shorter table saved over the file leaves none of the old records behind
            Highscore shorter = new Highscore("highscore");
            shorter.AddHighscore(players[0], true, false);
            shorter.SaveHighscores();
            Assert.Equals("Cor: gewonnen:1, laatste:0, higscore:5" + Environment.NewLine, new frmHighscore(new Highscore("highscore")).txtHighscores.Text);
            File.Delete("highscore");
        }
    }
}
