/*
 * Keeps the board of a tile game as a WinForms panel. It loads the tile pool from XML, hands out
 * tiles, checks and records where they are laid, and walks roads, areas and grass to learn whether
 * they are closed, which pawns stand on them and how many tiles or closed cities they take in.
 * Cells are addressed by signed row and column around a start cell at (0,0); fromReal folds these
 * into non-negative array indices and toReal turns them back. LayStartTile has to run before any
 * other tile can be accepted, and drag-and-drop checks the drop cell with CanLayTile before
 * handing the tile to Game.Instance.LayTile. The three walks share one pattern: a done list stops
 * revisits, empty mode returns false on the first pawn found, and counting mode collects the pawns
 * instead.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;

namespace Tungrorum
{
    /// <summary>
    /// Panel whose child controls are the laid tiles, each placed in its own 100-pixel square.
    /// </summary>
    public class Board : Panel
    {
	    /// <summary>
	    /// Edge length in cells of the square grid and of the panel; it equals the number of tiles
	    /// loaded from XML.
	    /// </summary>
	    int _size;
	    /// <summary>
	    /// Jagged _size by _size array; [fromReal(row)][fromReal(column)] holds the tile laid at
	    /// that signed position, or null.
	    /// </summary>
	    Field[][] _fields;
        /// <summary>
        /// Tiles not yet handed out; GiveTile and GiveStartTile take from it and RestoreTile puts
        /// tiles back.
        /// </summary>
        List<Field> _available = new List<Field>();

	    /// <summary>
	    /// LoadXml must run first, because the grid size comes from the number of tiles loaded.
	    /// With 10 tiles the grid is 10 by 10 cells and the panel 1000 by 1000 pixels. Setting
	    /// AllowDrop is what lets the three drag handlers receive events.
	    /// </summary>
	    public Board(string file)
	    {
            LoadXml(file);
            _size = _available.Count;
            _fields = new Field[_size][];
            for (int i = 0; i < _size; i++)
            {
                _fields[i] = new Field[_size];
            }

            Size = new Size(_size * 100, _size * 100);
            DragEnter += new DragEventHandler(Board_DragEnter);
            DragLeave += new EventHandler(Board_DragLeave);
            DragDrop += new DragEventHandler(Board_DragDrop);
            AllowDrop = true;
	    }

        /// <summary>
        /// Builds the pool from every tile element under a tiles element. Field.FromString parses
        /// each one once into a template, and then as many copies as its quantity child gives are
        /// made with the Field copy constructor. The template itself is never added, so a quantity
        /// of 0 adds nothing. A missing quantity element or text that is not a number makes the
        /// load throw.
        /// </summary>
        private void LoadXml(string file)
        {
            XmlDataDocument doc = new XmlDataDocument();
            doc.Load(file);

            XmlNode node = doc.DocumentElement;
            XmlNodeList nodes = node.SelectNodes("//tiles/tile");

            foreach (XmlNode n in nodes)
            {
                int quantity = Convert.ToInt32(n.SelectSingleNode("quantity").FirstChild.Value);
                Field newField = Field.FromString(n);
                for (int i = 0; i < quantity; i++)
                {
                    // Each copy is a separate object, which matters because FindField and the
                    // walks compare tiles by reference.
                    Field copy = new Field(newField);
                    _available.Add(copy);
                }
            }
        }

        /// <summary>
        /// Sets every cell of the grid to null. Tile controls already added to the panel and the
        /// tile pool are left as they are.
        /// </summary>
        private void ClearBoard()
        {

            for (int i = 0; i < _size; i++)
            {
                for (int j = 0; j < _size; j++)
                {
                    _fields[i][j] = null;
                }
            }
            GC.Collect();
        }

        /// <summary>
        /// Redraws each laid tile and skips empty cells.
        /// </summary>
        public void Draw()
        {
            for (int i = 0; i < _size; i++)
            {
                for (int j = 0; j < _size; j++)
                {
                    if (_fields[i][j] != null)
                        _fields[i][j].Draw();
                }
            }
        }

        /// <summary>
        /// Lays a tile at signed row ii and column jj and does no rule check of its own; CanLayTile
        /// is where placement is tested. The row sets the pixel Y and the column sets X. With _size
        /// 10, ii = -1 and jj = 2 give index [2][3] and location (700, 400).
        /// </summary>
        public void LayTile(int ii, int jj, Field tile)
        {
            // Game.Instance keeps the last tile laid and its signed row and column.
            Game.Instance.field = tile;
            Game.Instance.point = new Point(ii, jj);
            int xx = fromReal(ii);
            int yy = fromReal(jj);
            _fields[xx][yy] = tile;
            _fields[xx][yy].Location = new Point((jj + _size / 2) * 100, (ii + _size / 2) * 100);
            _fields[xx][yy].Size = new Size(100, 100);
            // The tile shows inside the panel at its Location only once it is added as a child
            // control.
            this.Controls.Add(_fields[xx][yy]);
            _fields[xx][yy].Draw();
        }

        /// <summary>
        /// Takes the start tile from the pool and lays it at signed (0,0), index [0][0]. CanLayTile
        /// needs a laid neighbour, so no other tile can be accepted until this has run.
        /// </summary>
        public void LayStartTile()
        {
            _fields[0][0] = GiveStartTile();
            // The start tile sits at signed coordinate (0,0), which is drawn at pixel
            // (_size/2)*100, the formula LayTile uses.
            _fields[0][0].Location = new Point((_size / 2) * 100, (_size / 2) * 100);
            _fields[0][0].Size = new Size(100, 100);
            this.Controls.Add(_fields[0][0]);
            _fields[0][0].Draw();
        }

        /// <summary>
        /// Number of tiles still in the pool.
        /// </summary>
        public int available
        {
            get
            {
                return _available.Count;
            }
        }

        public int size
        {
            get
            {
                return _size;
            }
        }

        /// <summary>
        /// Tries four orientations. For each one it scans every signed row and column from
        /// -(_size/2)+1 to _size/2-1 and stops at the first cell CanLayTile accepts. Rotate is
        /// called once after each orientation tried, the one that succeeded included, so a tile
        /// that fits on the first pass comes back turned once, and a tile that fits nowhere has
        /// been turned four times. With _size 10 the scan covers -4 to 4.
        /// </summary>
        public bool CanLayTileSomewhere(Field tile)
        {
            bool turn = false;
            for (int k = 0; k < 4 && !turn; k++)
            {
                for (int i = (_size / -2) + 1; i < size / 2 && !turn; i++)
                {
                    for (int j = (_size / -2) + 1; j < size / 2 && !turn; j++)
                    {
                        if (CanLayTile(i, j, tile))
                        {
                            turn = true;
                        }
                    }
                }
                tile.Rotate();
            }
            return turn;
        }

        /// <summary>
        /// Accepts a cell only if it is empty, has at least one laid neighbour, and every laid
        /// neighbour agrees with the tile on the shared edge for both road and area. Row i-1 is the
        /// neighbour to the north, so its SOUTH edge meets the tile's NORTH edge; columns work the
        /// same way with EAST and WEST.
        /// </summary>
        public bool CanLayTile(int i, int j, Field tile)
        {
            bool atLeastOneNeighbour = false;
            bool allEqualNeighb = true;

            // Signed coordinates are turned into array indices for every lookup. A cell at index
            // _size or beyond has no place in the array, so no tile can be laid there.
            if (fromReal(i) >= _fields.Length || fromReal(j) >= _fields.Length || _fields[fromReal(i)][fromReal(j)] != null)
                return false;

            // Each neighbour checks its index against the array length before it is read.
            if (fromReal(i - 1) < _fields.Length && _fields[fromReal(i - 1)][fromReal(j)] != null)
            {
                atLeastOneNeighbour = true;
                if (_fields[fromReal(i - 1)][fromReal(j)].IsRoad(Field.SOUTH) != tile.IsRoad(Field.NORTH) || _fields[fromReal(i - 1)][fromReal(j)].IsArea(Field.SOUTH) != tile.IsArea(Field.NORTH))
                {
                    allEqualNeighb = false;
                }
                
            }
            if (fromReal(i + 1) < _fields.Length && _fields[fromReal(i + 1)][fromReal(j)] != null)
            {
                atLeastOneNeighbour = true;
                if (_fields[fromReal(i + 1)][fromReal(j)].IsRoad(Field.NORTH) != tile.IsRoad(Field.SOUTH) || _fields[fromReal(i + 1)][fromReal(j)].IsArea(Field.NORTH) != tile.IsArea(Field.SOUTH))
                {
                    allEqualNeighb = false;
                }
                
            }
            if (fromReal(j - 1) < _fields.Length && _fields[fromReal(i)][fromReal(j - 1)] != null)
            {
                atLeastOneNeighbour = true;
                if (_fields[fromReal(i)][fromReal(j - 1)].IsRoad(Field.EAST) != tile.IsRoad(Field.WEST) || _fields[fromReal(i)][fromReal(j - 1)].IsArea(Field.EAST) != tile.IsArea(Field.WEST))
                {
                    allEqualNeighb = false;
                }
            }
            if (fromReal(j + 1) < _fields.Length && _fields[fromReal(i)][fromReal(j + 1)] != null)
            {
                atLeastOneNeighbour = true;
                if (_fields[fromReal(i)][fromReal(j + 1)].IsRoad(Field.WEST) != tile.IsRoad(Field.EAST) || _fields[fromReal(i)][fromReal(j + 1)].IsArea(Field.WEST) != tile.IsArea(Field.EAST))
                {
                    allEqualNeighb = false;
                }
            }

            // Both flags are needed: a cell with no neighbour passes the edge test with nothing to
            // compare, so atLeastOneNeighbour is what keeps a new tile joined to the laid ones.
            if (atLeastOneNeighbour)
            {
                if (allEqualNeighb)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Picks a random start in the pool and walks forward, wrapping round, until it reaches a
        /// tile for which Has3Elements is true, then removes that tile and returns it. The loop
        /// only ends on such a tile, so the pool must hold one, and an empty pool makes the
        /// remainder divide by zero.
        /// </summary>
        public Field GiveStartTile()
        {
            Random r = new Random();
            // Random.Next is never negative, so the remainder is a valid index; Next giving 23
            // with 10 tiles starts at index 3.
            int i = r.Next() % _available.Count;
            Field tile2Give = _available[i];
            while (!tile2Give.Has3Elements())
            {
                i = ((i + 1) % _available.Count);
                tile2Give = _available[i];
            }
            _available.Remove(tile2Give);
            return tile2Give;
        }

        /// <summary>
        /// Hands out a tile that can be laid somewhere on the board if the pool holds one, sized to
        /// one 100-pixel cell, and throws once the pool is empty.
        /// </summary>
        public Field GiveTile()
        {
            if (_available.Count == 0)
                throw new Exception("Geen tegels meer beschikbaar");

            Random r = new Random();
            int i = r.Next() % _available.Count;
            Field tile2Give = _available[i];
            // Walks forward from a random start until a tile fits somewhere. If no remaining tile
            // fits, the last one tried is given all the same, once every tile has been tried.
            // CanLayTileSomewhere also leaves each tile it tests rotated.
            int tried = 1;
            // Because && short-circuits, tried only goes up when a tile does not fit. With 3 tiles
            // in the pool, two misfits take tried from 1 to 2 and from 2 to 3 as the walk moves
            // on, and the third misfit finds 3 < 3 false, so the third tile is the one given.
            while (!CanLayTileSomewhere(tile2Give) && tried++ < _available.Count)
            {
                i = ((i + 1) % _available.Count);
                tile2Give = _available[i];
            }
            _available.Remove(tile2Give);
            tile2Give.Size = new Size(100, 100);
            return tile2Give;
        }

        /// <summary>
        /// Puts a tile back into the pool so it can be handed out again.
        /// </summary>
        public void RestoreTile(Field tile)
        {
            _available.Add(tile);
        }

        /// <summary>
        /// Folds a signed coordinate into a non-negative index. 0 maps to 0, a positive n to 2n-1
        /// and a negative n to -2n, so 1, -1, 2 and -2 land on 1, 2, 3 and 4. The result is never
        /// negative, which is why callers check only the upper bound.
        /// </summary>
        private int fromReal(int i)
        {
            if (i == 0) return 0;
            return (i > 0) ? i * 2 - 1 : i * -2;
        }

        /// <summary>
        /// Inverse of fromReal: an odd index gives (i+1)/2 and an even one gives -i/2, so 3 gives 2
        /// and 4 gives -2. In C#, -1 % 2 is -1, so the not-found index -1 takes the odd branch and
        /// maps to 0.
        /// </summary>
        private int toReal(int i)
        {
            if (i == 0) return 0;
            return (i % 2 == 0) ? i / -2 : (i + 1) / 2;
        }

        /// <summary>
        /// Shows a hand cursor and allows a move only while the dragged data is a Field.
        /// </summary>
        void Board_DragEnter(object sender, DragEventArgs e)
        {
            if (e.Data.GetDataPresent(typeof(Field)))
            {
                Cursor = Cursors.Hand;
                e.Effect = DragDropEffects.Move;
            }
            else
            {
                Cursor = Cursors.Default;
            }
        }

        /// <summary>
        /// Turns the drop point from screen pixels into panel pixels and then into a cell: every
        /// 100 pixels is one cell, and subtracting size/2 gives signed coordinates, with Y as the
        /// row and X as the column. With size 10, a drop at panel pixel (720, 430) gives row -1 and
        /// column 2. The tile comes from Game.Instance.form.newField, not from the drag data, and a
        /// drop on a cell CanLayTile rejects changes nothing.
        /// </summary>
        void Board_DragDrop(object sender, DragEventArgs e)
        {
            Cursor = Cursors.Default;
            Point pos = this.PointToClient(new Point(e.X, e.Y));
            int posX = pos.X / 100;
            int posY = pos.Y / 100;
            if (CanLayTile(posY - size / 2, posX - size / 2, Game.Instance.form.newField))
            {
                Game.Instance.NextPlayerStatus = true;
                Game.Instance.form.newField.drag = false;
                Game.Instance.form.newField.last = true;
                Game.Instance.LayTile(posY - size / 2, posX - size / 2, Game.Instance.form.newField);
                Game.Instance.form.newField = null;
            }
        }

        void Board_DragLeave(object sender, EventArgs e)
        {
            Cursor = Cursors.Default;
        }

        /// <summary>
        /// Searches the whole grid for this tile by reference. It returns array indices, not signed
        /// coordinates, and (-1,-1) when the tile is not laid.
        /// </summary>
        public Point FindField(Field field)
        {
            for (int i = 0; i < size; i++)
            {
                for (int j = 0; j < size; j++)
                {
                    if (_fields[i][j] == field)
                    {
                        return new Point(i, j);
                    }
                }
            }
            return new Point(-1, -1);
        }

        /// <summary>
        /// Signed position of a laid tile. Since toReal(-1) is 0, a tile that is not on the board
        /// comes back as (0,0), the start cell.
        /// </summary>
        public Point FindFieldReal(Field field)
        {
            Point p = FindField(field);
            return new Point(toReal(p.X), toReal(p.Y));
        }

        /// <summary>
        /// Tile at a signed position, or null when the cell is empty or its index falls past the
        /// grid. fromReal never gives a negative index, so only the upper bound can fail.
        /// </summary>
        public Field GetTile(int i, int j)
        {
            int xx = fromReal(i);
            int yy = fromReal(j);
            if (Math.Abs(xx) >= _size || Math.Abs(yy) >= _size)
                return null;

            return _fields[fromReal(i)][fromReal(j)];
        }

        /// <summary>
        /// True when no pawn stands on the road through this tile. The walk starts with entry edge
        /// -1, so on the first tile only pawns on road edges of a tile with fewer than three roads,
        /// or in the centre, are looked at, and on a tile with three or more roads no edge is
        /// followed at all.
        /// </summary>
        public bool IsRoadEmpty(Field field)
        {
            int tiles = 0;
            ArrayList pions = new ArrayList();
            Point p = FindField(field);
            return RoadRecursive(true, toReal(p.X), toReal(p.Y), new ArrayList(), -1, false, ref tiles, pions);
        }

        /// <summary>
        /// Tells whether the road leaving this tile through edge position is closed at every end.
        /// tiles receives the number of tiles on the road and pions the pawns on it.
        /// </summary>
        public bool IsRoadComplete(Field field, int position, ref int tiles, ArrayList pions, params bool[] doHighlight)
        {
            // Highlighting is on only when exactly one extra argument is passed and it is true; no
            // argument, false, or more than one argument leave it off.
            bool highlight = false;
            if (doHighlight.Length == 1 && doHighlight[0])
                highlight = true;
            Point p = FindField(field);
            return RoadRecursive(false, toReal(p.X), toReal(p.Y), new ArrayList(), position, highlight, ref tiles, pions);
        }

        /// <summary>
        /// Depth-first walk over one road, given signed coordinates and the edge it came in by
        /// (from). A tile with fewer than three roads carries the road through all of its road
        /// edges; a tile with three or more ends it, so there only the entry edge is followed. In
        /// empty mode the first pawn found gives false. Otherwise pawns are collected, and false
        /// means the road runs into an empty cell.
        /// </summary>
        private bool RoadRecursive(bool checkEmpty, int xx, int yy, ArrayList done, int from, bool highlight, ref int tiles, ArrayList pions)
        {
            int x = fromReal(xx);
            int y = fromReal(yy);
            // An empty neighbour, or a cell past the array, means the road is open. That still
            // counts as empty, but it does not count as complete.
            if (x >= _size || y >= _size || _fields[x][y] == null)
            {
                if (checkEmpty)
                    return true;
                else 
                    return false;
            }
            // done holds tiles, not edges, so each tile is walked once and a road that loops back
            // stops here; true keeps the result from depending on the revisit.
            if (done.Contains(_fields[x][y]))
            {
                return true;
            }
            // In empty mode, a tile whose entry edge is not road is not part of this road, so the
            // walk stops there.
            if (checkEmpty && from >= 0)
            {
                if (!_fields[x][y].IsRoad(from))
                {
                    return true;
                }
            }
            // The tile is marked before its pawns and edges are looked at, so an edge that leads
            // back to it stops at the done check.
            done.Add(_fields[x][y]);
            tiles++;    
            // Pawns on this road are an edge pawn whose edge is road on a tile with fewer than
            // three roads, a pawn on the edge the walk came in by, or a centre pawn on any tile
            // that has a road.
            foreach (Pion p in _fields[x][y].pions)
            {
                // On a junction only the pawn on the edge the walk came in through is on this road.
                if (p.location == Field.Locations.N && _fields[x][y].IsRoad(Field.NORTH) && _fields[x][y].NumRoads < 3
                     || p.location == Field.Locations.E && _fields[x][y].IsRoad(Field.EAST) && _fields[x][y].NumRoads < 3
                     || p.location == Field.Locations.S && _fields[x][y].IsRoad(Field.SOUTH) && _fields[x][y].NumRoads < 3
                     || p.location == Field.Locations.W && _fields[x][y].IsRoad(Field.WEST) && _fields[x][y].NumRoads < 3

                     || p.location == Field.Locations.N && from == Field.NORTH
                     || p.location == Field.Locations.E && from == Field.EAST
                     || p.location == Field.Locations.S && from == Field.SOUTH
                     || p.location == Field.Locations.W && from == Field.WEST)
                {
                    if (checkEmpty)
                        return false;
                    else
                        pions.Add(p);
                }
                else if (p.location == Field.Locations.C && (_fields[x][y].IsRoad(Field.NORTH) || _fields[x][y].IsRoad(Field.EAST) || _fields[x][y].IsRoad(Field.SOUTH) || _fields[x][y].IsRoad(Field.WEST)))
                {
                    if (checkEmpty)
                        return false;
                    else
                        pions.Add(p);
                }
            }
            // Each road edge leads to the neighbour across it, entered through the opposite edge:
            // NORTH goes up a row (xx-1), EAST right a column, SOUTH down a row and WEST left a
            // column. Without highlight, the first branch that returns false ends the walk at
            // once. With highlight every branch is walked so the whole road is lit, and a false
            // branch is not passed up.
            if (_fields[x][y].IsRoad(Field.NORTH))
            {
                if (_fields[x][y].NumRoads < 3 || from == Field.NORTH)
                {
                    if (highlight)
                        _fields[x][y].HighLight(Field.Areas.ROAD, Field.NORTH);
                    if (!RoadRecursive(checkEmpty, xx - 1, yy, done, Field.SOUTH, highlight, ref tiles, pions) && !highlight)
                        return false;
                }
            }
            if (_fields[x][y].IsRoad(Field.EAST))
            {
                if (_fields[x][y].NumRoads < 3 || from == Field.EAST)
                {
                    if (highlight)
                        _fields[x][y].HighLight(Field.Areas.ROAD, Field.EAST);
                    if (!RoadRecursive(checkEmpty, xx, yy + 1, done, Field.WEST, highlight, ref tiles, pions) && !highlight)
                        return false;
                }
            }
            if (_fields[x][y].IsRoad(Field.SOUTH))
            {
                if (_fields[x][y].NumRoads < 3 || from == Field.SOUTH)
                {
                    if (highlight)
                        _fields[x][y].HighLight(Field.Areas.ROAD, Field.SOUTH);
                    if (!RoadRecursive(checkEmpty, xx + 1, yy, done, Field.NORTH, highlight, ref tiles, pions) && !highlight)
                        return false;
                }
            }
            if (_fields[x][y].IsRoad(Field.WEST))
            {
                if (_fields[x][y].NumRoads < 3 || from == Field.WEST)
                {
                    if (highlight)
                        _fields[x][y].HighLight(Field.Areas.ROAD, Field.WEST);
                    if (!RoadRecursive(checkEmpty, xx, yy - 1, done, Field.EAST, highlight, ref tiles, pions) && !highlight)
                        return false;
                }
            }

            // Reached when every branch followed came back true, or in highlight mode after all
            // branches have been walked.
            return true;
        }

        /// <summary>
        /// True when no pawn stands on the area this tile has at edge position; the tile count
        /// gathered is thrown away.
        /// </summary>
        public bool IsAreaEmpty(Field field, int position)
        {
            int cities = 0;
            ArrayList pions = new ArrayList();
            Point p = FindField(field);
            return AreaRecursive(true, toReal(p.X), toReal(p.Y), new ArrayList(), position, false, ref cities, pions);
        }

        /// <summary>
        /// Tells whether the area at edge position of this tile is closed on every side. tiles gets
        /// the number of distinct tiles in it and pions its distinct pawns.
        /// </summary>
        public bool IsAreaComplete(Field field, int position, ref int tiles, ArrayList pions, params bool[] doHighlight)
        {
            bool highlight = false;
            if (doHighlight.Length == 1 && doHighlight[0])
                highlight = true;
            Point p = FindField(field);
            return AreaRecursive(false, toReal(p.X), toReal(p.Y), new ArrayList(), position, highlight, ref tiles, pions);
        }

        /// <summary>
        /// Same as the overload above, but it uses the caller's done list, so the pairs walked stay
        /// recorded after the call. GrassRecursive passes its areas list here and later asks
        /// AreaChecked whether a city edge is already in that list.
        /// </summary>
        public bool IsAreaComplete(Field field, int position, ref int tiles, ArrayList pions, ArrayList done, params bool[] doHighlight)
        {
            bool highlight = false;
            if (doHighlight.Length == 1 && doHighlight[0])
                highlight = true;
            Point p = FindField(field);
            return AreaRecursive(false, toReal(p.X), toReal(p.Y), done, position, highlight, ref tiles, pions);
        }

        /// <summary>
        /// Depth-first walk over one area. done holds two-item lists of a tile and the edge it was
        /// entered through, so a tile may be entered again through another edge but never twice
        /// through the same one, and that is what ends the walk. An empty cell gives true in empty
        /// mode and false otherwise, as in RoadRecursive.
        /// </summary>
        private bool AreaRecursive(bool checkEmpty, int xx, int yy, ArrayList done, int from, bool highlight, ref int tiles, ArrayList pions)
        {
            bool equal = false;
            bool tileDone = false;
            int x = fromReal(xx);
            int y = fromReal(yy);
            
            // A cell past the array is empty, as in the null check below.
            if (x >= _size || y >= _size)
                return checkEmpty;
            ArrayList check = new ArrayList();
            // equal means this tile was entered through this same edge before; tileDone means it
            // was entered through any edge, so it is not counted a second time.
            foreach (ArrayList l in done)
            {
                if (l[0] == _fields[x][y] && (int)l[1] == from)
                {
                    equal = true;
                }
                if (l[0] == _fields[x][y])
                {
                    tileDone = true;
                }
            }
            check.Add(_fields[x][y]);
            check.Add(from);
            if (_fields[x][y] == null)
            {
                if (checkEmpty)
                    return true;
                else
                    return false;
            }
            // A tile with no area at the entry edge is not part of this area, so the walk goes no
            // further and no pair is stored. On the first call this covers a position where the
            // tile has no area.
            if (!_fields[x][y].IsArea(from) || equal)
            {
                return true;
            }
            done.Add(check);
            if (!tileDone)
                tiles++;
            // Pawns on this area are an edge or centre pawn whose spot is area, or a corner pawn
            // whose two edges are both area. The Contains check keeps each pawn once, since its
            // tile may be entered through several edges.
            foreach (Pion p in _fields[x][y].pions)
            {
                if (p.location == Field.Locations.N && _fields[x][y].IsArea(Field.NORTH)
                    || p.location == Field.Locations.E && _fields[x][y].IsArea(Field.EAST)
                    || p.location == Field.Locations.S && _fields[x][y].IsArea(Field.SOUTH)
                    || p.location == Field.Locations.W && _fields[x][y].IsArea(Field.WEST)
                    || p.location == Field.Locations.C && _fields[x][y].IsArea(Field.CENTER))
                {
                    if (checkEmpty)
                        return false;
                    else if (!pions.Contains(p))
                        pions.Add(p);
                }
                else if (p.location == Field.Locations.SE && _fields[x][y].IsArea(Field.SOUTH) && _fields[x][y].IsArea(Field.EAST)
                    || p.location == Field.Locations.SW && _fields[x][y].IsArea(Field.SOUTH) && _fields[x][y].IsArea(Field.WEST)
                    || p.location == Field.Locations.NE && _fields[x][y].IsArea(Field.NORTH) && _fields[x][y].IsArea(Field.EAST)
                    || p.location == Field.Locations.NW && _fields[x][y].IsArea(Field.NORTH) && _fields[x][y].IsArea(Field.WEST))
                {
                    if (checkEmpty)
                        return false;
                    else if (!pions.Contains(p))
                        pions.Add(p);
                }
            }
            // Each area edge is followed to the neighbour across it, except the edge straight
            // opposite the entry when no west, east or centre area joins the two. For example, a
            // tile with city only on NORTH and SOUTH, entered through SOUTH, does not go on to
            // NORTH, so its two cities stay separate.
            if (_fields[x][y].IsArea(Field.NORTH))
            {
                // The entry edge itself is followed back too. The neighbour is then entered
                // through its facing edge, which is stored as a pair if it is new, and the next
                // step back finds an equal pair and stops, so each edge of the area with a laid
                // neighbour ends up in done.
                if (from != Field.SOUTH || _fields[x][y].IsArea(Field.WEST) || _fields[x][y].IsArea(Field.EAST) || _fields[x][y].IsArea(Field.CENTER))
                {
                    if (highlight)
                        _fields[x][y].HighLight(Field.Areas.CITY, Field.NORTH);
                    if (!AreaRecursive(checkEmpty, xx - 1, yy, done, Field.SOUTH, highlight, ref tiles, pions) && !highlight)
                        return false;
                }
            }
            if (_fields[x][y].IsArea(Field.EAST))
            {
                if (from != Field.WEST || _fields[x][y].IsArea(Field.SOUTH) || _fields[x][y].IsArea(Field.NORTH) || _fields[x][y].IsArea(Field.CENTER))
                {
                    if (highlight)
                        _fields[x][y].HighLight(Field.Areas.CITY, Field.EAST);
                    if (!AreaRecursive(checkEmpty, xx, yy + 1, done, Field.WEST, highlight, ref tiles, pions) && !highlight)
                        return false;
                }
            }
            if (_fields[x][y].IsArea(Field.SOUTH))
            {
                if (from != Field.NORTH || _fields[x][y].IsArea(Field.WEST) || _fields[x][y].IsArea(Field.EAST) || _fields[x][y].IsArea(Field.CENTER))
                {
                    if (highlight)
                        _fields[x][y].HighLight(Field.Areas.CITY, Field.SOUTH);
                    if (!AreaRecursive(checkEmpty, xx + 1, yy, done, Field.NORTH, highlight, ref tiles, pions) && !highlight)
                        return false;
                }
            }
            if (_fields[x][y].IsArea(Field.WEST))
            {
                if (from != Field.EAST || _fields[x][y].IsArea(Field.SOUTH) || _fields[x][y].IsArea(Field.NORTH) || _fields[x][y].IsArea(Field.CENTER))
                {
                    if (highlight)
                        _fields[x][y].HighLight(Field.Areas.CITY, Field.WEST);
                    if (!AreaRecursive(checkEmpty, xx, yy - 1, done, Field.EAST, highlight, ref tiles, pions) && !highlight)
                        return false;
                }
            }

            return true;
        }

        /// <summary>
        /// True when no grass pawn is found on the grass reached from spot position of this tile.
        /// </summary>
        public bool IsGrassEmpty(Field field, Field.Locations position)
        {
            int cities = 0;
            ArrayList pions = new ArrayList();
            Point p = FindField(field);
            return GrassRecursive(true, toReal(p.X), toReal(p.Y), new ArrayList(), position, false, ref cities, pions, new ArrayList());
        }

        /// <summary>
        /// Walks the grass reached from spot position. It reports through cities how many distinct
        /// closed cities border that grass and through pions the pawns on it. In counting mode no
        /// path returns false, so the result is carried by cities and pions.
        /// </summary>
        public bool IsGrassComplete(Field field, Field.Locations position, ref int cities, ArrayList pions, params bool[] doHighlight)
        {
            bool highlight = false;
            if (doHighlight.Length == 1 && doHighlight[0])
                highlight = true;
            Point p = FindField(field);
            return GrassRecursive(false, toReal(p.X), toReal(p.Y), new ArrayList(), position, highlight, ref cities, pions, new ArrayList());
        }

        /// <summary>
        /// Depth-first walk over grass, one spot at a time: each tile has nine spots (four edges,
        /// four corners and the centre), and done holds pairs of tile and spot so each spot is
        /// visited once. Unlike the road and area walks, an empty or off-board cell gives true in
        /// both modes. areas is shared with every IsAreaComplete call, so a city that has already
        /// been walked is not counted again.
        /// </summary>
        private bool GrassRecursive(bool checkEmpty, int xx, int yy, ArrayList done, Field.Locations from, bool highlight, ref int cities, ArrayList pions, ArrayList areas)
        {
            bool equal = false;
            int x = fromReal(xx);
            int y = fromReal(yy);
            // A cell past the array is empty, as in the null check below.
            if (x >= _size || y >= _size)
                return true;
            ArrayList check = new ArrayList();
            foreach (ArrayList i in done)
            {
                if (i[0] == _fields[x][y] && (Field.Locations)i[1] == from)
                {
                    equal = true;
                }
            }
            check.Add(_fields[x][y]);
            check.Add(from);
            if (_fields[x][y] == null)
                return true;
            if (equal)
            {
                return true;
            }
            done.Add(check);
            // num receives the tile count of each city walk and is not used afterwards.
            int num = 0;
            // An edge spot that is city means that city borders the grass. If AreaChecked does not
            // find the pair, the city is walked with the shared areas list, and cities goes up by
            // one if it turns out closed. The walk stores the city's tile and edge pairs whether
            // or not it is closed, so later touches of those edges are skipped.
            if (_fields[x][y].IsArea(Field.NORTH) && from == Field.Locations.N)
            {
                if (!AreaChecked(areas, _fields[x][y], Field.NORTH) && IsAreaComplete(_fields[x][y], Field.NORTH, ref num, new ArrayList(), areas))
                    cities++;
            }
            else if (_fields[x][y].IsArea(Field.EAST) && from == Field.Locations.E)
            {
                if (!AreaChecked(areas, _fields[x][y], Field.EAST) && IsAreaComplete(_fields[x][y], Field.EAST, ref num, new ArrayList(), areas))
                    cities++;
            }
            else if (_fields[x][y].IsArea(Field.SOUTH) && from == Field.Locations.S)
            {
                if (!AreaChecked(areas, _fields[x][y], Field.SOUTH) && IsAreaComplete(_fields[x][y], Field.SOUTH, ref num, new ArrayList(), areas))
                    cities++;
            }
            else if (_fields[x][y].IsArea(Field.WEST) && from == Field.Locations.W)
            {
                if (!AreaChecked(areas, _fields[x][y], Field.WEST) && IsAreaComplete(_fields[x][y], Field.WEST, ref num, new ArrayList(), areas))
                    cities++;
            }
            else if (_fields[x][y].IsArea(Field.CENTER) && from == Field.Locations.C)
            {
                // A town centre joins every town edge of its tile, so a walk that entered the tile
                // through one of them has counted this city already.
                if (!AreaChecked(areas, _fields[x][y], Field.CENTER) && !AreaChecked(areas, _fields[x][y], Field.NORTH) && !AreaChecked(areas, _fields[x][y], Field.EAST)
                    && !AreaChecked(areas, _fields[x][y], Field.SOUTH) && !AreaChecked(areas, _fields[x][y], Field.WEST)
                    && IsAreaComplete(_fields[x][y], Field.CENTER, ref num, new ArrayList(), areas))
                    cities++;
            }
            // Pawns on grass are an edge pawn whose edge is neither city nor road, a centre pawn
            // on a tile with no city centre and no road, or a corner pawn that city does not close
            // off on both of its edges. Every such pawn on the tile is taken, whatever spot the
            // walk is on.
            foreach (Pion p in _fields[x][y].pions)
            {
                if ((p.location == Field.Locations.N && (!_fields[x][y].IsArea(Field.NORTH) && !_fields[x][y].IsRoad(Field.NORTH)))
                    || (p.location == Field.Locations.E && (!_fields[x][y].IsArea(Field.EAST) && !_fields[x][y].IsRoad(Field.EAST)))
                    || (p.location == Field.Locations.S && (!_fields[x][y].IsArea(Field.SOUTH) && !_fields[x][y].IsRoad(Field.SOUTH)))
                    || (p.location == Field.Locations.W && (!_fields[x][y].IsArea(Field.WEST) && !_fields[x][y].IsRoad(Field.WEST)))
                    || (p.location == Field.Locations.C && (!_fields[x][y].IsArea(Field.CENTER) && _fields[x][y].NumRoads == 0)))
                {
                    if (checkEmpty)
                        return false;
                    else if (!pions.Contains(p))
                        pions.Add(p);
                }
                else if ((p.location == Field.Locations.SE && (!_fields[x][y].IsArea(Field.SOUTH) || !_fields[x][y].IsArea(Field.EAST)))
                         || (p.location == Field.Locations.SW && (!_fields[x][y].IsArea(Field.SOUTH) || !_fields[x][y].IsArea(Field.WEST)))
                         || (p.location == Field.Locations.NE && (!_fields[x][y].IsArea(Field.NORTH) || !_fields[x][y].IsArea(Field.EAST)))
                         || (p.location == Field.Locations.NW && (!_fields[x][y].IsArea(Field.NORTH) || !_fields[x][y].IsArea(Field.WEST))))
                {
                    if (checkEmpty)
                        return false;
                    else if (!pions.Contains(p))
                        pions.Add(p);
                }
            }
            
            // A corner stops when city closes both of its edges. Otherwise it crosses each edge
            // that is not city to the mirrored corner of that neighbour (NW over the west edge is
            // the neighbour's NE, and over the north edge its SW) and moves to its own two edge
            // spots. An edge spot stops on city or road; otherwise it crosses to the opposite spot
            // next door and moves to its two corners and the centre.
            switch (from)
            {
                case Field.Locations.NW:
                    if (_fields[x][y].IsArea(Field.NORTH) && _fields[x][y].IsArea(Field.WEST))
                    {
                        break;
                    }
                    // Highlighting comes after the stop test, so only spots that are grass are
                    // lit.
                    if (highlight)
                        _fields[x][y].HighLight(Field.Areas.GRASS, Field.Locations.NW);
                    if (!_fields[x][y].IsArea(Field.WEST))
                    {
                        if (!GrassRecursive(checkEmpty, xx, yy - 1, done, Field.Locations.NE, highlight, ref cities, pions, areas) && !highlight)
                            return false;
                    }
                    if (!_fields[x][y].IsArea(Field.NORTH))
                    {
                        if (!GrassRecursive(checkEmpty, xx - 1, yy, done, Field.Locations.SW, highlight, ref cities, pions, areas) && !highlight)
                        return false;
                    }
                    // A corner always moves on to its two edge spots; those then make their own
                    // city and road stops, and on city they run the bordering-city count.
                    if (!GrassRecursive(checkEmpty, xx, yy, done, Field.Locations.W, highlight, ref cities, pions, areas) && !highlight)
                        return false;
                    if (!GrassRecursive(checkEmpty, xx, yy, done, Field.Locations.N, highlight, ref cities, pions, areas) && !highlight)
                        return false;
                    break;
                case Field.Locations.N:
                    if (_fields[x][y].IsArea(Field.NORTH) || _fields[x][y].IsRoad(Field.NORTH))
                    {
                        break;
                    }
                    if (highlight)
                        _fields[x][y].HighLight(Field.Areas.GRASS, Field.Locations.N);
                    if (!GrassRecursive(checkEmpty, xx - 1, yy, done, Field.Locations.S, highlight, ref cities, pions, areas) && !highlight)
                        return false;
                    if (!GrassRecursive(checkEmpty, xx, yy, done, Field.Locations.NW, highlight, ref cities, pions, areas) && !highlight)
                        return false;
                    if (!GrassRecursive(checkEmpty, xx, yy, done, Field.Locations.NE, highlight, ref cities, pions, areas) && !highlight)
                        return false;
                    if (!GrassRecursive(checkEmpty, xx, yy, done, Field.Locations.C, highlight, ref cities, pions, areas) && !highlight)
                        return false;
                    break;
                case Field.Locations.NE:
                    if (_fields[x][y].IsArea(Field.NORTH) && _fields[x][y].IsArea(Field.EAST))
                    {
                        break;
                    }
                    if (highlight)
                        _fields[x][y].HighLight(Field.Areas.GRASS, Field.Locations.NE);
                    if (!_fields[x][y].IsArea(Field.EAST))
                    {
                        if (!GrassRecursive(checkEmpty, xx, yy + 1, done, Field.Locations.NW, highlight, ref cities, pions, areas) && !highlight)
                            return false;
                    }
                    if (!_fields[x][y].IsArea(Field.NORTH))
                    {
                        if (!GrassRecursive(checkEmpty, xx - 1, yy, done, Field.Locations.SE, highlight, ref cities, pions, areas) && !highlight)
                            return false;
                    }
                    if (!GrassRecursive(checkEmpty, xx, yy, done, Field.Locations.E, highlight, ref cities, pions, areas) && !highlight)
                        return false;
                    if (!GrassRecursive(checkEmpty, xx, yy, done, Field.Locations.N, highlight, ref cities, pions, areas) && !highlight)
                        return false;
                    break;
                case Field.Locations.W:
                    if (_fields[x][y].IsRoad(Field.WEST) || _fields[x][y].IsArea(Field.WEST))
                    {
                        break;
                    }
                    if (highlight)
                        _fields[x][y].HighLight(Field.Areas.GRASS, Field.Locations.W);
                    if (!GrassRecursive(checkEmpty, xx, yy - 1, done, Field.Locations.E, highlight, ref cities, pions, areas) && !highlight)
                        return false;
                    if (!GrassRecursive(checkEmpty, xx, yy, done, Field.Locations.NW, highlight, ref cities, pions, areas) && !highlight)
                        return false;
                    if (!GrassRecursive(checkEmpty, xx, yy, done, Field.Locations.SW, highlight, ref cities, pions, areas) && !highlight)
                        return false;
                    if (!GrassRecursive(checkEmpty, xx, yy, done, Field.Locations.C, highlight, ref cities, pions, areas) && !highlight)
                        return false;
                    break;
                // The centre stops on a city centre, on IsCenter, or on any road, so a road
                // through the tile splits its grass between the corners and edges on each side.
                // Otherwise it moves to all four edge spots.
                case Field.Locations.C:
                    if (_fields[x][y].IsArea(Field.CENTER) || _fields[x][y].IsCenter() || _fields[x][y].NumRoads > 0)
                    {
                        break;
                    }
                    if (highlight)
                        _fields[x][y].HighLight(Field.Areas.GRASS, Field.Locations.C);
                    if (!GrassRecursive(checkEmpty, xx, yy, done, Field.Locations.E, highlight, ref cities, pions, areas) && !highlight)
                        return false;
                    if (!GrassRecursive(checkEmpty, xx, yy, done, Field.Locations.N, highlight, ref cities, pions, areas) && !highlight)
                        return false;
                    if (!GrassRecursive(checkEmpty, xx, yy, done, Field.Locations.S, highlight, ref cities, pions, areas) && !highlight)
                        return false;
                    if (!GrassRecursive(checkEmpty, xx, yy, done, Field.Locations.W, highlight, ref cities, pions, areas) && !highlight)
                        return false;
                    break;
                case Field.Locations.E:
                    if (_fields[x][y].IsArea(Field.EAST) || _fields[x][y].IsRoad(Field.EAST))
                    {
                        break;
                    }
                    if (highlight)
                        _fields[x][y].HighLight(Field.Areas.GRASS, Field.Locations.E);
                    if (!GrassRecursive(checkEmpty, xx, yy + 1, done, Field.Locations.W, highlight, ref cities, pions, areas) && !highlight)
                        return false;
                    if (!GrassRecursive(checkEmpty, xx, yy, done, Field.Locations.NE, highlight, ref cities, pions, areas) && !highlight)
                        return false;
                    if (!GrassRecursive(checkEmpty, xx, yy, done, Field.Locations.SE, highlight, ref cities, pions, areas) && !highlight)
                        return false;
                    if (!GrassRecursive(checkEmpty, xx, yy, done, Field.Locations.C, highlight, ref cities, pions, areas) && !highlight)
                        return false;
                    break;
                case Field.Locations.SW:
                    if (_fields[x][y].IsArea(Field.SOUTH) && _fields[x][y].IsArea(Field.WEST))
                    {
                        break;
                    }
                    if (highlight)
                        _fields[x][y].HighLight(Field.Areas.GRASS, Field.Locations.SW);
                    if (!_fields[x][y].IsArea(Field.WEST))
                    {
                        if (!GrassRecursive(checkEmpty, xx, yy - 1, done, Field.Locations.SE, highlight, ref cities, pions, areas) && !highlight)
                        return false;
                    }
                    if (!_fields[x][y].IsArea(Field.SOUTH))
                    {
                        if (!GrassRecursive(checkEmpty, xx + 1, yy, done, Field.Locations.NW, highlight, ref cities, pions, areas) && !highlight)
                        return false;
                    }
                    if (!GrassRecursive(checkEmpty, xx, yy, done, Field.Locations.W, highlight, ref cities, pions, areas) && !highlight)
                        return false;
                    if (!GrassRecursive(checkEmpty, xx, yy, done, Field.Locations.S, highlight, ref cities, pions, areas) && !highlight)
                        return false;
                    break;
                case Field.Locations.S:
                    if (_fields[x][y].IsArea(Field.SOUTH) || _fields[x][y].IsRoad(Field.SOUTH))
                    {
                        break;
                    }
                    if (highlight)
                        _fields[x][y].HighLight(Field.Areas.GRASS, Field.Locations.S);
                    if (!GrassRecursive(checkEmpty, xx + 1, yy, done, Field.Locations.N, highlight, ref cities, pions, areas) && !highlight)
                        return false;
                    if (!GrassRecursive(checkEmpty, xx, yy, done, Field.Locations.SW, highlight, ref cities, pions, areas) && !highlight)
                        return false;
                    if (!GrassRecursive(checkEmpty, xx, yy, done, Field.Locations.SE, highlight, ref cities, pions, areas) && !highlight)
                        return false;
                    if (!GrassRecursive(checkEmpty, xx, yy, done, Field.Locations.C, highlight, ref cities, pions, areas) && !highlight)
                        return false;
                    break;
                case Field.Locations.SE:
                    if (_fields[x][y].IsArea(Field.SOUTH) && _fields[x][y].IsArea(Field.EAST))
                    {
                        break;
                    }
                    if (highlight)
                        _fields[x][y].HighLight(Field.Areas.GRASS, Field.Locations.SE);
                    if (!_fields[x][y].IsArea(Field.EAST))
                    {
                        if (!GrassRecursive(checkEmpty, xx, yy + 1, done, Field.Locations.SW, highlight, ref cities, pions, areas) && !highlight)
                        return false;
                    }
                    if (!_fields[x][y].IsArea(Field.SOUTH))
                    {
                        if (!GrassRecursive(checkEmpty, xx + 1, yy, done, Field.Locations.NE, highlight, ref cities, pions, areas) && !highlight)
                        return false;
                    }
                    if (!GrassRecursive(checkEmpty, xx, yy, done, Field.Locations.E, highlight, ref cities, pions, areas) && !highlight)
                        return false;
                    if (!GrassRecursive(checkEmpty, xx, yy, done, Field.Locations.S, highlight, ref cities, pions, areas) && !highlight)
                        return false;
                    break;
            }
            return true;
        }

        /// <summary>
        /// Closed when all nine cells of the 3 by 3 block centred on the tile are laid, the tile's
        /// own cell included. It works in signed coordinates so that the bound check in GetTile
        /// covers cells past the grid.
        /// </summary>
        public bool IsMonasteryComplete(Field field)
        {
            Point p = FindFieldReal(field);
            if (GetTile(p.X - 1, p.Y - 1) == null
                || GetTile(p.X - 1, p.Y) == null
                || GetTile(p.X - 1, p.Y + 1) == null
                || GetTile(p.X, p.Y - 1) == null
                || GetTile(p.X, p.Y) == null
                || GetTile(p.X, p.Y + 1) == null
                || GetTile(p.X + 1, p.Y - 1) == null
                || GetTile(p.X + 1, p.Y) == null
                || GetTile(p.X + 1, p.Y + 1) == null)
            {
                return false;
            }
            return true;
        }
		/// <summary>
		/// True when done holds the pair of this tile and edge. The edge is unboxed as int, so done
		/// must hold only pairs written by AreaRecursive, as the areas list does.
		/// </summary>
		public bool AreaChecked(ArrayList done, Field field, int from)
		{
			foreach(ArrayList a in done)
			{
				if(a[0] == field && (int)a[1] == from)
					return true;
			}
			return false;
		}
    }
}
