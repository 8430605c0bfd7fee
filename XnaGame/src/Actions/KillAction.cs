/*
 * An action whose only effect comes when it is stopped: it marks the sprite dead, then runs the
 * base stop.
 */
using XnaGame.Renderables;
namespace XnaGame.Actions
{
    public class KillAction : SpriteAction
    {
        public override void Stop(Sprite spr)
        {
            spr.IsDead = true;
            base.Stop(spr);
        }
    }
}
