using System;
using System.Drawing;
using System.Windows.Forms;
using System.Collections;

namespace Tungrorum
{
	/// <summary>
	/// Gebruikt om de computer een moeilijke beurt te geven.
	/// Rekent punten uit voor de verschillende mogelijkheden en 
	/// kiest de beste tegelzet.
	/// </summary>
	class DifficultStrategy : IStrategy
	{
		#region IStrategy Members

		public void MakeMove()
		{
			Field field = null;
			bool succes = false;
			Game game = Game.Instance;
			Board board = game.board;
			int xplace = 0;
			int yplace = 0;
			int points = 0;
			int rot = 0;

			// de buitenste lus gaat 4 keer rond voor elk kanten van de tegel.
			field = board.GiveTile();
			

			// The succes check never stops these loops, since succes stays false until after them;
			// all four rotations and all spots are always scored.
			for (int i = 0; i < 4 && !succes; i++)
			{
				// gaat van het midden richting het einde.
				for (int c = 0; c < board.size / 2 && !succes; c++)
				{
					// gaat van links naar rechts.
					for (int b = 0; b < board.size / 2 && !succes; b++)
					{
						int cnt = 0;
						// Only a strictly higher score replaces the best, so ties keep the first
						// spot found; an unfit spot scores 0 and never wins.
						if ((cnt = calcPoints(c, b, board, field)) > points)
						{
							xplace = c;
							yplace = b;
							points = cnt;
							rot = i;
						}
						if ((cnt = calcPoints(-c, b, board, field)) > points)
						{
							xplace = -c;
							yplace = b;
							points = cnt;
							rot = i;
						}
						if ((cnt = calcPoints(c, -b, board, field)) > points)
						{
							xplace = c;
							yplace = -b;
							points = cnt;
							rot = i;
						}
						if ((cnt = calcPoints(-c, -b, board, field)) > points)
						{
							xplace = -c;
							yplace = -b;
							points = cnt;
							rot = i;
						}
					}
				}
				if (!succes)
				{
					// After four turns the tile is back at its starting rotation.
					field.Rotate();
				}

			}

			// op de laatste draaiing draait hij de steen terug naar het punt dat hij 
			// de hoogste punten had.
			for (int i = 4 - rot; !succes && i < 4; i++)
			{
				field.Rotate();
			}
			// Any fitting spot scores at least 1, so zero means no legal placement.
			succes = points > 0;

			if (succes)
			{
				game.field = field;
				game.point = new Point(xplace, yplace);
				game.LayTile(xplace, yplace, field);
				// kijkt of er gelegd kan worden
				int maxloc = -1;
				int maxpoints = 0;
				int cnt = 0;
				// All nine piece locations are scored; maxloc stays -1 only when none scores above
				// zero.
				for (int i = 0; i < 9; i++)
				{
					if ((cnt = CalcPionPoints((Field.Locations)i, field, board)) > maxpoints)
					{
						maxpoints = cnt;
						maxloc = i;
					}
				}
				// A piece is placed only when its best location scores at least 6.
				if (maxpoints > 5)
				{
					field.SetPion((Field.Locations)maxloc);
					Pion np = new Pion();
					np.location = (Field.Locations)maxloc;
					np.field = field;
					game.pion = np;
				}
			}
			else
			{
				MessageBox.Show("Geen steen mogelijk");
			}

		}

		/// <summary>
		/// Berekenen van de punten
		/// </summary>
		/// <param name="x">De X waarde van de tegel</param>
		/// <param name="y">De Y waarde van de tegel</param>
		/// <param name="board">Het spelbord</param>
		/// <param name="tile">De gegeven tegel</param>
		/// <returns></returns>
		public int calcPoints(int x, int y, Board board, Field tile)
		{
			int points = 0;
			Field n = board.GetTile(x, y - 1);
			Field s = board.GetTile(x, y + 1);
			Field e = board.GetTile(x + 1, y);
			Field w = board.GetTile(x - 1, y);

			// telt punten als er een tegel gelegd kan worden op deze plek
			// het zijn aangrenzende vlakken is meteen een punt waard.
			if (board.CanLayTile(x, y, tile))
			{
				points++;
				
				// bekijkt de tegels die er al liggen
				// om te kijken naar aangrenzende vlakken zodat de computer eindpunten kan maken.
				if (n != null)
				{
					if (tile.IsArea(Field.NORTH) && n.IsArea(Field.SOUTH) ||
						tile.IsRoad(Field.NORTH) && n.IsRoad(Field.SOUTH))
					{
						points++;
					}
				}
				if (s != null)
				{
					if (tile.IsArea(Field.SOUTH) && s.IsArea(Field.NORTH) ||
						tile.IsRoad(Field.SOUTH) && s.IsRoad(Field.NORTH))
					{
						points++;
					}
				}
				if (e != null)
				{
					if (tile.IsArea(Field.EAST) && e.IsArea(Field.WEST) ||
						tile.IsRoad(Field.EAST) && e.IsRoad(Field.WEST))
					{
						points++;
					}
				}
				if (w != null)
				{
					if (tile.IsArea(Field.WEST) && w.IsArea(Field.EAST) ||
						tile.IsRoad(Field.WEST) && w.IsRoad(Field.EAST))
					{
						points++;
					}
				}
				//deze checkt of op deze plek een nieuwe weg wordt gestart
				if ((tile.IsRoad(Field.NORTH) && board.IsRoadEmpty(n)) ||
					(tile.IsRoad(Field.SOUTH) && board.IsRoadEmpty(s)) ||
					(tile.IsRoad(Field.EAST) && board.IsRoadEmpty(e)) ||
					(tile.IsRoad(Field.WEST) && board.IsRoadEmpty(w)))
				{
					points++;
				}
				//deze checkt of op deze plek een nieuw gebied wordt gestart
				if ((tile.IsArea(Field.NORTH) && board.IsAreaEmpty(n, Field.SOUTH)) ||
					(tile.IsArea(Field.SOUTH) && board.IsAreaEmpty(s, Field.NORTH)) ||
					(tile.IsArea(Field.EAST) && board.IsAreaEmpty(e, Field.WEST)) ||
					(tile.IsArea(Field.WEST) && board.IsAreaEmpty(w, Field.EAST)))
				{
					points++;
				}
			}
			return points;
		}

		private int CalcPionPoints(Field.Locations place, Field tile, Board board)
		{
			int points = 0;
			int length = 0;
			ArrayList pos = new ArrayList();
			ArrayList scan = new ArrayList();

			// Each location maps to the tile sides it touches; the centre scans all four.
			switch (place)
			{
				case Field.Locations.C:
					scan.Add(Field.NORTH);
					scan.Add(Field.WEST);
					scan.Add(Field.SOUTH);
					scan.Add(Field.EAST);
					break;
				case Field.Locations.E: scan.Add(Field.EAST); break;
				case Field.Locations.N: scan.Add(Field.NORTH); break;
				case Field.Locations.NE: scan.Add(Field.NORTH); scan.Add(Field.EAST); break;
				case Field.Locations.NW: scan.Add(Field.NORTH); scan.Add(Field.WEST); break;
				case Field.Locations.S: scan.Add(Field.SOUTH); break;
				case Field.Locations.SE: scan.Add(Field.SOUTH); scan.Add(Field.EAST); break;
				case Field.Locations.SW: scan.Add(Field.WEST); scan.Add(Field.SOUTH); break;
				case Field.Locations.W: scan.Add(Field.WEST); break;
			}

			foreach (int loc in scan)
			{
				// The same length and pos are shared across every check and side, so each check
				// adds the length as it stands after earlier calls.
				if (board.IsAreaComplete(tile, loc, ref length, pos, new bool[1]) && board.IsAreaEmpty(tile, loc))
				{
					points++;
					points += length;
				}
				if (board.IsGrassComplete(tile, (Field.Locations)loc, ref length, pos, new bool[1]) && board.IsGrassEmpty(tile, (Field.Locations)loc))
				{
					points++;
					points += length;
				}
				// The monastery point is added once per scanned side, so the centre can earn up to
				// four.
				if (board.IsMonasteryComplete(tile))
				{
					points++;
				}
				if (board.IsRoadComplete(tile, loc, ref length, pos, new bool[0]) && board.IsRoadEmpty(tile))
				{
					points++;
					points += length;

				}
			}
			return points;
		}
		#endregion
	}
}
