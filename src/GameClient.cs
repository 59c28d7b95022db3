using System;
using System.Net.Sockets;
using System.Threading;
using System.IO;
using System.Net;

namespace Tungrorum
{
    /// <summary>
    /// represensteert een client.
    /// </summary>
    class GameClient
    {
        // attributen voor het netwerk:
        TcpClient _client;
        /// <summary>
        /// De thread die luistert naar commando's en gegevens.
        /// </summary>
        Thread _receiver;
        NetworkStream _stream;
        StreamReader _reader;
        int _index;
        frmLobby _parent;

        /// <summary>
        /// One connection in the lobby. index identifies the client to frmLobby. Both are set
        /// before reading starts, so a name that arrives right away reaches the lobby.
        /// </summary>
        public GameClient(TcpClient client, int index, frmLobby parent)
        {
            _client = client;
            _index = index;
            _parent = parent;

            _stream = _client.GetStream();
            _reader = new StreamReader(_stream);

            // het luisteren starten.
            _receiver = new Thread(Receiving);
            _receiver.IsBackground = true;
            _receiver.Start();
        }
        /// <summary>
        /// Reads one line at a time until the stream ends, which ReadLine reports as null. A line
        /// starting with 'N' carries a name after that first character; every other line is a
        /// move or a chat line for NetworkParser. A line that fails is skipped; a connection
        /// that is reset or closed fails every read, so reading stops there.
        /// </summary>
        private void Receiving()
        {
            while (true)
            {
                try
                {
                    string line = _reader.ReadLine();
                    if(line == null)
                        break;
                    Console.WriteLine("Data: " + line);
                    // An empty line throws IndexOutOfRangeException here; the last catch below
                    // swallows it.
                    if (line[0] == 'N')
                    {
                        // Name
                        _parent.SetName(line.Substring(1), _index);
                    }
                    else
                    {
                        new NetworkParser(line, true).Parse();
                    }
                }
                catch (IOException)
                {
                    break;
                }
                catch (ObjectDisposedException)
                {
                    break;
                }
                catch (Exception)
                {
                }
            }
        }

        /// <summary>
        /// Geef het IP adres van de client
        /// </summary>
        /// <returns>het ip adres van deze client</returns>
        public IPEndPoint getAddress()
        {
            return (System.Net.IPEndPoint)_client.Client.RemoteEndPoint;
        }

        public int index
        {
            get { return _index; }
        }
        /// <summary>
        /// Aborts the reader thread before closing the socket.
        /// </summary>
        public void Stop()
        {
            _receiver.Abort();
            _client.Close();
        }

        public NetworkStream getStream()
        {
            return _client.GetStream();
        }
    }
}
