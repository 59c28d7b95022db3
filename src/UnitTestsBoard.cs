/*
 * Unit tests, run with csUnit, for the tile board of a tile-laying game. They check the private
 * mapping between signed board coordinates and array indices, board clearing, and whether roads,
 * areas and grass that span neighbouring tiles are reported as empty of pions or as complete.
 * Private members are reached by name through reflection, so renaming fromReal, toReal,
 * ClearBoard, _fields or the game's _iterator breaks these tests at run time, not at compile time.
 * Most tests reset the game with Game.Kill, take its board, lay hand-built Field tiles at chosen
 * coordinates, then query the board before and after a pion is placed.
 */
using System;
using csUnit;
using System.Reflection;
using System.Collections;
using System.Collections.Generic;

namespace Tungrorum
{
	/// <summary>
	/// Each test builds its own board or calls Game.Kill before reading Game.Instance, and every
	/// expectation assumes a board holding only the tiles that test lays.
	/// </summary>
	[TestFixture]
	public class UnitTestsBoard
	{
		/// <summary>
		/// fromReal is expected to interleave signed coordinates onto non-negative indices. Zero
		/// stays 0, a positive n maps to the odd index 2n-1 and a negative -n maps to the even
		/// index 2n. For example 2 gives 3, -2 gives 4, 500 gives 999 and -500 gives 1000.
		/// </summary>
		[Test]
		public void TestFromReal()
		{
			Board board = new Board("default.xml");
			// GetMethod with Instance and NonPublic finds the private instance method; if its name
			// changes, mi is null and the first Invoke throws. Invoke returns object, so each
			// result is unboxed back to int.
			MethodInfo mi = typeof(Board).GetMethod("fromReal",BindingFlags.Instance | BindingFlags.NonPublic); 

			// Zero maps to itself and 1 maps to 1, the first odd index; 2 moves on to 3 because
			// index 2 is taken by -1.
			Assert.Equals(0, (int) mi.Invoke(board, new object[]{0}));
			Assert.Equals(1, (int) mi.Invoke(board, new object[]{1}));
			Assert.Equals(3, (int) mi.Invoke(board, new object[]{2}));

			// Negative inputs land on even indices at twice their magnitude: -1 gives 2 and -2
			// gives 4.
			Assert.Equals(2, (int) mi.Invoke(board, new object[]{-1}));
			Assert.Equals(4, (int) mi.Invoke(board, new object[]{-2}));

			// Positive side for larger values: i = 3 gives 5 and i = 999 gives 1997.
			for (int i = 3; i < 1000; i++) {
				Assert.Equals(i * 2 - 1, (int) mi.Invoke(board, new object[]{i}));
			}

			// Negative side: -3 gives 6 and -999 gives 1998. Together with the odd indices above,
			// each index from 1 to 1998 is used by exactly one coordinate from -999 to 999.
			for (int i = 3; i < 1000; i++) {
				Assert.Equals(i * 2, (int) mi.Invoke(board, new object[]{-i}));
			}
		}

		/// <summary>
		/// toReal is checked as the inverse of fromReal. An odd index k gives (k+1)/2 and an even
		/// index k gives -k/2, so 3 gives 2, 2 gives -1 and 4 gives -2. Only indices 0 to 4 are
		/// covered here.
		/// </summary>
		[Test]
		public void TestToReal()
		{
			Board board = new Board("default.xml");
			MethodInfo mi = typeof(Board).GetMethod("toReal",BindingFlags.Instance | BindingFlags.NonPublic); 

			Assert.Equals(0, (int) mi.Invoke(board, new object[]{0}));
			Assert.Equals(1, (int) mi.Invoke(board, new object[]{1}));
			Assert.Equals(2, (int) mi.Invoke(board, new object[]{3}));

			Assert.Equals(-1, (int) mi.Invoke(board, new object[]{2}));
			Assert.Equals(-2, (int) mi.Invoke(board, new object[]{4}));
		}

		/// <summary>
		/// A start tile and a second tile at (1,1) are laid first, so the board holds something for
		/// ClearBoard to remove.
		/// </summary>
		[Test]
		public void TestClearBoard()
		{
			Board board = new Board("default.xml");
			board.LayStartTile();
			board.LayTile(1, 1, new Field());

			// The jagged array is read before ClearBoard runs. The test therefore passes only if
			// ClearBoard nulls the entries of these same row arrays; replacing _fields or its rows
			// with new arrays would leave the old tiles here and fail the checks.
			FieldInfo fi = typeof(Board).GetField("_fields",BindingFlags.NonPublic | BindingFlags.Instance); 
			Field[][] fields = (Field[][]) fi.GetValue(board);
			MethodInfo mi = typeof(Board).GetMethod("ClearBoard",BindingFlags.Instance | BindingFlags.NonPublic); 
			mi.Invoke(board, new object[0]);

			// Every cell of a size-by-size grid is checked, so the test assumes _fields has
			// board.size rows of board.size entries each; a shorter row would throw
			// IndexOutOfRangeException.
			for (int i = 0; i < board.size; i++) 			
				for (int j = 0; j < board.size; j++) 
					Assert.Null(fields[i][j]);
		}

		/// <summary>
		/// Three tiles in a column, each with a road from NORTH to SOUTH, form one straight road.
		/// The expectations treat (-1,0) as the tile north of (0,0) and (1,0) as the tile south of
		/// it, so a pion on f1 must make the road read as occupied when asked from f2, two tiles
		/// away.
		/// </summary>
		[Test]
		public void TestIsRoadEmpty1() 
		{
			// Kill followed by Instance gives a fresh game; a form and one human player are
			// attached before any pion is placed.
			Game.Kill();
			Game game = Game.Instance;
			frmMain form = new frmMain();
			game.SetForm(form);
			game.AddPlayer(new HumanPlayer("Jimmy", System.Drawing.Color.Blue));

			// The game's private player enumerator is fetched and advanced once. An IEnumerator
			// starts before its first element, so this MoveNext puts Current on the single added
			// player.
			FieldInfo fi = typeof(Game).GetField("_iterator",BindingFlags.NonPublic | BindingFlags.Instance); 
			IEnumerator<Player> iter = (IEnumerator<Player>) fi.GetValue(game);
			iter.MoveNext();

			Board board = game.board;
			Field f0 = new Field();
			f0.SetRoad(Field.NORTH);
			f0.SetRoad(Field.SOUTH);
			Field f1 = new Field();
			f1.SetRoad(Field.NORTH);
			f1.SetRoad(Field.SOUTH);
			Field f2 = new Field();
			f2.SetRoad(Field.NORTH);
			f2.SetRoad(Field.SOUTH);
			board.LayTile(0,0, f0);
			board.LayTile(-1,0, f1);
			board.LayTile(1,0, f2);
			// Before any pion is placed, the connected road reads as empty.
			Assert.Equals(true, board.IsRoadEmpty(f0));

			// The pion goes at location C of f1, the northern tile, and the query is made from f2
			// at the far southern end.
			f1.SetPion(Field.Locations.C);
			Assert.Equals(false, board.IsRoadEmpty(f2));
		}

		/// <summary>
		/// This is the same column as TestIsRoadEmpty1, except f1 runs NORTH to EAST and has no
		/// road end on the side facing f0. The pion on f1 therefore sits on a different road, and
		/// the road through f0 and f2 is expected to stay empty.
		/// </summary>
		[Test]
		public void TestIsRoadEmpty2() 
		{
			Game.Kill();
			Game game = Game.Instance;
			frmMain form = new frmMain();
			game.SetForm(form);
			game.AddPlayer(new HumanPlayer("Jimmy", System.Drawing.Color.Blue));

			FieldInfo fi = typeof(Game).GetField("_iterator",BindingFlags.NonPublic | BindingFlags.Instance); 
			IEnumerator<Player> iter = (IEnumerator<Player>) fi.GetValue(game);
			iter.MoveNext();

			Board board = game.board;
			Field f0 = new Field();
			f0.SetRoad(Field.NORTH);
			f0.SetRoad(Field.SOUTH);
			Field f1 = new Field();
			f1.SetRoad(Field.NORTH);
			f1.SetRoad(Field.EAST);
			Field f2 = new Field();
			f2.SetRoad(Field.NORTH);
			f2.SetRoad(Field.SOUTH);
			board.LayTile(0,0, f0);
			board.LayTile(-1,0, f1);
			board.LayTile(1,0, f2);
			Assert.Equals(true, board.IsRoadEmpty(f0));

			f1.SetPion(Field.Locations.C);
			Assert.Equals(true, board.IsRoadEmpty(f2));
		}

		/// <summary>
		/// Here the break is on the southern side: f2 runs WEST to SOUTH and has no road end on its
		/// NORTH side facing f0. The pion on f1 lies on the road that f1 and f0 share, while f2's
		/// road is separate and stays empty.
		/// </summary>
		[Test]
		public void TestIsRoadEmpty3() 
		{
			Game.Kill();
			Game game = Game.Instance;
			frmMain form = new frmMain();
			game.SetForm(form);
			game.AddPlayer(new HumanPlayer("Jimmy", System.Drawing.Color.Blue));

			FieldInfo fi = typeof(Game).GetField("_iterator",BindingFlags.NonPublic | BindingFlags.Instance); 
			IEnumerator<Player> iter = (IEnumerator<Player>) fi.GetValue(game);
			iter.MoveNext();

			Board board = game.board;
			Field f0 = new Field();
			f0.SetRoad(Field.NORTH);
			f0.SetRoad(Field.SOUTH);
			Field f1 = new Field();
			f1.SetRoad(Field.NORTH);
			f1.SetRoad(Field.SOUTH);
			Field f2 = new Field();
			f2.SetRoad(Field.WEST);
			f2.SetRoad(Field.SOUTH);
			board.LayTile(0,0, f0);
			board.LayTile(-1,0, f1);
			board.LayTile(1,0, f2);
			Assert.Equals(true, board.IsRoadEmpty(f0));

			f1.SetPion(Field.Locations.C);
			Assert.Equals(true, board.IsRoadEmpty(f2));
		}

		/// <summary>
		/// Each tile has area on NORTH, SOUTH and CENTER, so the column forms one area through all
		/// three tiles. One pion at location N of f1 is expected to make every queried side of
		/// every tile non-empty, including f2's SOUTH, two tiles from the pion.
		/// </summary>
		[Test]
		public void TestIsAreaEmpty1() 
		{
			Game.Kill();
			Game game = Game.Instance;
			frmMain form = new frmMain();
			game.SetForm(form);
			game.AddPlayer(new HumanPlayer("Jimmy", System.Drawing.Color.Blue));

			FieldInfo fi = typeof(Game).GetField("_iterator",BindingFlags.NonPublic | BindingFlags.Instance); 
			IEnumerator<Player> iter = (IEnumerator<Player>) fi.GetValue(game);
			iter.MoveNext();

			Board board = game.board;
			Field f0 = new Field();
			f0.SetArea(Field.NORTH);
			f0.SetArea(Field.SOUTH);
			f0.SetArea(Field.CENTER);
			Field f1 = new Field();
			f1.SetArea(Field.NORTH);
			f1.SetArea(Field.SOUTH);
			f1.SetArea(Field.CENTER);
			Field f2 = new Field();
			f2.SetArea(Field.NORTH);
			f2.SetArea(Field.SOUTH);
			f2.SetArea(Field.CENTER);
			board.LayTile(0,0, f0);
			board.LayTile(-1,0, f1);
			board.LayTile(1,0, f2);

			Assert.Equals(true, board.IsAreaEmpty(f0, Field.CENTER));
			Assert.Equals(true, board.IsAreaEmpty(f0, Field.NORTH));
			Assert.Equals(true, board.IsAreaEmpty(f0, Field.SOUTH));

			Assert.Equals(true, board.IsAreaEmpty(f1, Field.CENTER));
			Assert.Equals(true, board.IsAreaEmpty(f1, Field.NORTH));
			Assert.Equals(true, board.IsAreaEmpty(f1, Field.SOUTH));

			Assert.Equals(true, board.IsAreaEmpty(f2, Field.CENTER));
			Assert.Equals(true, board.IsAreaEmpty(f2, Field.NORTH));
			Assert.Equals(true, board.IsAreaEmpty(f2, Field.SOUTH));


			// The same single pion is expected to affect all nine queries below.
			f1.SetPion(Field.Locations.N);

			Assert.Equals(false, board.IsAreaEmpty(f0, Field.CENTER));
			Assert.Equals(false, board.IsAreaEmpty(f0, Field.NORTH));
			Assert.Equals(false, board.IsAreaEmpty(f0, Field.SOUTH));

			Assert.Equals(false, board.IsAreaEmpty(f1, Field.CENTER));
			Assert.Equals(false, board.IsAreaEmpty(f1, Field.NORTH));
			Assert.Equals(false, board.IsAreaEmpty(f1, Field.SOUTH));

			Assert.Equals(false, board.IsAreaEmpty(f2, Field.CENTER));
			Assert.Equals(false, board.IsAreaEmpty(f2, Field.NORTH));
			Assert.Equals(false, board.IsAreaEmpty(f2, Field.SOUTH));
		}
		
		/// <summary>
		/// f0 has area on NORTH and SOUTH but not CENTER, and the expectations treat those opposite
		/// sides as two separate areas. After the pion goes on f1, f0's NORTH, which touches f1, is
		/// occupied, while f0's SOUTH and all of f2 stay empty.
		/// </summary>
		[Test]
		public void TestIsAreaEmpty2() 
		{
			Game.Kill();
			Game game = Game.Instance;
			frmMain form = new frmMain();
			game.SetForm(form);
			game.AddPlayer(new HumanPlayer("Jimmy", System.Drawing.Color.Blue));

			FieldInfo fi = typeof(Game).GetField("_iterator",BindingFlags.NonPublic | BindingFlags.Instance); 
			IEnumerator<Player> iter = (IEnumerator<Player>) fi.GetValue(game);
			iter.MoveNext();

			Board board = game.board;
			Field f0 = new Field();
			f0.SetArea(Field.NORTH);
			f0.SetArea(Field.SOUTH);
			Field f1 = new Field();
			f1.SetArea(Field.NORTH);
			f1.SetArea(Field.SOUTH);
			f1.SetArea(Field.CENTER);
			Field f2 = new Field();
			f2.SetArea(Field.NORTH);
			f2.SetArea(Field.SOUTH);
			f2.SetArea(Field.CENTER);
			board.LayTile(0,0, f0);
			board.LayTile(-1,0, f1);
			board.LayTile(1,0, f2);

			Assert.Equals(true, board.IsAreaEmpty(f0, Field.NORTH));
			Assert.Equals(true, board.IsAreaEmpty(f0, Field.SOUTH));

			Assert.Equals(true, board.IsAreaEmpty(f1, Field.CENTER));
			Assert.Equals(true, board.IsAreaEmpty(f1, Field.NORTH));
			Assert.Equals(true, board.IsAreaEmpty(f1, Field.SOUTH));

			Assert.Equals(true, board.IsAreaEmpty(f2, Field.CENTER));
			Assert.Equals(true, board.IsAreaEmpty(f2, Field.NORTH));
			Assert.Equals(true, board.IsAreaEmpty(f2, Field.SOUTH));


			f1.SetPion(Field.Locations.N);

			Assert.Equals(false, board.IsAreaEmpty(f0, Field.NORTH));
			Assert.Equals(true,  board.IsAreaEmpty(f0, Field.SOUTH));

			Assert.Equals(false, board.IsAreaEmpty(f1, Field.CENTER));
			Assert.Equals(false, board.IsAreaEmpty(f1, Field.NORTH));
			Assert.Equals(false, board.IsAreaEmpty(f1, Field.SOUTH));

			Assert.Equals(true, board.IsAreaEmpty(f2, Field.CENTER));
			Assert.Equals(true, board.IsAreaEmpty(f2, Field.NORTH));
			Assert.Equals(true, board.IsAreaEmpty(f2, Field.SOUTH));
		}
		
		/// <summary>
		/// This is an L layout, with f1 north of f0 and f2 at (0,1); the expectations place f2 east
		/// of f0, so the second coordinate runs east. f0's area covers NORTH and EAST without
		/// CENTER, and unlike the opposite sides in TestIsAreaEmpty2, these neighbouring sides are
		/// expected to join. The pion on f1 therefore reaches f2 through f0.
		/// </summary>
		[Test]
		public void TestIsAreaEmpty3() 
		{
			Game.Kill();
			Game game = Game.Instance;
			frmMain form = new frmMain();
			game.SetForm(form);
			game.AddPlayer(new HumanPlayer("Jimmy", System.Drawing.Color.Blue));

			FieldInfo fi = typeof(Game).GetField("_iterator",BindingFlags.NonPublic | BindingFlags.Instance); 
			IEnumerator<Player> iter = (IEnumerator<Player>) fi.GetValue(game);
			iter.MoveNext();

			Board board = game.board;
			Field f0 = new Field();
			f0.SetArea(Field.NORTH);
			f0.SetArea(Field.EAST);
			Field f1 = new Field();
			f1.SetArea(Field.NORTH);
			f1.SetArea(Field.SOUTH);
			f1.SetArea(Field.CENTER);
			Field f2 = new Field();
			f2.SetArea(Field.WEST);
			f2.SetArea(Field.EAST);
			f2.SetArea(Field.CENTER);
			board.LayTile(0,0, f0);
			board.LayTile(-1,0, f1);
			board.LayTile(0,1, f2);

			Assert.Equals(true, board.IsAreaEmpty(f0, Field.NORTH));
			Assert.Equals(true, board.IsAreaEmpty(f0, Field.EAST));

			Assert.Equals(true, board.IsAreaEmpty(f1, Field.NORTH));
			Assert.Equals(true, board.IsAreaEmpty(f1, Field.SOUTH));
			Assert.Equals(true, board.IsAreaEmpty(f1, Field.CENTER));

			Assert.Equals(true, board.IsAreaEmpty(f2, Field.EAST));
			Assert.Equals(true, board.IsAreaEmpty(f2, Field.WEST));
			Assert.Equals(true, board.IsAreaEmpty(f2, Field.CENTER));

			f1.SetPion(Field.Locations.N);

			Assert.Equals(false, board.IsAreaEmpty(f0, Field.NORTH));
			Assert.Equals(false, board.IsAreaEmpty(f0, Field.EAST));

			Assert.Equals(false, board.IsAreaEmpty(f1, Field.NORTH));
			Assert.Equals(false, board.IsAreaEmpty(f1, Field.SOUTH));
			Assert.Equals(false, board.IsAreaEmpty(f1, Field.CENTER));

			Assert.Equals(false, board.IsAreaEmpty(f2, Field.EAST));
			Assert.Equals(false, board.IsAreaEmpty(f2, Field.WEST));
			Assert.Equals(false, board.IsAreaEmpty(f2, Field.CENTER));
		}

		/// <summary>
		/// This uses the same L layout, but f0's area is only on NORTH, so nothing joins f0 to f2's
		/// WEST side. The pion on f1 reaches f0's NORTH, while every part of f2 is expected to stay
		/// empty.
		/// </summary>
		[Test]
		public void TestIsAreaEmpty4() 
		{
			Game.Kill();
			Game game = Game.Instance;
			frmMain form = new frmMain();
			game.SetForm(form);
			game.AddPlayer(new HumanPlayer("Jimmy", System.Drawing.Color.Blue));

			FieldInfo fi = typeof(Game).GetField("_iterator",BindingFlags.NonPublic | BindingFlags.Instance); 
			IEnumerator<Player> iter = (IEnumerator<Player>) fi.GetValue(game);
			iter.MoveNext();

			Board board = game.board;
			Field f0 = new Field();
			f0.SetArea(Field.NORTH);
			Field f1 = new Field();
			f1.SetArea(Field.NORTH);
			f1.SetArea(Field.SOUTH);
			f1.SetArea(Field.CENTER);
			Field f2 = new Field();
			f2.SetArea(Field.WEST);
			f2.SetArea(Field.EAST);
			f2.SetArea(Field.CENTER);
			board.LayTile(0,0, f0);
			board.LayTile(-1,0, f1);
			board.LayTile(0,1, f2);

			Assert.Equals(true, board.IsAreaEmpty(f0, Field.NORTH));

			Assert.Equals(true, board.IsAreaEmpty(f1, Field.NORTH));
			Assert.Equals(true, board.IsAreaEmpty(f1, Field.SOUTH));
			Assert.Equals(true, board.IsAreaEmpty(f1, Field.CENTER));

			Assert.Equals(true, board.IsAreaEmpty(f2, Field.EAST));
			Assert.Equals(true, board.IsAreaEmpty(f2, Field.WEST));
			Assert.Equals(true, board.IsAreaEmpty(f2, Field.CENTER));

			f1.SetPion(Field.Locations.N);

			Assert.Equals(false, board.IsAreaEmpty(f0, Field.NORTH));

			Assert.Equals(false, board.IsAreaEmpty(f1, Field.NORTH));
			Assert.Equals(false, board.IsAreaEmpty(f1, Field.SOUTH));
			Assert.Equals(false, board.IsAreaEmpty(f1, Field.CENTER));

			Assert.Equals(true, board.IsAreaEmpty(f2, Field.EAST));
			Assert.Equals(true, board.IsAreaEmpty(f2, Field.WEST));
			Assert.Equals(true, board.IsAreaEmpty(f2, Field.CENTER));
		}
		
		/// <summary>
		/// These fields have no road or area set, and the expectations treat each whole tile as
		/// grass that joins its neighbours. One pion at N of f1 is expected to make C, N and S of
		/// all three tiles read as occupied.
		/// </summary>
		[Test]
		public void TestIsGrassEmpty1() 
		{
			Game.Kill();
			Game game = Game.Instance;
			frmMain form = new frmMain();
			game.SetForm(form);
			game.AddPlayer(new HumanPlayer("Jimmy", System.Drawing.Color.Blue));

			FieldInfo fi = typeof(Game).GetField("_iterator",BindingFlags.NonPublic | BindingFlags.Instance); 
			IEnumerator<Player> iter = (IEnumerator<Player>) fi.GetValue(game);
			iter.MoveNext();

			Board board = game.board;
			Field f0 = new Field();
			Field f1 = new Field();
			Field f2 = new Field();
			board.LayTile(0,0, f0);
			board.LayTile(-1,0, f1);
			board.LayTile(1,0, f2);

			Assert.Equals(true, board.IsGrassEmpty(f0, Field.Locations.C ));
			Assert.Equals(true, board.IsGrassEmpty(f0, Field.Locations.N ));
			Assert.Equals(true, board.IsGrassEmpty(f0, Field.Locations.S ));

			Assert.Equals(true, board.IsGrassEmpty(f1, Field.Locations.C ));
			Assert.Equals(true, board.IsGrassEmpty(f1, Field.Locations.N ));
			Assert.Equals(true, board.IsGrassEmpty(f1, Field.Locations.S ));

			Assert.Equals(true, board.IsGrassEmpty(f2, Field.Locations.C ));
			Assert.Equals(true, board.IsGrassEmpty(f2, Field.Locations.N ));
			Assert.Equals(true, board.IsGrassEmpty(f2, Field.Locations.S ));


			// The pion is placed on f1 only; the next nine queries check how far its grass region
			// reaches.
			f1.SetPion(Field.Locations.N);

			Assert.Equals(false, board.IsGrassEmpty(f0, Field.Locations.C));
			Assert.Equals(false, board.IsGrassEmpty(f0, Field.Locations.N));
			Assert.Equals(false, board.IsGrassEmpty(f0, Field.Locations.S));

			Assert.Equals(false, board.IsGrassEmpty(f1, Field.Locations.C));
			Assert.Equals(false, board.IsGrassEmpty(f1, Field.Locations.N));
			Assert.Equals(false, board.IsGrassEmpty(f1, Field.Locations.S));

			Assert.Equals(false, board.IsGrassEmpty(f2, Field.Locations.C));
			Assert.Equals(false, board.IsGrassEmpty(f2, Field.Locations.N));
			Assert.Equals(false, board.IsGrassEmpty(f2, Field.Locations.S));
		}
		
		/// <summary>
		/// f0 has area on NORTH, CENTER and SOUTH, which leaves its grass in separate W and E
		/// parts. f1 has area only on SOUTH and f2 only on NORTH, each on the side facing f0. The
		/// grass holding f1's pion has no path into f0 or f2, so only f1's locations turn
		/// non-empty.
		/// </summary>
		[Test]
		public void TestIsGrassEmpty2() 
		{
			Game.Kill();
			Game game = Game.Instance;
			frmMain form = new frmMain();
			game.SetForm(form);
			game.AddPlayer(new HumanPlayer("Jimmy", System.Drawing.Color.Blue));

			FieldInfo fi = typeof(Game).GetField("_iterator",BindingFlags.NonPublic | BindingFlags.Instance); 
			IEnumerator<Player> iter = (IEnumerator<Player>) fi.GetValue(game);
			iter.MoveNext();

			Board board = game.board;
			Field f0 = new Field();
			f0.SetArea(Field.NORTH);
			f0.SetArea(Field.CENTER);
			f0.SetArea(Field.SOUTH);
			Field f1 = new Field();
			f1.SetArea(Field.SOUTH);
			Field f2 = new Field();
			f2.SetArea(Field.NORTH);
			board.LayTile(0,0, f0);
			board.LayTile(-1,0, f1);
			board.LayTile(1,0, f2);

			Assert.Equals(true, board.IsGrassEmpty(f0, Field.Locations.W ));
			Assert.Equals(true, board.IsGrassEmpty(f0, Field.Locations.E ));

			Assert.Equals(true, board.IsGrassEmpty(f1, Field.Locations.C ));
			Assert.Equals(true, board.IsGrassEmpty(f1, Field.Locations.N ));
			Assert.Equals(true, board.IsGrassEmpty(f1, Field.Locations.W ));
			Assert.Equals(true, board.IsGrassEmpty(f1, Field.Locations.E ));

			Assert.Equals(true, board.IsGrassEmpty(f2, Field.Locations.C ));
			Assert.Equals(true, board.IsGrassEmpty(f2, Field.Locations.W ));
			Assert.Equals(true, board.IsGrassEmpty(f2, Field.Locations.E ));
			Assert.Equals(true, board.IsGrassEmpty(f2, Field.Locations.S ));


			f1.SetPion(Field.Locations.N);

			Assert.Equals(true,  board.IsGrassEmpty(f0, Field.Locations.W));
			Assert.Equals(true,  board.IsGrassEmpty(f0, Field.Locations.E));

			Assert.Equals(false, board.IsGrassEmpty(f1, Field.Locations.C));
			Assert.Equals(false, board.IsGrassEmpty(f1, Field.Locations.N));
			Assert.Equals(false, board.IsGrassEmpty(f1, Field.Locations.W));
			Assert.Equals(false, board.IsGrassEmpty(f1, Field.Locations.E));

			Assert.Equals(true,  board.IsGrassEmpty(f2, Field.Locations.C));
			Assert.Equals(true,  board.IsGrassEmpty(f2, Field.Locations.W));
			Assert.Equals(true,  board.IsGrassEmpty(f2, Field.Locations.E));
			Assert.Equals(true,  board.IsGrassEmpty(f2, Field.Locations.S));
		}
		
		/// <summary>
		/// This is an L layout with f1 north of f0 and f2 east of it. f0 has area on NORTH, EAST
		/// and CENTER, and each neighbour has area on its side facing f0. So f1's grass touches
		/// neither f0's S and W grass nor f2's grass, and only f1's locations become occupied.
		/// </summary>
		[Test]
		public void TestIsGrassEmpty3() 
		{
			Game.Kill();
			Game game = Game.Instance;
			frmMain form = new frmMain();
			game.SetForm(form);
			game.AddPlayer(new HumanPlayer("Jimmy", System.Drawing.Color.Blue));

			FieldInfo fi = typeof(Game).GetField("_iterator",BindingFlags.NonPublic | BindingFlags.Instance); 
			IEnumerator<Player> iter = (IEnumerator<Player>) fi.GetValue(game);
			iter.MoveNext();

			Board board = game.board;
			Field f0 = new Field();
			f0.SetArea(Field.NORTH);
			f0.SetArea(Field.EAST);
			f0.SetArea(Field.CENTER);
			Field f1 = new Field();
			f1.SetArea(Field.SOUTH);
			Field f2 = new Field();
			f2.SetArea(Field.WEST);
			board.LayTile(0,0, f0);
			board.LayTile(-1,0, f1);
			board.LayTile(0,1, f2);

			Assert.Equals(true, board.IsGrassEmpty(f0, Field.Locations.S));
			Assert.Equals(true, board.IsGrassEmpty(f0, Field.Locations.W));

			Assert.Equals(true, board.IsGrassEmpty(f1, Field.Locations.N ));
			Assert.Equals(true, board.IsGrassEmpty(f1, Field.Locations.C ));
			Assert.Equals(true, board.IsGrassEmpty(f1, Field.Locations.E ));
			Assert.Equals(true, board.IsGrassEmpty(f1, Field.Locations.W ));

			Assert.Equals(true, board.IsGrassEmpty(f2, Field.Locations.E ));
			Assert.Equals(true, board.IsGrassEmpty(f2, Field.Locations.N ));
			Assert.Equals(true, board.IsGrassEmpty(f2, Field.Locations.S ));
			Assert.Equals(true, board.IsGrassEmpty(f2, Field.Locations.C ));


			f1.SetPion(Field.Locations.N);

			Assert.Equals(true,  board.IsGrassEmpty(f0, Field.Locations.S));
			Assert.Equals(true,  board.IsGrassEmpty(f0, Field.Locations.W));

			Assert.Equals(false, board.IsGrassEmpty(f1, Field.Locations.N));
			Assert.Equals(false, board.IsGrassEmpty(f1, Field.Locations.C));
			Assert.Equals(false, board.IsGrassEmpty(f1, Field.Locations.E));
			Assert.Equals(false, board.IsGrassEmpty(f1, Field.Locations.W));

			Assert.Equals(true, board.IsGrassEmpty(f2, Field.Locations.E));
			Assert.Equals(true, board.IsGrassEmpty(f2, Field.Locations.N));
			Assert.Equals(true, board.IsGrassEmpty(f2, Field.Locations.S));
			Assert.Equals(true, board.IsGrassEmpty(f2, Field.Locations.C));
		}
		
		/// <summary>
		/// A road from WEST to EAST across f0 is expected to split its grass into a northern part
		/// and a southern part. With the pion on f1, north of f0, f0's N becomes occupied. f0's S
		/// and the southern tile f2, which join only the southern part, stay empty.
		/// </summary>
		[Test]
		public void TestIsGrassEmpty4() 
		{
			Game.Kill();
			Game game = Game.Instance;
			frmMain form = new frmMain();
			game.SetForm(form);
			game.AddPlayer(new HumanPlayer("Jimmy", System.Drawing.Color.Blue));

			FieldInfo fi = typeof(Game).GetField("_iterator",BindingFlags.NonPublic | BindingFlags.Instance); 
			IEnumerator<Player> iter = (IEnumerator<Player>) fi.GetValue(game);
			iter.MoveNext();

			Board board = game.board;
			Field f0 = new Field();
			f0.SetRoad(Field.WEST);
			f0.SetRoad(Field.EAST);
			Field f1 = new Field();
			Field f2 = new Field();
			board.LayTile(0,0, f0);
			board.LayTile(-1,0, f1);
			board.LayTile(1,0, f2);

			Assert.Equals(true, board.IsGrassEmpty(f0, Field.Locations.N));
			Assert.Equals(true, board.IsGrassEmpty(f0, Field.Locations.S));

			Assert.Equals(true, board.IsGrassEmpty(f1, Field.Locations.C ));
			Assert.Equals(true, board.IsGrassEmpty(f1, Field.Locations.N ));
			Assert.Equals(true, board.IsGrassEmpty(f1, Field.Locations.S ));

			Assert.Equals(true, board.IsGrassEmpty(f2, Field.Locations.C ));
			Assert.Equals(true, board.IsGrassEmpty(f2, Field.Locations.N ));
			Assert.Equals(true, board.IsGrassEmpty(f2, Field.Locations.S ));


			f1.SetPion(Field.Locations.N);

			Assert.Equals(false, board.IsGrassEmpty(f0, Field.Locations.N));
			Assert.Equals(true,  board.IsGrassEmpty(f0, Field.Locations.S));

			Assert.Equals(false, board.IsGrassEmpty(f1, Field.Locations.C));
			Assert.Equals(false, board.IsGrassEmpty(f1, Field.Locations.N));
			Assert.Equals(false, board.IsGrassEmpty(f1, Field.Locations.S));

			Assert.Equals(true, board.IsGrassEmpty(f2, Field.Locations.C));
			Assert.Equals(true, board.IsGrassEmpty(f2, Field.Locations.N));
			Assert.Equals(true, board.IsGrassEmpty(f2, Field.Locations.S));
		}

		/// <summary>
		/// Four tiles in a 2 by 2 block with curved roads form a closed loop: E-S at (0,0), W-S at
		/// (0,1), N-W at (1,1) and N-E at (1,0). The loop is expected to read as complete from any
		/// tile and road side. These completion tests set up only the game and its enumerator, with
		/// no form or player.
		/// </summary>
		[Test]
		public void TestIsRoadComplete1() 
		{
			Game.Kill();
			Game game = Game.Instance;

			FieldInfo fi = typeof(Game).GetField("_iterator",BindingFlags.NonPublic | BindingFlags.Instance); 
			IEnumerator<Player> iter = (IEnumerator<Player>) fi.GetValue(game);
			iter.MoveNext();

			Board board = game.board;
			Field f0 = new Field();
			f0.SetRoad(Field.EAST);
			f0.SetRoad(Field.SOUTH);
			Field f1 = new Field();
			f1.SetRoad(Field.WEST);
			f1.SetRoad(Field.SOUTH);
			Field f2 = new Field();
			f2.SetRoad(Field.NORTH);
			f2.SetRoad(Field.WEST);
			Field f3 = new Field();
			f3.SetRoad(Field.NORTH);
			f3.SetRoad(Field.EAST);

			board.LayTile(0,0, f0);
			board.LayTile(0,1, f1);
			board.LayTile(1,1, f2);
			board.LayTile(1,0, f3);

			// The same points counter and processedFields list are passed to every call below
			// without a reset, so each later call sees any changes earlier calls made to them. An
			// empty bool array goes in the last position on every call.
			int points = 0;
			ArrayList processedFields = new ArrayList();

			Assert.Equals(true, board.IsRoadComplete(f0, Field.SOUTH, ref points, processedFields, new bool[0]));
			Assert.Equals(true, board.IsRoadComplete(f1, Field.SOUTH, ref points, processedFields, new bool[0]));
			Assert.Equals(true, board.IsRoadComplete(f2, Field.NORTH, ref points, processedFields, new bool[0]));
			Assert.Equals(true, board.IsRoadComplete(f3, Field.NORTH, ref points, processedFields, new bool[0]));
		}
	
		/// <summary>
		/// This is the same loop, but f0 also has a road to NORTH, which faces the unlaid position
		/// (-1,0). The test expects that road to be incomplete, while the loop stays complete when
		/// queried from f0's SOUTH and from the other three tiles. So the third road end on f0 is
		/// treated as a road of its own.
		/// </summary>
		[Test]
		public void TestIsRoadComplete2() 
		{
			Game.Kill();
			Game game = Game.Instance;

			FieldInfo fi = typeof(Game).GetField("_iterator",BindingFlags.NonPublic | BindingFlags.Instance); 
			IEnumerator<Player> iter = (IEnumerator<Player>) fi.GetValue(game);
			iter.MoveNext();

			Board board = game.board;
			Field f0 = new Field();
			f0.SetRoad(Field.EAST);
			f0.SetRoad(Field.SOUTH);
			f0.SetRoad(Field.NORTH);
			Field f1 = new Field();
			f1.SetRoad(Field.WEST);
			f1.SetRoad(Field.SOUTH);
			Field f2 = new Field();
			f2.SetRoad(Field.NORTH);
			f2.SetRoad(Field.WEST);
			Field f3 = new Field();
			f3.SetRoad(Field.NORTH);
			f3.SetRoad(Field.EAST);

			board.LayTile(0,0, f0);
			board.LayTile(0,1, f1);
			board.LayTile(1,1, f2);
			board.LayTile(1,0, f3);

			int points = 0;
			ArrayList processedFields = new ArrayList();

			// The open north road is queried first; the later loop queries then run with the
			// counter and list as that call left them.
			Assert.Equals(false, board.IsRoadComplete(f0, Field.NORTH, ref points, processedFields, new bool[0]));
			Assert.Equals(true, board.IsRoadComplete(f0, Field.SOUTH, ref points, processedFields, new bool[0]));
			Assert.Equals(true, board.IsRoadComplete(f1, Field.SOUTH, ref points, processedFields, new bool[0]));
			Assert.Equals(true, board.IsRoadComplete(f2, Field.NORTH, ref points, processedFields, new bool[0]));
			Assert.Equals(true, board.IsRoadComplete(f3, Field.NORTH, ref points, processedFields, new bool[0]));
		}
		
		/// <summary>
		/// This is the loop layout with areas instead of roads and no CENTER on any tile. Each
		/// tile's two neighbouring area sides are expected to join, so the four tiles close into
		/// one area that is complete from every starting point.
		/// </summary>
		[Test]
		public void TestIsAreaComplete1() 
		{
			Game.Kill();
			Game game = Game.Instance;

			FieldInfo fi = typeof(Game).GetField("_iterator",BindingFlags.NonPublic | BindingFlags.Instance); 
			IEnumerator<Player> iter = (IEnumerator<Player>) fi.GetValue(game);
			iter.MoveNext();

			Board board = game.board;
			Field f0 = new Field();
			f0.SetArea(Field.EAST);
			f0.SetArea(Field.SOUTH);
			Field f1 = new Field();
			f1.SetArea(Field.WEST);
			f1.SetArea(Field.SOUTH);
			Field f2 = new Field();
			f2.SetArea(Field.NORTH);
			f2.SetArea(Field.WEST);
			Field f3 = new Field();
			f3.SetArea(Field.NORTH);
			f3.SetArea(Field.EAST);

			board.LayTile(0,0, f0);
			board.LayTile(0,1, f1);
			board.LayTile(1,1, f2);
			board.LayTile(1,0, f3);

			int points = 0;
			ArrayList processedFields = new ArrayList();

			Assert.Equals(true, board.IsAreaComplete(f0, Field.SOUTH, ref points, processedFields, new bool[0]));
			Assert.Equals(true, board.IsAreaComplete(f1, Field.SOUTH, ref points, processedFields, new bool[0]));
			Assert.Equals(true, board.IsAreaComplete(f2, Field.NORTH, ref points, processedFields, new bool[0]));
			Assert.Equals(true, board.IsAreaComplete(f3, Field.NORTH, ref points, processedFields, new bool[0]));
		}
	
		/// <summary>
		/// Adding NORTH to f0's area opens it toward the unlaid position (-1,0). Because NORTH
		/// joins the loop through f0's neighbouring EAST side, every query is expected to report
		/// the area as incomplete, even from tiles away from the gap.
		/// </summary>
		[Test]
		public void TestIsAreaComplete2() 
		{
			Game.Kill();
			Game game = Game.Instance;

			FieldInfo fi = typeof(Game).GetField("_iterator",BindingFlags.NonPublic | BindingFlags.Instance); 
			IEnumerator<Player> iter = (IEnumerator<Player>) fi.GetValue(game);
			iter.MoveNext();

			Board board = game.board;
			Field f0 = new Field();
			f0.SetArea(Field.EAST);
			f0.SetArea(Field.SOUTH);
			f0.SetArea(Field.NORTH);
			Field f1 = new Field();
			f1.SetArea(Field.WEST);
			f1.SetArea(Field.SOUTH);
			Field f2 = new Field();
			f2.SetArea(Field.NORTH);
			f2.SetArea(Field.WEST);
			Field f3 = new Field();
			f3.SetArea(Field.NORTH);
			f3.SetArea(Field.EAST);

			board.LayTile(0,0, f0);
			board.LayTile(0,1, f1);
			board.LayTile(1,1, f2);
			board.LayTile(1,0, f3);

			int points = 0;
			ArrayList processedFields = new ArrayList();

			Assert.Equals(false, board.IsAreaComplete(f0, Field.SOUTH, ref points, processedFields, new bool[0]));
			Assert.Equals(false, board.IsAreaComplete(f1, Field.SOUTH, ref points, processedFields, new bool[0]));
			Assert.Equals(false, board.IsAreaComplete(f2, Field.NORTH, ref points, processedFields, new bool[0]));
			Assert.Equals(false, board.IsAreaComplete(f3, Field.NORTH, ref points, processedFields, new bool[0]));
		}
		
		/// <summary>
		/// The block is laid in a different order: f0 at (1,1), f1 at (1,0), f2 at (0,0) and f3 at
		/// (0,1). Each tile's areas sit on its two outer sides, so the grass on the inner sides
		/// meets in the middle of the block. Each query is made from one of those inner locations
		/// and is expected to return complete.
		/// </summary>
		[Test]
		public void TestIsGrassComplete1() 
		{
			Game.Kill();
			Game game = Game.Instance;

			FieldInfo fi = typeof(Game).GetField("_iterator",BindingFlags.NonPublic | BindingFlags.Instance); 
			IEnumerator<Player> iter = (IEnumerator<Player>) fi.GetValue(game);
			iter.MoveNext();

			Board board = game.board;
			Field f0 = new Field();
			f0.SetArea(Field.EAST);
			f0.SetArea(Field.SOUTH);
			Field f1 = new Field();
			f1.SetArea(Field.WEST);
			f1.SetArea(Field.SOUTH);
			Field f2 = new Field();
			f2.SetArea(Field.NORTH);
			f2.SetArea(Field.WEST);
			Field f3 = new Field();
			f3.SetArea(Field.NORTH);
			f3.SetArea(Field.EAST);

			board.LayTile(1,1, f0);
			board.LayTile(1,0, f1);
			board.LayTile(0,0, f2);
			board.LayTile(0,1, f3);

			int points = 0;
			ArrayList processedFields = new ArrayList();

			Assert.Equals(true, board.IsGrassComplete(f0, Field.Locations.N, ref points, processedFields, new bool[0]));
			Assert.Equals(true, board.IsGrassComplete(f1, Field.Locations.N, ref points, processedFields, new bool[0]));
			Assert.Equals(true, board.IsGrassComplete(f2, Field.Locations.S, ref points, processedFields, new bool[0]));
			Assert.Equals(true, board.IsGrassComplete(f3, Field.Locations.S, ref points, processedFields, new bool[0]));

			// Four complete results are still expected to leave the shared counter at 0.
			Assert.Equals(0, points);
		}
		
		/// <summary>
		/// This is the block from TestIsGrassComplete1, except f0 keeps only its EAST area, so its
		/// SOUTH side is no longer area and faces the unlaid position (2,1). All four queries are
		/// still expected to report complete, and points is not checked here.
		/// </summary>
		[Test]
		public void TestIsGrassComplete2() 
		{
			Game.Kill();
			Game game = Game.Instance;

			FieldInfo fi = typeof(Game).GetField("_iterator",BindingFlags.NonPublic | BindingFlags.Instance); 
			IEnumerator<Player> iter = (IEnumerator<Player>) fi.GetValue(game);
			iter.MoveNext();

			Board board = game.board;
			Field f0 = new Field();
			f0.SetArea(Field.EAST);
			Field f1 = new Field();
			f1.SetArea(Field.WEST);
			f1.SetArea(Field.SOUTH);
			Field f2 = new Field();
			f2.SetArea(Field.NORTH);
			f2.SetArea(Field.WEST);
			Field f3 = new Field();
			f3.SetArea(Field.NORTH);
			f3.SetArea(Field.EAST);

			board.LayTile(1,1, f0);
			board.LayTile(1,0, f1);
			board.LayTile(0,0, f2);
			board.LayTile(0,1, f3);

			int points = 0;
			ArrayList processedFields = new ArrayList();

			Assert.Equals(true, board.IsGrassComplete(f0, Field.Locations.N, ref points, processedFields, new bool[0]));
			Assert.Equals(true, board.IsGrassComplete(f1, Field.Locations.N, ref points, processedFields, new bool[0]));
			Assert.Equals(true, board.IsGrassComplete(f2, Field.Locations.S, ref points, processedFields, new bool[0]));
			Assert.Equals(true, board.IsGrassComplete(f3, Field.Locations.S, ref points, processedFields, new bool[0]));
		}
		
		/// <summary>
		/// Five tiles form a 2 by 3 shape without the (0,0) corner: f3 and f4 on the top row at
		/// (0,1) and (0,2), and f1, f0 and f5 on the bottom row at (1,0), (1,1) and (1,2). Each
		/// laid tile is queried at location C and expected to be complete.
		/// </summary>
		[Test]
		public void TestIsGrassComplete3() 
		{
			Game.Kill();
			Game game = Game.Instance;

			FieldInfo fi = typeof(Game).GetField("_iterator",BindingFlags.NonPublic | BindingFlags.Instance); 
			IEnumerator<Player> iter = (IEnumerator<Player>) fi.GetValue(game);
			iter.MoveNext();

			Board board = game.board;
			Field f0 = new Field();
			f0.SetArea(Field.SOUTH);
			f0.SetArea(Field.NORTH);
			Field f1 = new Field();
			f1.SetArea(Field.WEST);
			f1.SetArea(Field.SOUTH);
			Field f2 = new Field();
			f2.SetArea(Field.NORTH);
			f2.SetArea(Field.WEST);
			Field f3 = new Field();
			f3.SetArea(Field.NORTH);
			f3.SetArea(Field.SOUTH);
			Field f4 = new Field();
			f4.SetArea(Field.NORTH);
			f4.SetArea(Field.EAST);
			Field f5 = new Field();
			f5.SetArea(Field.SOUTH);
			f5.SetArea(Field.EAST);

			board.LayTile(1,1, f0);
			board.LayTile(1,0, f1);
			board.LayTile(1,2, f5);
			board.LayTile(0,1, f3);
			board.LayTile(0,2, f4);

			int points = 0;
			ArrayList processedFields = new ArrayList();

			Assert.Equals(true, board.IsGrassComplete(f0, Field.Locations.C, ref points, processedFields, new bool[0]));
			Assert.Equals(true, board.IsGrassComplete(f1, Field.Locations.C, ref points, processedFields, new bool[0]));
			Assert.Equals(true, board.IsGrassComplete(f3, Field.Locations.C, ref points, processedFields, new bool[0]));
			Assert.Equals(true, board.IsGrassComplete(f4, Field.Locations.C, ref points, processedFields, new bool[0]));
			Assert.Equals(true, board.IsGrassComplete(f5, Field.Locations.C, ref points, processedFields, new bool[0]));

			// After five calls that share one counter, points is expected to reach 5, which equals
			// the number of laid tiles queried.
			Assert.Equals(5, points);
		}
	}
}
