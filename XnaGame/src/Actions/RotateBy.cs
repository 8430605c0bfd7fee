/*
 * Spins a sprite at a constant rate of _rot per second, adding _rot times the frame's seconds on
 * each Update; for example, a rate of 2 with a 0.5 s frame adds 1.
 */
using System;
using XnaGame.Renderables;

namespace XnaGame.Actions
{
    public class RotateBy : IntervalAction
    {
        private float _rot;

        public RotateBy(float rotation, TimeSpan tot) : base(tot)
        {
            _rot = rotation;
        }

        public override void Update(TimeSpan dt, Sprite spr)
        {
            spr.Rotation += _rot*(float) (dt.TotalSeconds);
            base.Update(dt, spr);
        }
    }
}
