/*
 * Declares one Interpret method that an implementer applies to a string.
 */
namespace Tungrorum
{
    interface IExpression
    {
        void Interpret(string data);
    }
}
