using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using System.Xml;
using System.IO;

namespace Tungrorum
{
    /// <summary>
    /// De Field class geeft de velden weer op het scherm, deze klasse kan geinstantieerd worden om verschillende velden weer te geven.
    /// </summary>
    public class Field : Label
    {
        #region static
        /// <summary>
        /// Side indices used for the _road and _area arrays; Rotate relies on them running
        /// clockwise from NORTH (0) to WEST (3), and CENTER (4) exists only in _area.
        /// </summary>
        public static int NORTH = 0;
        public static int EAST = 1;
        public static int SOUTH = 2;
        public static int WEST = 3;
        public static int CENTER = 4;
        /// <summary>
        /// Elk veld kan verschillende soorten terrein hebben.
        /// </summary>
        public enum Areas {
            GRASS, CITY, MONASTERY, ROAD
        }
        /// <summary>
        /// Elke locatie kan gedetecteerd worden op het oppervlakte van het veld
        /// </summary>
        public enum Locations {
            NW, N, NE, W, C, E, SW, S, SE
        }
        /// <summary>
        /// een randomgenerator voor willekeurige rotaties.
        /// </summary>
        static Random random = new Random();
        #endregion

        #region private members
        /// <summary>
        /// is het veld een kloosterveld
        /// </summary>
        private bool _center;
        /// <summary>
        /// bevat het veld een weg aan de ...
        /// </summary>
        private bool[] _road;
        /// <summary>
        /// bevat het veld een stad aan de ...
        /// </summary>
        private bool[] _area;
        /// <summary>
        /// Het aantal wegen op het veld.
        /// </summary>
        private int _roads;
        /// <summary>
        /// Het aantal steden op het veld.
        /// </summary>
        private int _areas;
        /// <summary>
        /// geeft aan of het veld versleept kan worden.
        /// </summary>
        private bool _canDrag;

        /// <summary>
        /// alle pionnen die op dit veld geplaatst zijn.
        /// </summary>
        private ArrayList _pions = new ArrayList();
        /// <summary>
        /// alle highlights (locaties waarops een pion geplaatst kan worden) van het veld.
        /// </summary>
        private ArrayList _highlights = new ArrayList();
        /// <summary>
        /// geeft aan of het veld het laatste is dat deze beurt geplaatst werd.
        /// </summary>
        private bool _isLast;
        #endregion

        #region public members
        /// <summary>
        /// Constructor met een veld als invoer om te clonen
        /// <param name="other">het veld om te clonen.</param>
        /// </summary>
        public Field(Field other)
        {
            // _area holds five entries (the four sides plus CENTER) while _road holds four, so
            // CENTER is copied separately after the loop.
            _area = new bool[5];
            _road = new bool[4];
            for (int i = 0; i < 4; i++)
            {
                _area[i] = other._area[i];
                _road[i] = other._road[i];
            }
            _area[CENTER] = other._area[CENTER];
            _center = other._center;
            // The counters are copied as they stand rather than recounted, so the clone keeps
            // whatever counts the source had.
            _roads = other._roads;
            _areas = other._areas;

            this.MouseDown += new MouseEventHandler(Field_MouseDown);
            this.MouseClick += new MouseEventHandler(Field_MouseClick);
            // definieer dat er iets moeten gebeuren als iemand met de muisaanwijzer over het veld beweegt.
            this.MouseMove += new MouseEventHandler(Field_MouseMove);
            // definieer dat er iets moeten gebeuren als iemand met de muisaanwijzer van het veld (i.e. rand van de field) gaat.
            this.MouseLeave += new EventHandler(Field_MouseLeave);
        }
        /// <summary>
        /// Constructor met leeg veld.
        /// </summary>
		public Field()
        {
            // initialiseer de arrays.
            _area = new bool[5];
            _road = new bool[4];
            // zet alle waarden in de array op false.
            for (int i = 0; i < 4; i++)
            {
                _area[i] = false;
                _road[i] = false;
            }
            // set the center also
            _area[CENTER] = false;

            this.MouseDown += new MouseEventHandler(Field_MouseDown);
            this.MouseClick += new MouseEventHandler(Field_MouseClick);
            // definieer dat er iets moeten gebeuren als iemand met de muisaanwijzer over het veld beweegt.
            this.MouseMove += new MouseEventHandler(Field_MouseMove);
            // definieer dat er iets moeten gebeuren als iemand met de muisaanwijzer van het veld (i.e. rand van de field) gaat.
            this.MouseLeave += new EventHandler(Field_MouseLeave);
        }

        /// <summary>
        /// Rebuilds Image from scratch in this order: grass, roads, town pieces, monastery. Later
        /// layers paint over earlier ones, so changing the order changes what shows on top. Every
        /// layer is drawn at fixed 100x100 coordinates whatever the control's size.
        /// </summary>
        public void Draw()
        {
            // maak een nieuwe image dewelke we dan overladen met de verschillende stukken
            Image old = Image;
            Image = new Bitmap(Width, Height);
            if (old != null)
                old.Dispose();
            Graphics g = Graphics.FromImage(Image);
            Bitmap grass, monastery, town, town_center, road;
            // Only grass.png is checked; if it exists, the other four images are assumed to exist
            // as well, and Image.FromFile throws if any of them is missing.
            if (File.Exists(Application.StartupPath + "/images/grass.png"))
            {
                grass = (Bitmap)Image.FromFile(Application.StartupPath + "/images/grass.png");
                monastery = (Bitmap)Image.FromFile(Application.StartupPath + "/images/monastery.png");
                town = (Bitmap)Image.FromFile(Application.StartupPath + "/images/town.png");
                town_center = (Bitmap)Image.FromFile(Application.StartupPath + "/images/center_town.png");
                road = (Bitmap)Image.FromFile(Application.StartupPath + "/images/road.png");
            }
            else
            {
                // gebruik dummy data.
                grass = new Bitmap(100, 100);
                monastery = new Bitmap(100, 100);
                town = new Bitmap(100, 100);
                road = new Bitmap(100, 100);
                 town_center = new Bitmap(100, 100);
            }
            //achtergrond
            g.DrawImage(grass, 0, 0, 100, 100);

            // wegen.
            if (_road[NORTH])
            {
                g.DrawImage(road, 0, 0, 100, 100);
            }
            // road.png is taken to show the north side; the other sides are made by rotating a
            // clone clockwise by 90, 180 and 270 degrees, so the shared bitmap is never changed.
            if (_road[EAST])
            {
                Bitmap img = (Bitmap)road.Clone();
                img.RotateFlip(RotateFlipType.Rotate90FlipNone);
                g.DrawImage(img, 0, 0, 100, 100);
                img.Dispose();
            }
            if (_road[SOUTH])
            {
                Bitmap img = (Bitmap)road.Clone();
                img.RotateFlip(RotateFlipType.Rotate180FlipNone);
                g.DrawImage(img, 0, 0, 100, 100);
                img.Dispose();
            }
            if (_road[WEST])
            {
                Bitmap img = (Bitmap)road.Clone();
                img.RotateFlip(RotateFlipType.Rotate270FlipNone);
                g.DrawImage(img, 0, 0, 100, 100);
                img.Dispose();
            }
            // steden.
            if (_area[CENTER])
            {
                // The centre town piece covers only the middle 50x50 square, from 25,25 to 75,75.
                g.DrawImage(town_center, 25, 25, 50, 50);
            }
            // town.png is taken to show the east side, so its rotations are offset from the road
            // ones: north uses 270, south 90 and west 180 degrees.
            if (_area[NORTH])
            {
                Bitmap img = (Bitmap)town.Clone();
                img.RotateFlip(RotateFlipType.Rotate270FlipNone);
                g.DrawImage(img, 0, 0, 100, 100);
                img.Dispose();
            }
            if (_area[EAST])
            {
                g.DrawImage(town, 0, 0, 100, 100);
            }
            if (_area[SOUTH])
            {
                Bitmap img = (Bitmap)town.Clone();
                img.RotateFlip(RotateFlipType.Rotate90FlipNone);
                g.DrawImage(img, 0, 0, 100, 100);
                img.Dispose();
            }
            if (_area[WEST])
            {
                Bitmap img = (Bitmap)town.Clone();
                img.RotateFlip(RotateFlipType.Rotate180FlipNone);
                g.DrawImage(img, 0, 0, 100, 100);
                img.Dispose();
            }
            // monastery.
            if (_center)
            {
                g.DrawImage(monastery, 0, 0, 100, 100);
            }
            g.Dispose();
            grass.Dispose();
            monastery.Dispose();
            town.Dispose();
            town_center.Dispose();
            road.Dispose();
        }

        /// <summary>
        /// Geeft aan of het veld drie elementen bevat.
        /// </summary>
        /// <returns>waar als het veld een combinatie van wegen, steden of een klooster heeft en minder dan 5 steden.</returns>
		public bool Has3Elements()
        {
            // als er effectief 2 buren zijn, dan zijn er 3 elementen:
            //  ofwel: - 1 weg en 1 stad aangrenzend
            //         - 1 kloostertje en 1 weg aangrenzend
            //         - 1 kloostertje en 1 stad aangrenzend
            if (((_roads > 0 && _areas > 0) || ((_roads > 0 && IsCenter()) || (_areas > 0 && IsCenter()))))
            {
                // A tile with five or more town parts does not count, even if it also has a road
                // or a monastery.
                if (!(_areas >= 5))
                    return true;
            }
            return false;
        }
        /// <summary>
        /// geeft aan als deze kant van de tegel een weg of geen weg is.
        /// </summary>
        /// <param name="pos">de positie die we willen weten.</param>
        /// <returns>waar als er een weg aan deze zijde van de tegel zit.</returns>
		public bool IsRoad(int pos)
        {
            // pos must be 0 to 3; CENTER (4) is outside _road and throws IndexOutOfRangeException.
            return _road[pos];
        }
        /// <summary>
        /// het aantal wegen op de tegel
        /// </summary>
        public int NumRoads
        {
            get { return _roads; }
        }
        /// <summary>
        /// geeft aan als deze kant van de tegel een stad of geen stad is.
        /// </summary>
        /// <param name="pos">de positie die we willen weten.</param>
        /// <returns>waar als er een stad aan deze zijde van de tegel zit.</returns>
        public bool IsArea(int pos)
        {
            // pos may be 0 to 4 here, because _area has a CENTER entry.
            return _area[pos];
        }
        /// <summary>
        /// het aantal steden op de tegel
        /// </summary>
        public int NumAreas
        {
            get { return _areas; }
        }
        /// <summary>
        /// Set de eigenschap waardoor dit vakje een weg wordt aan positie pos.
        /// </summary>
        /// <param name="pos">de locatie waar de weg gelocaliseerd is.</param>
		public void SetRoad(int pos)
        {
            // The counter is bumped even when that side was already set, so calling it twice with
            // the same pos makes _roads larger than the number of true entries.
            _road[pos] = true;
            _roads++;
        }
        /// <summary>
        /// Set de eigenschap waardoor dit veld een stad wordt aan positie pos.
        /// </summary>
        /// <param name="pos">de locatie waar de stad gelocaliseerd is.</param>
		public void SetArea(int pos)
        {
            // As with SetRoad, a repeated pos is counted again, and CENTER also counts toward
            // _areas. That affects the five-part limit in Has3Elements.
            _area[pos] = true;
            _areas++;
        }
        /// <summary>
        /// geeft aan als het veld een kloosterveld is
        /// </summary>
        public bool IsCenter()
        {
            return _center;
        }
        /// <summary>
        /// Set de eigenschap waardoor dit veld een klooster wordt.
        /// </summary>
        public void SetCenter()
        {
            _center = true;
        }
        /// <summary>
        /// sleepbaar maken van het veld
        /// </summary>
		public bool drag
        {
            get { return _canDrag; }
            set { _canDrag = value; }
        }
        /// <summary>
        /// geeft aan of dit veld het laatst geplaatste veld is.
        /// </summary>
        public bool last
        {
            get { return _isLast; }
            set { _isLast = value; }
        }
        /// <summary>
        /// bevat het veld een pion
        /// </summary>
        public ArrayList pions
        {
            get { return _pions; }
        }
        #endregion

        #region event handlers
        /// <summary>
        /// hier gebeurt er iets als er op het veld geklikt wordt.
        /// Er wordt getest op de linkse button van de maus en als _canDrag op true staat dan wordt
        /// het sleepproces opgestart. Dit natuurlijk alleen maar bij een linkse klik
        /// op de muis.
        /// </summary>
        /// <param name="sender">van wie het event komt.</param>
        /// <param name="e">informatie over het event.</param>
		private void Field_MouseDown(object sender, MouseEventArgs e)
        {
            // A drag only starts on a left press while drag is true. DoDragDrop blocks until the
            // drop ends and passes this Field as the data.
            if (e.Button == MouseButtons.Left)
            {
                // kijken of we mogen slepen.
                if (_canDrag)
                {
                    // Slepen.
                    DoDragDrop(this, DragDropEffects.Move);
                }
            }
        }
        #endregion

        #region public methods
        /// <summary>
        /// Een veld roteren naar rechts(in de klok) met 90°.
        /// </summary>
		public void Rotate()
        {
            // De roteirung omvat het roteren van de wegen en de steden. dit gebeurt door eerst de data van de eigenschappen op te slaan
            bool[] area = new bool[4];
            bool[] road = new bool[4];
            for (int i = 0; i < 4; i++)
            {
                area[i] = _area[(i + 3) % 4];
                road[i] = _road[(i + 3) % 4];
            }
            // en dan de opgeslage waarden terug te keren naar de eigenschappen.
            for (int i = 0; i < 4; i++)
            {
                _area[i] = area[i];
                _road[i] = road[i];
            }

            Draw();
        }
        /// <summary>
        /// Een pion plaatsen op het veld met een locatieindicator
        /// </summary>
        /// <param name="location">op welk deel van het veld geklikt werd.</param>
        public void SetPion(Field.Locations location)
        {
            // Places a pawn for whoever Game marks as the current player.
            SetPion(location, Game.Instance.currentPlayer);
        }
        /// <summary>
        /// Only places a pawn if the board reports the region under location as free; otherwise
        /// nothing happens and nothing is reported.
        /// </summary>
        public void SetPion(Locations location, Player player)
        {
            if (!player.canSetPion)
                return;
            // passende positie vinden.
            int pos;

            // het soort terrein detecteren.
            Areas area = DetectArea(location);
            // eerst kijken of het op een plaats is zonder aangrenzende pionnen.
            bool canPlace = false;
            switch (area)
            {
                case Areas.ROAD:
                    canPlace = (Game.Instance.board.IsRoadEmpty(this));
                    break;
                case Areas.GRASS:
                    // The grass check works on the nine-way location itself.
                    canPlace = Game.Instance.board.IsGrassEmpty(this, location);
                    break;
                case Areas.MONASTERY:
                    // A monastery click only ever reports MONASTERY when _center is true, so this
                    // check just repeats that rule.
                    canPlace = _center;
                    break;
                case Areas.CITY:
                    pos = GetPosition(location);
                    canPlace = Game.Instance.board.IsAreaEmpty(this, pos);
                    break;
            }
            // pion plaatsen
            if (canPlace)
            {
                Pion pion = new Pion();
                pion.location = location;
                pion.area = area;
                pion.player = player;

                // The pawn is added to the board's controls, not to this Field, so it draws above
                // the tile. field must be set before Draw, which is given this tile's position on
                // the board.
                Game.Instance.board.Controls.Add(pion);
                pion.field = this;
                pion.Draw(Location);

                player.AddPion(pion);
                _pions.Add(pion);

                // set de pion zodat hij weet waar we verder moeten gaan in het testen op volledige regios.
                Game.Instance.pion = pion;
                Game.Instance.form.Log(player.name + " has " + player.NumPions + " pions left.");
            }
        }
        /// <summary>
        /// Een pion verwijderen van dit veld.
        /// </summary>
        /// <param name="pion">de te verwijderen pion.</param>
        public void RemovePion(Pion pion)
        {
            // pion gaat terug bij de speler.
            pion.player.RemovePion(pion);
            // te verwijderen van de controls.
            Game.Instance.board.Controls.Remove(pion);
            // te verwijderen van de array van pionnen op dit veld.
            _pions.Remove(pion);
        }
        /// <summary>
        /// De locatiecode omzetten van 9 locaties naar 4 locaties.
        /// </summary>
        /// <param name="location">de 9 locatiecode die omgezet moet worden naar 4 locaties.</param>
        /// <returns>4 locaties</returns>
		public int GetPosition(Locations location)
        {
            int pos = Field.NORTH;
            switch (location)
            {
                case Locations.NW:
                case Locations.N:
                case Locations.NE:
                    pos = Field.NORTH;
                    break;
                case Locations.SW:
                case Locations.S:
                case Locations.SE:
                    pos = Field.SOUTH;
                    break;
                case Locations.E:
                    pos = Field.EAST;
                    break;
                case Locations.W:
                    pos = Field.WEST;
                    break;
                // The centre takes the first side that is not a town, checking NORTH, then SOUTH,
                // then WEST. If all three are towns, it keeps the default NORTH. EAST is never
                // chosen.
                case Locations.C:
                    if (!IsArea(Field.NORTH))
                    {
                        pos = Field.NORTH;
                    }
                    else if (!IsArea(Field.SOUTH))
                    {
                        pos = Field.SOUTH;
                    }
                    else if (!IsArea(Field.WEST))
                    {
                        pos = Field.WEST;
                    }
                    break;
            }
            return pos;
        }
        #endregion

        #region event handlers
        /// <summary>
        /// Op het veld bewogen binnen het veld. De regio onder de muisaanwijzer wordt opgezocht en getest op volledigheid.
        /// </summary>
        /// <param name="sender">wie gaat het event uit.</param>
        /// <param name="e">data over het event.</param>
		private void Field_MouseMove(object sender, MouseEventArgs e)
        {
            Locations pos = LocateClick(e);
            Areas area = DetectArea(pos);
            int left = 0;
            ArrayList highLights = new ArrayList();
            switch (area)
            {
                case Areas.ROAD:
                    int n = GetPosition(pos);
                    // The single-element array { true } asks the board to highlight what it
                    // walks.
                    Game.Instance.board.IsRoadComplete(this, n, ref left, highLights, new bool[1] { true });
                    break;
                case Areas.GRASS:
                    // Grass uses the nine-way location, not a side index.
                    Game.Instance.board.IsGrassComplete(this, pos, ref left, highLights, new bool[1] { true });
                    break;
                case Areas.CITY:
                    int m = GetPosition(pos);
                    Game.Instance.board.IsAreaComplete(this, m, ref left, highLights, new bool[1] { true });
                    break;
                case Areas.MONASTERY:
                    break;
            }
        }
        /// <summary>
        /// Wat gebeurt er op het veld als de muis het veld verlaat:
        /// De highlights worden verwijderd op dit veld en op de velden rondom dit veld.
        /// </summary>
        private void Field_MouseLeave(object sender, EventArgs e)
        {
            Point pos = Game.Instance.board.FindFieldReal(this);
            ClearHighLightRecursive(pos.X, pos.Y, new ArrayList());
        }

        /// <summary>
        /// de highlights op de velden verwijderen.
        /// </summary>
        /// <param name="x">x-co op het bord</param>
        /// <param name="y">y-co op het bord</param>
        /// <param name="done">alle punten waar we al shcoongemaakt hebben</param>
        private void ClearHighLightRecursive(int x, int y, ArrayList done)
        {
            // als het geen geldig object is moeten we stoppen.
            Board board = Game.Instance.board;
            // Stops at empty grid cells, so the fill never goes beyond the group of tiles
            // connected to where it started.
            if (board.GetTile(x, y) == null || done.Contains(new Point(x, y)))
                return;
            // we stoppen met dit veld het gedone punt.
            done.Add(new Point(x, y));
            // nu starten we de controle.
            // de highlights verwijderen.
            board.GetTile(x, y)._highlights.Clear();
            // tekenen.
            board.GetTile(x, y).Draw();
            // kijken naar links veld.
            ClearHighLightRecursive(x - 1, y, done);
            // kijken naar rechts veld.
            ClearHighLightRecursive(x + 1, y, done);
            // kijken naar onder veld.
            ClearHighLightRecursive(x, y - 1, done);
            // kijken naar boven veld.
            ClearHighLightRecursive(x, y + 1, done);
        }
        /// <summary>
        /// Het veld roteren naar rechts in de klok met 90° of kijken of een pion kan worden toegevoegd.
        /// </summary>
        /// <param name="sender">wie het event veroorzaakte</param>
        /// <param name="e">data over het event.</param>
        private void Field_MouseClick(object sender, MouseEventArgs e)
        {
            // A right click rotates only while the tile can still be dragged. A left click places
            // a pawn only on the tile marked as placed last.
            if (e.Button == MouseButtons.Right)
            {
                if (_canDrag)
                {
                    Rotate();
                }
            }
            else if (e.Button == MouseButtons.Left)
            {
                // kijken naar positie.
                if (_isLast)
                {
                    Locations click = LocateClick(e);
                    SetPion(click);
                }
            }
        }

        /// <summary>
        /// Kijken waar de localizatie van de muisaanwijzer is wanneer deze op het veld klikt.
        /// </summary>
        /// <param name="e">het event van de click</param>
        /// <returns>de locatie op het veld die is aangeklikt.</returns>
        private Locations LocateClick(MouseEventArgs e)
        {
            // bepalen welk vakje er aangeklikt is.
            int pad = 10;
            if (e.X >= (50 - pad) && e.X <= (50 + pad) &&
                e.Y >= (50 - pad) && e.Y <= (50 + pad))
            {
                return Locations.C;
            }
            else if (e.X < (50 - pad) && e.Y < (50 - pad))
            {
                return Locations.NW;
            }
            else if (e.X >= (50 - pad) && e.X <= (50 + pad) && e.Y < (50 - pad))
            {
                return Locations.N;
            }
            else if (e.X > (50 + pad) && e.Y < (50 - pad))
            {
                return Locations.NE;
            }
            else if (e.X < (50 - pad) && e.Y >= (50 - pad) && e.Y <= (50 + pad))
            {
                return Locations.W;
            }
            else if (e.X > (50 + pad) && e.Y >= (50 - pad) && e.Y <= (50 + pad))
            {
                return Locations.E;
            }
            else if (e.X < (50 - pad) && e.Y > (50 + pad))
            {
                return Locations.SW;
            }
            else if (e.X >= (50 - pad) && e.X <= (50 + pad) && e.Y > (50 + pad))
            {
                return Locations.S;
            }
            else if (e.X > (50 + pad) && e.Y > (50 + pad))
            {
                return Locations.SE;
            }
            // Only reached if the cases above leave a gap; it falls back to the centre.
            return Locations.C;
        }
        /// <summary>
        /// Detecteren van wat er op welke plaats van het veld staat (weg, stad, landschap)
        /// </summary>
        /// <param name="location">de plaats van het veld om te detecteren in welk terrein het zit.</param>
        /// <returns>het terrein dat gedetecteerd is</returns>
        private Areas DetectArea(Locations location)
        {
            switch (location)
            {
                case Locations.NW:
                    if (_area[NORTH] && _area[WEST])
                        return Areas.CITY;
                    else
                        return Areas.GRASS;
                case Locations.N:
                    if (_area[NORTH])
                        return Areas.CITY;
                    else if (_road[NORTH])
                        return Areas.ROAD;
                    else
                        return Areas.GRASS;
                case Locations.NE:
                    if (_area[NORTH] && _area[EAST])
                        return Areas.CITY;
                    else
                        return Areas.GRASS;
                case Locations.W:
                    if (_area[WEST])
                        return Areas.CITY;
                    else if (_road[WEST])
                        return Areas.ROAD;
                    else
                        return Areas.GRASS;
                case Locations.C:
                    // The centre checks in this order: centre town, then monastery, then road. So
                    // a town centre hides a monastery, and any road at all makes the centre a
                    // road.
                    if (_area[CENTER])
                        return Areas.CITY;
                    else if (_center)
                        return Areas.MONASTERY;
                    else if (_road[NORTH] || _road[EAST] || _road[SOUTH] || _road[WEST])
                        return Areas.ROAD;
                    else
                        return Areas.GRASS;
                case Locations.E:
                    if (_area[EAST])
                        return Areas.CITY;
                    else if (_road[EAST])
                        return Areas.ROAD;
                    else
                        return Areas.GRASS;
                case Locations.SW:
                    if (_area[SOUTH] && _area[WEST])
                        return Areas.CITY;
                    else
                        return Areas.GRASS;
                case Locations.S:
                    if (_area[SOUTH])
                        return Areas.CITY;
                    else if (_road[SOUTH])
                        return Areas.ROAD;
                    else
                        return Areas.GRASS;
                case Locations.SE:
                    if (_area[SOUTH] && _area[EAST])
                        return Areas.CITY;
                    else
                        return Areas.GRASS;
            }
            return Areas.GRASS;
        }
        #endregion

        #region Network serialization
        /// <summary>
        /// Een representatie van het veld zodat we het programma eventueel over het netwerk kunnen laten gebruiken.
        /// </summary>
        public override string ToString()
        {
            XmlDocument doc = new XmlDocument();
            XmlNode root = doc.CreateNode(XmlNodeType.Element, "tile", "");
            doc.AppendChild(root);

            XmlNode road = doc.CreateNode(XmlNodeType.Element, "road", "");
            root.AppendChild(road);

            XmlAttribute roadNorth = doc.CreateAttribute("north");
            roadNorth.Value = _road[NORTH] ? "1" : "0";
            road.Attributes.Append(roadNorth);

            XmlAttribute roadEast = doc.CreateAttribute("east");
            roadEast.Value = _road[EAST] ? "1" : "0";
            road.Attributes.Append(roadEast);

            XmlAttribute roadSouth = doc.CreateAttribute("south");
            roadSouth.Value = _road[SOUTH] ? "1" : "0";
            road.Attributes.Append(roadSouth);

            XmlAttribute roadWest = doc.CreateAttribute("west");
            roadWest.Value = _road[WEST] ? "1" : "0";
            road.Attributes.Append(roadWest);


            XmlNode area = doc.CreateNode(XmlNodeType.Element, "area", "");
            root.AppendChild(area);

            XmlAttribute areaNorth = doc.CreateAttribute("north");
            areaNorth.Value = _area[NORTH] ? "1" : "0";
            area.Attributes.Append(areaNorth);

            XmlAttribute areaEast = doc.CreateAttribute("east");
            areaEast.Value = _area[EAST] ? "1" : "0";
            area.Attributes.Append(areaEast);

            XmlAttribute areaSouth = doc.CreateAttribute("south");
            areaSouth.Value = _area[SOUTH] ? "1" : "0";
            area.Attributes.Append(areaSouth);

            XmlAttribute areaWest = doc.CreateAttribute("west");
            areaWest.Value = _area[WEST] ? "1" : "0";
            area.Attributes.Append(areaWest);

            XmlAttribute areaCenter = doc.CreateAttribute("center");
            areaCenter.Value = _area[CENTER] ? "1" : "0";
            area.Attributes.Append(areaCenter);

            XmlNode center = doc.CreateNode(XmlNodeType.Element, "center", "");
            center.AppendChild(_center ? doc.CreateTextNode("1") : doc.CreateTextNode("0"));
            root.AppendChild(center);

            StringWriter sw = new StringWriter();
            XmlTextWriter xw = new XmlTextWriter(sw);
            doc.WriteTo(xw);
            xw.Flush();
            sw.Flush();
            return sw.ToString();
        }

        /// <summary>
        /// External entities are not resolved because XmlResolver is null. The input must have
        /// &lt;center&gt;, &lt;road&gt; and &lt;area&gt; child nodes, or the overload below throws
        /// NullReferenceException.
        /// </summary>
        public static Field FromString(string input)
        {
            XmlDataDocument data = new XmlDataDocument();
            data.XmlResolver = null;
            data.LoadXml(input);
            XmlNode tile = data.DocumentElement;
            return FromString(tile);
        }
        /// <summary>
        /// terug ophalen van de gegevens bekomen via een netwerk en reconstrueren van het veld.
        /// </summary>
        /// <param name="child">Het veld dat bekomen is over het netwerk.</param>
        public static Field FromString(XmlNode child)
        {
            Field resultaat = new Field();
            //the center (monastery)
            //    2: center
            int center = Convert.ToInt32(child.SelectSingleNode("center").FirstChild.Value);
            //the roads
            //    4: roads: north - east - south - west
            XmlAttributeCollection roadsc = child.SelectSingleNode("road").Attributes;
            //the areas
            //    5: areas: north - east - south - west - center
            XmlAttributeCollection areasc = child.SelectSingleNode("area").Attributes;

            if (center == 1)
                resultaat.SetCenter();
            foreach (XmlAttribute road in roadsc)
            {
                switch (road.Name)
                {
                    case "north":
                        if (road.Value == "1")
                            resultaat.SetRoad(NORTH);
                        break;
                    case "east":
                        if (road.Value == "1")
                            resultaat.SetRoad(EAST);
                        break;
                    case "south":
                        if (road.Value == "1")
                            resultaat.SetRoad(SOUTH);
                        break;
                    case "west":
                        if (road.Value == "1")
                            resultaat.SetRoad(WEST);
                        break;
                }
            }
            foreach (XmlAttribute area in areasc)
            {
                switch (area.Name)
                {
                    case "north":
                        if (area.Value == "1")
                            resultaat.SetArea(NORTH);
                        break;
                    case "east":
                        if (area.Value == "1")
                            resultaat.SetArea(EAST);
                        break;
                    case "south":
                        if (area.Value == "1")
                            resultaat.SetArea(SOUTH);
                        break;
                    case "west":
                        if (area.Value == "1")
                            resultaat.SetArea(WEST);
                        break;
                    case "center":
                        if (area.Value == "1")
                            resultaat.SetArea(CENTER);
                        break;
                }
            }

            return resultaat;
        }
        #endregion

        #region HighLight methods
        /// <summary>
        /// pos is a side index 0 to 3. Rectangles are in the 100x100 tile space, and Contains stops
        /// duplicates because Rectangle compares by value.
        /// </summary>
        public void HighLight(Areas area, int pos)
        {
            switch (area)
            {
                case Areas.ROAD:
                    // geen rotaties nodig.
                    switch (pos)
                    {
                        case 0:// north
                            Rectangle north = new Rectangle(40, 0, 20, 40);
                            if (!_highlights.Contains(north))
                            {
                                _highlights.Add(north);
                            }
                            break;
                        case 1:// east
                            Rectangle east = new Rectangle(60, 40, 40, 20);
                            if (!_highlights.Contains(east))
                            {
                                _highlights.Add(east);
                            }
                            break;
                        case 2:// south
                            Rectangle south = new Rectangle(40, 60, 20, 40);
                            if (!_highlights.Contains(south))
                            {
                                _highlights.Add(south);
                            }
                            break;
                        case 3:// west
                            Rectangle west = new Rectangle(0, 40, 40, 20);
                            if (!_highlights.Contains(west))
                            {
                                _highlights.Add(west);
                            }
                            break;
                    }
                    // in het center:
                    if (_roads < 3 && _roads > 0)
                    {
                        Rectangle center = new Rectangle(40, 40, 20, 20);
                        if (!_highlights.Contains(center))
                        {
                            _highlights.Add(center);
                        }
                    }
                    break;
                case Areas.CITY:
                    switch (pos)
                    {
                        case 0: // north
                            Rectangle northOuter = new Rectangle(0, 0, 100, 20);
                            Rectangle northInner = new Rectangle(20, 20, 60, 20);
                            // Both strips of a side are added only together, so one strip can
                            // never end up without the other.
                            if (!_highlights.Contains(northOuter) && !_highlights.Contains(northInner))
                            {
                                _highlights.Add(northOuter);
                                _highlights.Add(northInner);
                            }
                            break;
                        case 1: // east
                            Rectangle eastOuter = new Rectangle(80, 0, 20, 100);
                            Rectangle eastInner = new Rectangle(60, 20, 20, 60);
                            if (!_highlights.Contains(eastOuter) && !_highlights.Contains(eastInner))
                            {
                                _highlights.Add(eastOuter);
                                _highlights.Add(eastInner);
                            }
                            break;
                        case 2: // south
                            Rectangle southOuter = new Rectangle(0, 80, 100, 20);
                            Rectangle southInner = new Rectangle(20, 60, 60, 20);
                            if (!_highlights.Contains(southOuter) && !_highlights.Contains(southInner))
                            {
                                _highlights.Add(southOuter);
                                _highlights.Add(southInner);
                            }
                            break;
                        case 3: // west
                            Rectangle westOuter = new Rectangle(0, 0, 20, 100);
                            Rectangle westInner = new Rectangle(20, 20, 20, 60);
                            if (!_highlights.Contains(westOuter) && !_highlights.Contains(westInner))
                            {
                                _highlights.Add(westOuter);
                                _highlights.Add(westInner);
                            }
                            break;
                    }
                    // center
                    if (_area[CENTER])
                    {
                        Rectangle center = new Rectangle(40, 40, 20, 20);
                        if (!_highlights.Contains(center))
                        {
                            _highlights.Add(center);
                        }
                    }
                    break;
            }
            // nu alle gevonden highlights opmasken.
            Mask();
        }
        /// <summary>
        /// Highlights one cell of a 3x3 grid of 33-pixel cells, the grid used for grass; a 1-pixel
        /// strip on the right and bottom is left uncovered.
        /// </summary>
        public void HighLight(Areas area, Locations pos)
        {
            Rectangle high = new Rectangle();
            switch (pos)
            {
                case Locations.NW:
                    high = new Rectangle(0, 0, 33, 33);
                    break;
                case Locations.N:
                    high = new Rectangle(33, 0, 33, 33);
                    break;
                case Locations.NE:
                    high = new Rectangle(66, 0, 33, 33);
                    break;
                case Locations.W:
                    high = new Rectangle(0, 33, 33, 33);
                    break;
                case Locations.C:
                    high = new Rectangle(33, 33, 33, 33);
                    break;
                case Locations.E:
                    high = new Rectangle(66, 33, 33, 33);
                    break;
                case Locations.SW:
                    high = new Rectangle(0, 66, 33, 33);
                    break;
                case Locations.S:
                    high = new Rectangle(33, 66, 33, 33);
                    break;
                case Locations.SE:
                    high = new Rectangle(66, 66, 33, 33);
                    break;
            }
            if (!_highlights.Contains(high))
            {
                _highlights.Add(high);
            }
            Mask();
        }
        #endregion

        /// <summary>
        /// Redraws the tile and then lays the mask image over each stored highlight rectangle.
        /// </summary>
        public void Mask()
        {
            Draw();
            Graphics g = Graphics.FromImage(this.Image);
            Bitmap mask;
            // The mask lies beside the other images, in StartupPath/images.
            if (File.Exists(Application.StartupPath + "/images/mask.png"))
            {
                mask = (Bitmap)Bitmap.FromFile(Application.StartupPath + "/images/mask.png");
            }
            else
            {
                mask = new Bitmap(100, 100); // dummy data
            }
            foreach (Rectangle r in _highlights)
            {
                // zet alleen het masker op de plaatsen van de highlights.
                g.DrawImage(mask, r);
            }
            g.Dispose();
            mask.Dispose();
        }

        #region properties
        /// <summary>
        /// geeft aan als dit veld het laatste veld is dat geplaatst is op het bord.
        /// </summary>
		public bool isLast
        {
            // Write-only alias for last; both set the same field.
            set { _isLast = value; }
        }
        #endregion
    }
}
