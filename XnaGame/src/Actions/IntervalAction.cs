/*
 * Base for actions that run for a fixed time span. It adds up frame time on each Update and
 * reports completion once the total reaches the span.
 */
using System;
using XnaGame.Renderables;

namespace XnaGame.Actions
{
    public class IntervalAction : SpriteAction
    {
        protected TimeSpan _timeToTake;
        protected TimeSpan _currentTime = TimeSpan.Zero;

        public override bool Completed
        {
            // A zero span reads complete at once, yet Sprite still calls Update once before
            // checking this.
            get { return _currentTime >= _timeToTake; }
        }
        public override void Start(Sprite spr)
        {
            // Resetting here lets the same instance run again from zero.
            _currentTime = TimeSpan.Zero;
            base.Start(spr);
        }
        public IntervalAction(TimeSpan timeToTake)
        {
            _timeToTake = timeToTake;
        }
        public override void Update(TimeSpan dt, Sprite spr)
        {
            _currentTime += dt;
            base.Update(dt, spr);
        }
    }
}
