using System;
using System.Drawing;
using System.IO;

namespace Tungrorum
{
    /// <summary>
    /// Een speler op een andere machine, bereikt over een TCP-stroom. Elke regel is één bericht:
    /// "N" + naam, "C" + chattekst, "SR" (aan de beurt) en "SM" + zet.
    /// </summary>
    public class NetworkPlayer : Player
    {
        private StreamWriter _writer;

        public NetworkPlayer(String name, Color color, Stream stream)
            : base(name, color)
        {
            _writer = new StreamWriter(stream);
            _writer.AutoFlush = true;
        }

        /// <summary>
        /// De speler aan de andere kant is aan de beurt.
        /// </summary>
        override public void RequestMove()
        {
            Send("SR");
        }

        public void SendName(String name)
        {
            Send("N" + name);
        }

        public void SendChat(String message)
        {
            Send("C" + message);
        }

        /// <summary>
        /// Stuurt een zet als "SM" + x@@y@@tegel, met @@speler@@locatie als er een pion bij is.
        /// </summary>
        public void SendMove(Point point, Field field, Pion pion, int player)
        {
            String move = "SM" + point.X + "@@" + point.Y + "@@" + field.ToString();
            if (pion != null)
            {
                move += "@@" + player + "@@" + (int)pion.location;
            }
            Send(move);
        }

        private void Send(String line)
        {
            lock (_writer)
            {
                _writer.WriteLine(line);
            }
        }
    }
}
