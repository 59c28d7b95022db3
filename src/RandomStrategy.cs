using System;
using System.Windows.Forms;
using System.Drawing;

namespace Tungrorum
{
	/// <summary>
	/// Gebruikt om de computer een willekeurige beurt te geven.
	/// </summary>
	class RandomStrategy : IStrategy
	{
		#region IStrategy Members

		public void MakeMove()
		{
			Game game = Game.Instance;
			Board board = game.board;
			Random rnd = new Random();
			// de buitenste lus gaat 4 keer rond voor elk kanten van de tegel.
			Field field = board.GiveTile();

			int x = 0;
			int y = 0;
			bool succes = false;

			// Each of the four rotations scans outward from the centre; the first rotation with
			// any fit wins and is not rotated further.
			for (int i = 0; i < 4 && !succes; i++)
			{
				// gaat van het midden richting het einde.
				for (int c = 0; c < board.size / 2 && !succes; c++)
				{
					// gaat van links naar rechts.
					for (int b = 0; b < board.size / 2 && !succes; b++)
					{
						if (board.CanLayTile(c, b, field))
						{
							x = c;
							y = b;
							succes = true;
						}
						// All four mirrored spots are tried, so a later fitting one in this order
						// overrides an earlier one at the same c and b.
						if (board.CanLayTile(-c, -b, field))
						{
							x = -c;
							y = -b;
							succes = true;
						}
						if (board.CanLayTile(-c, b, field))
						{
							x = -c;
							y = b;
							succes = true;
						}
						if (board.CanLayTile(c, -b, field))
						{
							x = c;
							y = -b;
							succes = true;
						}
					}
				}
				if (!succes)
				{
					field.Rotate();
				}
			}

			if (succes)
			{
				game.field = field;
				game.point = new Point(x, y);
				game.LayTile(x, y, field);
				
				// Values 0, 3 and 6 pass, so a piece is placed about one time in three, at the
				// location with that number.
				int val = rnd.Next(9);
				if (val % 3 == 0)
				{
					field.SetPion((Field.Locations)val);
					Pion np = new Pion();
					np.location = (Field.Locations)val;
					np.field = field;
					game.pion = np;
				}
			}
			else
			{
				MessageBox.Show("Geen steen mogelijk");
			}

		}

		#endregion
	}
}
