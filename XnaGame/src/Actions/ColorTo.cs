/*
 * Fades a sprite's color linearly over the action's duration. It starts from whatever color the
 * sprite holds when the action starts and ends on a target color, which it sets exactly on stop.
 */
using System;
using XnaGame.Renderables;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace XnaGame.Actions
{
    public class ColorTo : IntervalAction
    {
        private Color _dest;
        private Color _startColor;
        public ColorTo(Color destination, TimeSpan timetoTake)
            : base(timetoTake)
        {
            _dest = destination;
        }
        public override void Start(Sprite spr)
        {
            _startColor = spr.Color;
            base.Start(spr);
        }
        public override void Stop(Sprite spr)
        {
            // Setting the destination here lands the exact target color even if the last lerp
            // fraction fell short of 1.
            spr.Color = _dest;
            base.Stop(spr);
        }
        public override void Update(TimeSpan dt, Sprite spr)
        {
            // This is the fraction of the duration elapsed before base.Update adds this frame's
            // dt; for example, 250 of 1000 ms gives 0.25.
            float amt = (float)(_currentTime.TotalMilliseconds / _timeToTake.TotalMilliseconds);
            // Lerp the sprite's color
            spr.Color = Color.Lerp(_startColor, _dest, amt);
            base.Update(dt, spr);
        }
    }
}
