using System;
using System.Drawing;

namespace Tungrorum
{
    /// <summary>
    /// Een speler aan dit scherm.
    /// </summary>
    public class HumanPlayer : Player
    {
        public HumanPlayer(String name, Color color)
            : base(name, color)
        {
        }

        override public void RequestMove()
        {
            // De speler krijgt een tegel naast het bord, zoals een netwerkspeler.
            SystemExpression.OurTurn();
        }
    }
}
