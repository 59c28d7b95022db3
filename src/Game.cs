/*
 * Holds the one shared game: the board, the ordered player list and an enumerator that marks whose
 * turn it is. A turn ends in NextPlayer, which first runs MoveDone. MoveDone sends the pending
 * field, point and pion, set through the write-only properties, to network players and scores
 * completed roads, cities and monasteries. NextPlayer then moves the enumerator on and asks that
 * player to move. When the board has no tiles left, it scores grassland, logs the winner and saves
 * highscores. Calls from other threads reach the form's controls through BeginInvoke.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace Tungrorum
{
    /// <summary>
    /// Class containing all game-logic.
    /// </summary>
    sealed public class Game
    {
        /// <summary>
        /// Created on first use of Instance; Kill clears it, so the next access builds and
        /// initialises a new game.
        /// </summary>
        static Game _instance = null;
        private Board _board;
        private List<Player> _players;
        /// <summary>
        /// Replaced with a fresh enumerator whenever the player list is rebuilt or grows, because a
        /// List enumerator stops working once its list is modified; a fresh one sits before the
        /// first player.
        /// </summary>
        private IEnumerator<Player> _iterator;
        private static readonly object _lock = new object();
        private frmMain _form;
      
        /// <summary>
        /// Signatures match UpdateList and LayTile2 so they can be passed to BeginInvoke.
        /// </summary>
        private delegate void ListDelegate();
        private delegate void TileDelegate(int i, int j, Field tile);

        private Highscore _highscore;
        private Boolean _server;
        /// <summary>
        /// The pending move of the current turn; MoveDone sends it to network players and then
        /// clears it.
        /// </summary>
        private Field _field;
        private Point _point;
        private Pion _pion;
        
        public Field field { set { _field = value; } }
        public Point point { set { _point = value; } }
        public Pion pion { set { _pion = value; } }

        public static Game Instance
        {
            get
            {
                // The lock keeps concurrent first calls from making two games. _instance is
                // assigned before InitGame runs, so a call to Instance on the same thread during
                // InitGame gets this object.
                lock (_lock)
                {
                    if (_instance == null)
                    {
                        _instance = new Game();
                        _instance.InitGame();
                    }
                    return _instance;
                }
            }
            
        }

        public static void Kill()
        {
            _instance = null;
        }

        public Game()
        {
            _highscore = new Highscore("highscore");
        }

        public bool IsServer
        {
            get { return this._server; }
            set { this._server = value; }
        }

        /// <summary>
        /// Local client: not shown here, sent to network players. Server, local or received: shown
        /// and sent to every network player, including the one it came from. Client receiving:
        /// shown only, so messages don't bounce back.
        /// </summary>
        public void Chat(String message, Boolean fromNetwork)
        {
            
            if (fromNetwork || this._server)
            {
                _form.Chat(message);
            }
            if ((_server && fromNetwork) || (!fromNetwork))
            {
                foreach (Player player in _players)
                {
                    if (player.GetType() == typeof(NetworkPlayer))
                    {
                        ((NetworkPlayer)player).SendChat(message);
                    }
                }
            }
        }

        /// <summary>
        /// Starts with an empty player list and a board loaded from "default.xml". With a form
        /// attached, the old board is taken off the panel, the new one is added and drawn, and the
        /// panel is scrolled. For example, with size 10 and a panel 400 wide, the horizontal offset
        /// is 10 * 50 - 400 / 2 + 50 = 350.
        /// </summary>
        public void InitGame()
        {
            _players = new List<Player>();
            _iterator = _players.GetEnumerator();
            if (_board != null)
            {
                this.form.outerPanel.Controls.Remove(this._board);
            }
            _board = new Board("default.xml");
            _board.Location = new Point(0, 0);
            if (_form != null)
            {
                this.SetForm(this._form);
                this._form.outerPanel.AutoScrollPosition = new Point(_board.size * 50 - form.outerPanel.Size.Width / 2 + 50, _board.size * 50 - form.outerPanel.Size.Height / 2 + 50);
            }
        }

        /// <summary>
        /// Each network player is sent the tile at (0, 0) with no pion and player ID -1, which no
        /// real player index can be; the first turn is then handed out.
        /// </summary>
        public void Start()
        {
            foreach (Player player in _players)
            {
                if (player.GetType() == typeof(NetworkPlayer))
                {
                    ((NetworkPlayer)player).SendMove(new Point(0, 0), this.board.GetTile(0, 0), null ,-1);
                }
            }
            this.NextPlayer();
        }

        /// <summary>
        /// The new enumerator means turns start again from the first player. When called off the UI
        /// thread, the list refresh is queued with BeginInvoke and runs later.
        /// </summary>
        public void AddPlayer(Player player)
        {
            _players.Add(player);
            _iterator = _players.GetEnumerator();
            if (form.playerList.InvokeRequired)
            {
                form.playerList.BeginInvoke(new ListDelegate(UpdateList));
            }
            else
            {
                UpdateList();
            }
        }

        /// <summary>
        /// Indexes follow the order of AddPlayer; the same index is the player ID sent by MoveDone.
        /// </summary>
        public Player GetPlayer(int index)
        {
            return this._players[index];
        }

        /// <summary>
        /// Rebuilds the list view with one row per player, holding name and score; any exception
        /// while doing so is swallowed.
        /// </summary>
        private void UpdateList()
        {
            try
            {
                form.playerList.Items.Clear();
                foreach (Player player in _players)
                {
                    ListViewItem row = new ListViewItem(player.name);
                    row.SubItems.Add(player.Score.ToString());
                    form.playerList.Items.Add(row);
                }
            }
            catch (Exception)
            {
                //doe maar niks
            }
        }

        /// <summary>
        /// Also used by InitGame to put a new board on an already attached form.
        /// </summary>
        public void SetForm(frmMain form)
        {
            this._form = form;
            form.outerPanel.Controls.Add(_board);
            _board.Draw();
        }

        public void NextPlayer()
        {
            MoveDone();
            // A client has sent its move to the server, which hands out the next turn.
            if (!_server && _players.Exists(delegate(Player player) { return player is NetworkPlayer; }))
            {
                return;
            }
            // Running past the last player makes MoveNext return false; Reset and one more
            // MoveNext land on the first. With A, B, C, the turn after C goes to A.
            if (_board.available > 0)
            {
                if (!_iterator.MoveNext())
                {
                    _iterator.Reset();
                    _iterator.MoveNext();
                }
                _form.Log("INFO: Current player: " + _iterator.Current.name);

                _iterator.Current.RequestMove();
            }
            else
            {
                //Calculate grassland worth of followers
                int score;
                // Grass pions are scored like other areas, but at four times the score. For
                // example, a completed grass area scoring 3 gives 12 to the majority holders.
                // pionsDone keeps pions already scored with another pion's area from being counted
                // again.
                ArrayList pions = new ArrayList();
                ArrayList pionsDone = new ArrayList();
                foreach (Player player in _players)
                {
                    // The copy keeps the loop valid even if removing pions changes the player's
                    // own list.
                    ArrayList pionsTemp = (ArrayList)player.Pions.Clone();
                    foreach (Pion pion in pionsTemp)
                    {
                        if (!pionsDone.Contains(pion))
                        {
                            pions.Clear();
                            score = 0;
                            if (pion.area == Field.Areas.GRASS && _board.IsGrassComplete(pion.field, pion.location, ref score, pions, new bool[0]))
                            {
                                AddScores(pions, pionsDone, score * 4);
                            }
                        }
                    }
                }

                UpdateList();
                Player winner = null;
                foreach (Player player in _players)
                {
                    // On a tie the earlier player in the list stays winner, since only a strictly
                    // higher score replaces it.
                    if ((winner == null) || (player.Score > winner.Score))
                    {
                        winner = player;
                    }
                }
                _form.Log("INFO: Winner: " + winner.name);
                this.saveHighscore();
            }
        }

        //Calculate worth of the pions and give them to the players it belongs to.
        private void AddScores(ArrayList pions, ArrayList pionsDone, int score)
        {
            // Calculate who has the most pions
            Hashtable scores = new Hashtable();
            // Counts the pions of each player on the area, marks them done and takes them off
            // their fields.
            foreach (Pion pion in pions)
            {
                if (scores[pion.player] == null)
                {
                    scores[pion.player] = 0;
                }
                scores[pion.player] = (int)scores[pion.player] + 1;
                pionsDone.Add(pion);
                pion.field.RemovePion(pion);
            }
            // Search and add points
            IDictionaryEnumerator enumerator = scores.GetEnumerator();
            List<Player> winners = new List<Player>();
            int highscore = 0;
            // Every player with the highest count gets the full score. For example, red 2, blue 2
            // and green 1 on a city worth 10: red and blue each get 10, green nothing.
            while(enumerator.MoveNext())
            {
                if ((int) enumerator.Value == highscore)
                {
                    winners.Add((Player) enumerator.Key);
                }
                else if ((int) enumerator.Value > highscore)
                {
                    highscore = (int)enumerator.Value;
                    winners.Clear();
                    winners.Add((Player)enumerator.Key);
                }
            }

            foreach (Player winner in winners)
            {
                winner.Score += score;
            }
            winners.Clear();
            highscore = 0;

        }

        /// <summary>
        /// BeginInvoke only queues the call for the board's thread, so the tile may not be laid yet
        /// when this returns.
        /// </summary>
        public void LayTile(int i, int j, Field tile)
        {
            if (_board.InvokeRequired)
            {
                _board.BeginInvoke(new TileDelegate(LayTile2), i, j, tile);
            }
            else
            {
                LayTile2(i, j, tile);
            }
        }

        public void LayTile2(int i, int j, Field tile)
        {
            _board.LayTile(i, j, tile);
            _form.Update();
            System.GC.Collect();
        }

        public Board board
        {
            get { return _board; }
        }

        public frmMain form
        {
            get { return _form; }
        }

        /// <summary>
        /// Before the first MoveNext, and right after AddPlayer, the List enumerator gives null.
        /// </summary>
        public Player currentPlayer
        {
            get { return _iterator.Current; }
            set
            {
                // The turn order wraps around to the first player; a player not in the list
                // leaves it as it is.
                while (_iterator.Current != value && _players.Contains(value))
                {
                    // After Reset the enumerator is before the first player, so the next pass
                    // steps onto it. From C in A, B, C, setting A: MoveNext fails, Reset, then
                    // MoveNext reaches A.
                    if (!_iterator.MoveNext())
                    {
                        _iterator.Reset();
                    }
                }
            }
        }

        public void MoveDone()
        {
            if (_field != null)
            {
                // On a server the player who made the move is skipped, since the move came from
                // them. A client sends it to all its network players.
                int playerID = _players.IndexOf(currentPlayer);
                _field.isLast = false;
                foreach (Player player in _players)
                {
                    if (player.GetType() == typeof(NetworkPlayer))
                    {
                        if((!player.Equals(currentPlayer)) || (!_server)){
                            ((NetworkPlayer)player).SendMove(this._point, this._field, this._pion, playerID);
                        }
                    }
                }
            }
            // Runs whether or not a move was pending: the next-player control is disabled and the
            // pending move is reset.
            this.NextPlayerStatus = false;
            this._field = null;
            this._point = new Point();
            this._pion = null;
            
            int score = 0;
#region Checking for completed things
            //Gives scores to players that put a pion that is now complete. including the monasteries.
            ArrayList pionsTemp;
            ArrayList pions = new ArrayList();

            ArrayList pionsDone = new ArrayList();
            foreach (Player player in _players)
            {
                pionsTemp = (ArrayList)player.Pions.Clone();
                foreach (Pion pion in pionsTemp)
                {
                    if (!pionsDone.Contains(pion))
                    {
                        //pionsDone contains pions that have been checked somwhere else as well. so they will not be checked again
                        //the pions array receives the pions on the structure of the road/city
                        pions.Clear();
                        score = 0;
                        switch (pion.area)
                        {       
                            // Roads score their raw value, and cities below score double, both
                            // through AddScores' majority rule.
                            case Field.Areas.ROAD:
                                if (_board.IsRoadComplete(pion.field, pion.field.GetPosition(pion.location), ref score, pions, new bool[0]))
                                {
                                    AddScores(pions, pionsDone, score);
                                }
                                break;
                            case Field.Areas.CITY:
                                if (_board.IsAreaComplete(pion.field, pion.field.GetPosition(pion.location), ref score, pions, new bool[0]))
                                {
                                    AddScores(pions, pionsDone, score * 2);
                                }
                                break;
                            // A finished monastery gives a flat 9 to the pion's owner alone and
                            // removes the pion, without a majority count.
                            case Field.Areas.MONASTERY:
                                if (_board.IsMonasteryComplete(pion.field))
                                {
                                    pion.field.RemovePion(pion);
                                    player.Score += 9;
                                }
                                break;
                        }
                    }
                }
            }
#endregion

            UpdateList();

            // Within NextPlayer this is still the player who just moved, because the enumerator
            // has not advanced yet.
            if (_iterator.Current != null)
            {
                _iterator.Current.canSetPion = true;
            }
        }

        /// <summary>
        /// Mirrors the Enabled state of the form's nextPlayer control.
        /// </summary>
        public bool NextPlayerStatus
        {
            get
            {
                return form.nextPlayer.Enabled;
            }
            set
            {
                form.nextPlayer.Enabled = value;
            }
        }

        public void saveHighscore()
        {
            this._highscore.OpenHigschores();
            Player max = null;
            Player min = null;
            Boolean first = true;

            //ignore the computerscores
            foreach (Player player in _players)
            {
                // Only the exact type ComputerPlayer is left out; all other players count toward
                // max and min.
                if (!(player.GetType().Equals(typeof(ComputerPlayer))))
                {
                    if (first)
                    {
                        first = false;
                        max = player;
                        min = player;
                    }
                    if (player.Score > max.Score)
                    {
                        max = player;
                    }
                    if (player.Score < min.Score)
                    {
                        min = player;
                    }
                }
            }
            foreach (Player player in _players)
            {
                if (!(player.GetType().Equals(typeof(ComputerPlayer))))
                {
                    // Max is tested first, so when all counted scores are equal every player is
                    // marked as max. With 30, 20 and 10, 30 is max, 10 is min and 20 is neither.
                    if (player.Score == max.Score)
                    {
                        this._highscore.AddHighscore(player, true, false);
                    }
                    else if (player.Score == min.Score)
                    {
                        this._highscore.AddHighscore(player, false, true);
                    }
                    else
                    {
                        this._highscore.AddHighscore(player, false, false);
                    }
                }
            }
            this._highscore.SaveHighscores();
        }

        public Highscore AskHighscores()
        {
            return this._highscore;
        }

        /// <summary>
        /// Indexes 0 to 3 give distinct colours; 4 and any other value give black.
        /// </summary>
        public static Color GetColor(int index)
        {
            switch (index)
            {
                case 0: return Color.Red;
                case 1: return Color.Yellow;
                case 2: return Color.Blue;
                case 3: return Color.Green;
                case 4: return Color.Black;
                default: return Color.Black;
            }
        }
    }
}
