using System;
using System.Drawing;
using System.Windows.Forms;

namespace Tungrorum
{
	/// <summary>
	/// Expression voor Systeem 
	/// </summary>
	class SystemExpression : IExpression
	{
		private bool _server;

		public SystemExpression(bool server)
		{
			_server = server;
		}

		public void Interpret(string data)
		{
			// The first character selects the message kind; an empty string throws here, and
			// unknown kinds are ignored.
			switch (data[0])
			{
				case 'R': // U bent nu aan de beurt. 
					Game.Instance.form.Invoke(new MainDelegate(OurTurn));
					break;
				case 'M': // legt tegel 
					// Payload after the kind letter is "x@@y@@tile[@@player@@location]", with
					// empty pieces dropped.
					string[] args = data.Substring(1).Split(new string[] { "@@" }, StringSplitOptions.RemoveEmptyEntries);
					Field tile = Field.FromString(args[2]);
					// The tile is laid on this thread; only the piece and the turn change go
					// through the form's thread.
					Game.Instance.LayTile(Convert.ToInt32(args[0]), Convert.ToInt32(args[1]), tile);			

					// er wordt gekeken of er een pion bijkomt 
					if (args.Length > 4)
						Game.Instance.form.Invoke(new PionDelegate(SetPion), new object[] { tile, (Field.Locations)Convert.ToInt32(args[4]), Game.Instance.GetPlayer(Convert.ToInt32(args[3])) });

					// Only the server advances the turn, so each placement moves it once.
					if(_server)
						Game.Instance.form.Invoke(new MainDelegate(NextPlayer));
					break;
			}
		}
		
		private void SetPion(Field field, Field.Locations loc, Player player)
		{
			// The pawn was placed on the other machine already, so this side places it whatever
			// its own turn bookkeeping says.
			player.canSetPion = true;
			field.SetPion(loc, player);
		}

		private delegate void MainDelegate();
		private delegate void PionDelegate(Field field, Field.Locations loc, Player player);
		
		internal static void OurTurn() {
			Game game = Game.Instance;
			frmMain form = game.form;
			Board board = game.board;

			// A fresh tile is put to the right of the board panel and made draggable for this
			// player to place.
			Field newField = board.GiveTile();
			game.pion = null;

			newField.Location = new Point(form.outerPanel.Width + 20, 20);
			newField.drag = true;
			form.Controls.Add(newField);

			newField.Draw();

			form.newField = newField;
		}

		private void NextPlayer() {
			Game.Instance.NextPlayer();
		}
	}
}
