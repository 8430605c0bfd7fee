/*
 * Moves a sprite in a straight line from wherever it stands at Start to a fixed destination, over
 * a set time. Position is linear in elapsed time, and Stop snaps the sprite exactly onto the
 * destination.
 */
using System;
using Microsoft.Xna.Framework;
using XnaGame.Renderables;

namespace XnaGame.Actions
{
    public class MoveTo : IntervalAction
    {
        /// <summary>
        /// Shared preset durations for callers building moves.
        /// </summary>
        public static TimeSpan Second = new TimeSpan(0, 0, 0, 1);
        public static TimeSpan HalfSecond = new TimeSpan(0, 0, 0, 0, 500);
        public static TimeSpan QuarterSecond = new TimeSpan(0, 0, 0, 0, 250);
        private Vector2 _dest;
        private Vector2 _startPosition;
        private Vector2 _diff;

        public MoveTo(Vector2 destination, TimeSpan timetoTake)
            : base(timetoTake)
        {
            _dest = destination;
        }

        public override void Start(Sprite spr)
        {
            _startPosition = spr.Position;
            // The offset is fixed at Start, so a move created early still begins from the sprite's
            // position at the moment it starts.
            _diff = _dest - _startPosition;
            base.Start(spr);
        }

        public override void Stop(Sprite spr)
        {
            // This lands the sprite exactly on the destination even when the last Update left the
            // fraction short of one.
            spr.Position = _dest;
            base.Stop(spr);
        }

        public override void Update(TimeSpan dt, Sprite spr)
        {
            // Fraction of the duration elapsed so far; for example, 250 ms into a 500 ms move
            // gives 0.5, so the sprite sits halfway along the offset.
            float scale = (float)(_currentTime.TotalMilliseconds / _timeToTake.TotalMilliseconds);
            spr.Position = _startPosition + (_diff * scale);

            base.Update(dt, spr);
        }
    }
}
