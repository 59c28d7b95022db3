using System;
using System.Collections;
using System.Drawing;

namespace Tungrorum
{
    /// <summary>
    /// Een speler: naam, kleur, score en de pionnen die hij op het bord heeft staan.
    /// </summary>
    public abstract class Player
    {
        /// <summary>
        /// Het aantal pionnen waarmee elke speler begint.
        /// </summary>
        public const int MaxPions = 7;

        private String _name;
        private Color _color;
        private int _score;
        private ArrayList _pions = new ArrayList();
        private bool _canSetPion = true;

        public Player(String name, Color color)
        {
            _name = name;
            _color = color;
        }

        public String name
        {
            get { return _name; }
        }

        public Color color
        {
            get { return _color; }
        }

        public int Score
        {
            get { return _score; }
            set { _score = value; }
        }

        /// <summary>
        /// de pionnen van deze speler die op het bord staan.
        /// </summary>
        public ArrayList Pions
        {
            get { return _pions; }
        }

        /// <summary>
        /// Een pion op het bord zetten: één per beurt, tot Game.MoveDone het weer toestaat.
        /// </summary>
        public void AddPion(Pion pion)
        {
            _pions.Add(pion);
            _canSetPion = false;
        }

        /// <summary>
        /// De pion komt terug bij de speler.
        /// </summary>
        public void RemovePion(Pion pion)
        {
            _pions.Remove(pion);
        }

        /// <summary>
        /// het aantal pionnen dat de speler nog kan plaatsen.
        /// </summary>
        public int NumPions
        {
            get { return MaxPions - _pions.Count; }
        }

        /// <summary>
        /// mag de speler deze beurt nog een pion plaatsen.
        /// </summary>
        public bool canSetPion
        {
            get { return _canSetPion && NumPions > 0; }
            set { _canSetPion = value; }
        }

        /// <summary>
        /// De speler is aan de beurt.
        /// </summary>
        public abstract void RequestMove();
    }
}
