/*
 * Moves a sprite under constant acceleration for a set duration, and IntervalAction's timer ends
 * the action.
 */
using System;
using XnaGame.Renderables;
using Microsoft.Xna.Framework;

namespace XnaGame.Actions
{
    public class BallisticsAction : IntervalAction
    {
        private Vector2 _vel;
        private Vector2 _acc;
        public BallisticsAction(Vector2 velocity, Vector2 acceleration, TimeSpan timetotake) : base(timetotake)
        {
            _vel = velocity;
            _acc = acceleration;
        }

        public override void Update(TimeSpan dt, Sprite spr)
        {
            // Position moves with the velocity from before this frame's acceleration is added,
            // which makes this explicit Euler integration.
            spr.Position += _vel * (float)(dt.TotalSeconds);
            _vel += _acc * (float)(dt.TotalSeconds);
            base.Update(dt, spr);
        }
    }
}
