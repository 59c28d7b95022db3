/*
 * Shows received chat text through the game, marking it as coming from the network so the game
 * does not echo it back.
 */
using System;

namespace Tungrorum
{
    class ChatExpression : IExpression
    {
        public void Interpret(String data)
        {
            Game.Instance.Chat(data, true);
        }
    }
}
