/*
 * Declares an action type that adds nothing to the behaviour it inherits from SpriteAction.
 */
using XnaGame.Renderables;
namespace XnaGame.Actions
{
    public class EaseAction : SpriteAction
    {
    }
}
