/*
 * Keeps per-player highscore records in a hashtable keyed by player name, where each value is a
 * three-slot Int32 array of wins, last-place count and best score. AddHighscore updates one record
 * after a game. PrintHighscores copies the records into item structs, sorts them and writes them
 * to a text box. SaveHighscores and OpenHigschores move the whole table to and from a binary file,
 * using the same field order. The file name from the constructor or the fileName property is only
 * used when a save or open happens.
 */
using System;
using System.Collections;
using System.IO;
using System.Windows.Forms;
namespace Tungrorum
{
    public class Highscore
    {
        /// <summary>
        /// Selects the ordering PrintHighscores uses. WON has no case of its own and is handled by
        /// the default branch, which sorts by wins.
        /// </summary>
        public enum sortBy { NAME, WON, LAST, HIGHSCORE };
        /// <summary>
        /// Flat copy of one hashtable entry, used so PrintHighscores can sort the records by a
        /// single field.
        /// </summary>
        private struct item
        {
            public string name;
            public int cWon;
            public int cLast;
            public int score;
        }

        private string _fileName;
        /// <summary>
        /// Maps each name to an Int32[3]: slot 0 holds wins, slot 1 the last count and slot 2 the
        /// best score. Every method casts the value to Int32[] and relies on this layout.
        /// </summary>
        private Hashtable _hshTable;

        public Highscore(string fileName)
        {
            _fileName = fileName;
            _hshTable = new System.Collections.Hashtable();
        }

        /// <summary>
        /// gets or sets the fileName.
        /// </summary>
        public string fileName
        {
            get
            {
                return _fileName;
            }
            set
            {
                _fileName = value;
            }
        }

        /// <summary>
        /// adds a highscore to a player.
        /// </summary>
        /// <param name="p">the player</param>
        /// <param name="won">is true if be won the game</param>
        /// <param name="last">is true if be it been the last turn</param>
        public void AddHighscore(Player p, bool won, bool last)
        {
            // A player seen for the first time gets an entry of three zeros before any counter is
            // raised. new Int32[3] is already zeroed, so the explicit assignments only restate
            // that.
            if (!_hshTable.ContainsKey(p.name))
            {
                _hshTable.Add(p.name, new Int32[3]);
                ((Int32[])_hshTable[p.name])[0] = 0;
                ((Int32[])_hshTable[p.name])[1] = 0;
                ((Int32[])_hshTable[p.name])[2] = 0;
            }

            if (won)
            {
                ((Int32[])_hshTable[p.name])[0] += 1;
            }

            if (last)
            {
                ((Int32[])_hshTable[p.name])[1] += 1;
            }

            // Slot 2 keeps the maximum of the scores passed in, not a sum. Scores 40, then 25,
            // then 60 leave 40, 40, then 60. Because a new entry starts at 0, a negative score
            // never replaces it.
            if (p.Score > ((Int32[])_hshTable[p.name])[2])
            {
                ((Int32[])_hshTable[p.name])[2] = p.Score;
            }
        }

        /// <summary>
        /// Prints the highscoreblatt
        /// </summary>
        /// <param name="txtLog">the output</param>
        /// <param name="sort">to sort the the players</param>
        public void PrintHighscores(TextBox txtLog, sortBy sort)
        {
            // print the current values for all keys

            IDictionaryEnumerator enumerator;
            enumerator = _hshTable.GetEnumerator();

            // The array is sized to Count, so the loop below fills every slot exactly once. An
            // empty table gives an empty array and leaves the text box cleared.
            item[] itemList = new item[_hshTable.Count];

            int i = 0;
            while (enumerator.MoveNext())
            {
                item needed = new item();

                needed.name = enumerator.Key.ToString();
                needed.cWon = ((Int32[])enumerator.Value)[0];
                needed.cLast = ((Int32[])enumerator.Value)[1];
                needed.score = ((Int32[])enumerator.Value)[2];

                itemList[i] = needed;
                i++;
            }

            // Names sort ascending with string.CompareTo. The numeric orders compare i2 against i1
            // to sort descending, so a player with 5 wins prints before one with 2. Array.Sort
            // does not keep the order of equal items.
            switch (sort)
            {
                case sortBy.NAME:
                    Array.Sort<item>(itemList, delegate(item i1, item i2)
                    {
                        return i1.name.CompareTo(i2.name);
                    });
                    break;
                case sortBy.LAST:
                    Array.Sort<item>(itemList, delegate(item i1, item i2)
                    {
                        return (i2.cLast.CompareTo(i1.cLast));
                    });
                    break;
                case sortBy.HIGHSCORE:
                    Array.Sort<item>(itemList, delegate(item i1, item i2)
                    {
                        return (i2.score.CompareTo(i1.score));
                    });
                    break;
                default:
                    Array.Sort<item>(itemList, delegate(item i1, item i2)
                    {
                        return (i2.cWon.CompareTo(i1.cWon));
                    });

                    break;

            }

            // Clears earlier output so the box shows only this listing.
            txtLog.Text = "";

            foreach (item i1 in itemList)
            {
                txtLog.AppendText(i1.name + ": gewonnen:" + i1.cWon + ", laatste:" + i1.cLast +
                                   ", higscore:" + i1.score + Environment.NewLine);

            }
        }

        /// <summary>
        /// Open the highscoreblatt from the File
        /// </summary>
        public void OpenHigschores()
        {
            BinaryReader reader;
            try
            {
                reader =
                   new BinaryReader(
                      new FileStream(
                      _fileName, FileMode.OpenOrCreate,
                      FileAccess.Read));
            }
            catch (FileNotFoundException exc)
            {
                Console.WriteLine(exc.Message + "\nCannot open file.");
                return;
            }

            // Read and display the data.
            try
            {
                // The file stores no record count, so the loop reads until the reader runs past
                // the end. The resulting EndOfStreamException is an IOException and ends the loop
                // in the catch below. A file cut off inside a record ends reading the same way,
                // and the records already read are kept.
                while (true)
                {
                    // Each record is a length-prefixed string followed by three little-endian
                    // Int32 values in the order wins, last, score, which matches what
                    // SaveHighscores writes.
                    string name = reader.ReadString();
                    int cWon = reader.ReadInt32();
                    int cLast = reader.ReadInt32();
                    int score = reader.ReadInt32();

                    // The file holds every entry of the table, so a name already in the table takes
                    // the values read from the file.
                    _hshTable[name] = new Int32[3];
                    ((Int32[])_hshTable[name])[0] = cWon;
                    ((Int32[])_hshTable[name])[1] = cLast;
                    ((Int32[])_hshTable[name])[2] = score;
                }
            }
            catch (IOException exc)
            {
                Console.WriteLine(exc.Message + "Read error.");
            }
            finally
            {
                // Closing the reader also closes the FileStream it wraps.
                reader.Close();
            }

        }

        /// <summary>
        /// Save the highscoreblatt in the File
        /// </summary>
        public void SaveHighscores()
        {
            BinaryWriter writer;

            // try to open the file
            try
            {
                // Create empties a file that is already there, so no bytes of the old contents
                // remain after the new data.
                writer =
                   new BinaryWriter(
                      new FileStream(_fileName,
                      FileMode.Create,
                      FileAccess.Write));
            }
            catch (IOException exc)
            {
                Console.WriteLine(exc.Message + "\nCannot open file.");
                return;
            }

            // Write the data.
            try
            {
                // Records are written in the hashtable's enumeration order, which is not sorted.
                // Reading them back does not depend on that order.
                IDictionaryEnumerator enumerator = _hshTable.GetEnumerator();
                while (enumerator.MoveNext())
                {
                    int cWon, cLast, score;

                    string name = enumerator.Key.ToString();
                    cWon = ((Int32[])enumerator.Value)[0];
                    cLast = ((Int32[])enumerator.Value)[1];
                    score = ((Int32[])enumerator.Value)[2];


                    // BinaryWriter.Write(string) prefixes the name with its length, which lets
                    // ReadString find where the name ends.
                    writer.Write(name);
                    writer.Write(cWon);
                    writer.Write(cLast);
                    writer.Write(score);

                }
            }
            catch (IOException exc)
            {
                Console.WriteLine(exc.Message + "\nWrite error.");
            }

            writer.Close();
            Console.WriteLine();
        }
    }
}
