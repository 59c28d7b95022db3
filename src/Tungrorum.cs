/*
 * Chooses and lays a tile for a computer player, draws a player's pawn on a tile, routes network
 * messages by their first character, and tests Game's player list through reflection. MakeMove
 * scores every candidate board position and rotation with calcPoints, turns the tile to the
 * winning rotation, lays it through Game.Instance and may place a pawn on it. Pion.Draw positions
 * a 25-pixel label over one of nine spots of a tile and paints the tile background under it with
 * the player's colour image on top. NetworkParser picks a chat or system expression from the
 * message prefix, and Parse hands it the rest of the message.
 */
namespace Tungrorum
{
    using System;
    using System.Drawing;
    using System.Windows.Forms;
    internal class SimpleStrategy : IStrategy
    {
        public void MakeMove()
        {
            Field field;
            bool succes = false;
            Game instance = Game.Instance;
            Board board = instance.board;
            Random random = new Random();
            int x = 0;
            int y = 0;
            int bestPoints = 0;
            int bestRotation = 0;
            // The same tile object is rotated in place throughout, then laid and stored on
            // Game.Instance.
            field = board.GiveTile();
            // Outer loop tries four rotations; the search stops as soon as a position scores 5,
            // the most calcPoints can return.
            for (int i = 0; (i < 4) && !succes; i++)
            {
                for (int dx = 0; (dx < (board.size / 2)) && !succes; dx++)
                {
                    // The four sign combinations cover offsets from -(size/2 - 1) to size/2 - 1 on
                    // each axis; positions with a zero offset are simply scored twice. Only a
                    // strictly higher score replaces the best, so the first position found keeps
                    // ties.
                    for (int dy = 0; (dy < (board.size / 2)) && !succes; dy++)
                    {
                        int points = 0;
                        if ((points = this.calcPoints(dx, dy, board, field)) > bestPoints)
                        {
                            x = dx;
                            y = dy;
                            bestPoints = points;
                            bestRotation = i;
                        }
                        if ((points = this.calcPoints(-dx, dy, board, field)) > bestPoints)
                        {
                            x = -dx;
                            y = dy;
                            bestPoints = points;
                            bestRotation = i;
                        }
                        if ((points = this.calcPoints(dx, -dy, board, field)) > bestPoints)
                        {
                            x = dx;
                            y = -dy;
                            bestPoints = points;
                            bestRotation = i;
                        }
                        if ((points = this.calcPoints(-dx, -dy, board, field)) > bestPoints)
                        {
                            x = -dx;
                            y = -dy;
                            bestPoints = points;
                            bestRotation = i;
                        }
                        succes = bestPoints > 4;
                    }
                }
                // The tile is rotated after every pass that found no perfect spot, so after four
                // passes it is back in its starting orientation.
                if (!succes)
                {
                    field.Rotate();
                }
            }
            // Runs bestRotation times, from 4 - bestRotation up to 3, turning the tile back to the
            // orientation that scored best. Example: bestRotation 2 gives j = 2, 3, two turns.
            // When the search stopped early the tile is already in that orientation and this loop
            // is skipped.
            for (int j = 4 - bestRotation; !succes && (j < 4); j++)
            {
                field.Rotate();
            }
            // Any score above zero means CanLayTile accepted the spot.
            succes = bestPoints > 0;
            if (succes)
            {
                Game.Instance.field = field;
                Game.Instance.point = new Point(x, y);
                instance.LayTile(x, y, field);
                // Next(9) yields 0 to 8; only 0, 3 and 6 pass the modulo test, so a pawn is placed
                // in one of three moves and only on those three locations.
                int pionLocation = random.Next(9);
                if ((pionLocation % 3) == 0)
                {
                    field.SetPion((Field.Locations) pionLocation);
                    Pion pion = new Pion { 
                        location = (Field.Locations) pionLocation,
                        field = field
                    };
                    Game.Instance.pion = pion;
                }
            }
            else
            {
                MessageBox.Show("Geen steen mogelijk");
            }
        }

        /// <summary>
        /// Returns 0 when the tile cannot be laid at (x, y); otherwise 1 plus one point per
        /// neighbour whose facing edge matches, area to area or road to road. Example: a legal spot
        /// with matching north and west neighbours scores 3, and the maximum is 5.
        /// </summary>
        public int calcPoints(int x, int y, Board board, Field tile)
        {
            int points = 0;
            // Neighbours are read before the legality check; y - 1 is taken as north and x + 1 as
            // east.
            Field north = board.GetTile(x, y - 1);
            Field south = board.GetTile(x, y + 1);
            Field east = board.GetTile(x + 1, y);
            Field west = board.GetTile(x - 1, y);
            if (board.CanLayTile(x, y, tile))
            {
                points++;
                if (north != null)
                {
                    if ((tile.IsArea(Field.NORTH) && north.IsArea(Field.SOUTH)) || (tile.IsRoad(Field.NORTH) && north.IsRoad(Field.SOUTH)))
                    {
                        points++;
                    }
                }
                if (south != null)
                {
                    if ((tile.IsArea(Field.SOUTH) && south.IsArea(Field.NORTH)) || (tile.IsRoad(Field.SOUTH) && south.IsRoad(Field.NORTH)))
                    {
                        points++;
                    }
                }
                if (east != null)
                {
                    if ((tile.IsArea(Field.EAST) && east.IsArea(Field.WEST)) || (tile.IsRoad(Field.EAST) && east.IsRoad(Field.WEST)))
                    {
                        points++;
                    }
                }
                if (west != null)
                {
                    if ((tile.IsArea(Field.WEST) && west.IsArea(Field.EAST)) || (tile.IsRoad(Field.WEST) && west.IsRoad(Field.EAST)))
                    {
                        points++;
                    }
                }
            }
            return points;
        }
    }
}
namespace Tungrorum
{
    using System;
    using System.Drawing;
    using System.IO;
    using System.Windows.Forms;

    public class Pion : Label
    {
        private Field.Locations _location;
        private Player _player;
        protected Graphics graphics;
        private Field _field;
        private Field.Areas _area;

        /// <summary>
        /// Reads the player's colour and the field's image, so both properties must be set before
        /// calling.
        /// </summary>
        public void Draw(Point location)
        {
            this.Size = new Size(25, 25);
            Point point = new Point(location.X, location.Y);
            // Columns: east-side spots shift 66 pixels right, middle ones 33, west ones stay; the
            // second switch does the same for rows.
            switch (this._location)
            {
                case Field.Locations.NE:
                case Field.Locations.E:
                case Field.Locations.SE:
                    point.X += 66;
                    break;

                case Field.Locations.N:
                case Field.Locations.C:
                case Field.Locations.S:
                    point.X += 33;
                    break;
            }
            switch (this._location)
            {
                case Field.Locations.SW:
                case Field.Locations.S:
                case Field.Locations.SE:
                    point.Y += 66;
                    break;

                case Field.Locations.W:
                case Field.Locations.C:
                case Field.Locations.E:
                    point.Y += 33;
                    break;
            }
            // A further 5-pixel margin. Example: location SE with a tile at (200, 100) gives (271,
            // 171).
            point.X += 5;
            point.Y += 5;
            this.Location = point;
            this.BringToFront();
            this.SetStyle(ControlStyles.SupportsTransparentBackColor, true);
            this.BackColor = Color.Transparent;
            System.Drawing.Image old = base.Image;
            // A fresh bitmap replaces the previous one each call, and the old image is disposed to
            // release it.
            base.Image = new Bitmap(base.Width, base.Height);
            if (old != null)
                old.Dispose();
            Graphics graphics = Graphics.FromImage(base.Image);
            Bitmap image = File.Exists(Application.StartupPath + "/images/" + this._player.color.Name.ToLower() + ".png") ? ((Bitmap) System.Drawing.Image.FromFile(Application.StartupPath + "/images/" + this._player.color.Name.ToLower() + ".png")) : new Bitmap(25, 25);
            // Copies the 25x25 patch of the tile image under the pawn, found from Location modulo
            // 100; it matches the pawn's spot only when the passed tile position is a multiple of
            // 100. Example above samples from (71, 71).
            graphics.DrawImage(this._field.Image, new Rectangle(0, 0, 25, 25), new Rectangle(this.Location.X % 100, this.Location.Y % 100, 25, 25), GraphicsUnit.Pixel);
            // The colour image is looked up by the lowercased colour name, such as red.png for
            // Color.Red; when the file is missing a blank bitmap is drawn instead.
            graphics.DrawImage(image, 0, 0, 25, 25);
            graphics.Dispose();
            image.Dispose();
        }

        public Field field
        {
            get => 
                this._field;
            set => 
                this._field = value;
        }

        public Field.Locations location
        {
            get => 
                this._location;
            set => 
                this._location = value;
        }

        public Field.Areas area
        {
            get => 
                this._area;
            set => 
                this._area = value;
        }

        public Player player
        {
            get => 
                this._player;
            set => 
                this._player = value;
        }
    }
}
namespace Tungrorum
{
    using System;

    internal class NetworkParser
    {
        private IExpression exp;
        private string data;

        /// <summary>
        /// Prefix C selects ChatExpression, S selects SystemExpression with the server flag; any
        /// other first character leaves exp unset.
        /// </summary>
        public NetworkParser(string data, bool server)
        {
            this.data = data;
            if (data.Substring(0, 1) != null)
            {
                if (data.Substring(0, 1) != "C")
                {
                    if (data.Substring(0, 1) != "S")
                    {
                        return;
                    }
                }
                else
                {
                    this.exp = new ChatExpression();
                    return;
                }
                this.exp = new SystemExpression(server);
            }
        }

        public void Parse()
        {
            // Strips the one-character prefix, so "Chello" passes "hello". Relies on the
            // constructor having set exp, which happens only for the C and S prefixes.
            this.exp.Interpret(this.data.Substring(1));
        }
    }
}
namespace Tungrorum
{
    using csUnit;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Reflection;

    [TestFixture]
    public class UnitTestsGame
    {
        [Test]
        public void TestPlayerList()
        {
            Game game = new Game();
            // The field names must match Game's private fields exactly; GetField returns null for
            // a missing name, and the following reflection calls would then throw.
            FieldInfo field = typeof(Game).GetField("_players", BindingFlags.NonPublic | BindingFlags.Instance);
            FieldInfo iteratorField = typeof(Game).GetField("_iterator", BindingFlags.NonPublic | BindingFlags.Instance);
            // Installs a fresh list so the six players below are the only entries in this Game's
            // player list.
            field.SetValue(game, new List<Player>());
            List<Player> players = (List<Player>) field.GetValue(game);
            players.Add(new HumanPlayer("Alpha", Color.Red));
            players.Add(new HumanPlayer("Bravo", Color.Red));
            players.Add(new HumanPlayer("Charlie", Color.Red));
            players.Add(new HumanPlayer("Delta", Color.Red));
            players.Add(new HumanPlayer("Echo", Color.Red));
            players.Add(new ComputerPlayer("Foxtrot", Color.Red, new RandomStrategy()));
            IEnumerator<Player> enumerator = (IEnumerator<Player>) iteratorField.GetValue(game);
            players.GetEnumerator();
        }
    }
}
