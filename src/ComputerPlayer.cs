/*
 * A player whose turn is made by its strategy; it then passes the turn on at once.
 */
using System;
using System.Drawing;

namespace Tungrorum
{
    public class ComputerPlayer : Player
    {
        IStrategy _strategy;

        public ComputerPlayer(String name, Color color, IStrategy strategy)
            : base(name, color)
        {
            this._strategy = strategy;
        }

        override public void RequestMove()
        {
            _strategy.MakeMove();
            // Because NextPlayer can ask the next player to move, consecutive computer turns nest
            // inside one another.
            Game.Instance.NextPlayer();
        }
    }
}
