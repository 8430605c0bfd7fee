/*
 * Sets the sprite's visibility to the value given at construction, but only once the action is
 * stopped, not when it starts.
 */
using XnaGame.Renderables;

namespace XnaGame.Actions
{
    public class VisibleAction : SpriteAction
    {
        private bool _visible;
        public VisibleAction(bool visible)
        {
            _visible = visible;
        }

        public override void Stop(Sprite spr)
        {
            spr.Visible = _visible;
            base.Stop(spr);
        }
    }
}
