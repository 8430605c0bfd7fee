/*
 * Base contract for per-sprite actions, which Sprite drives in order: Start once, then Update on
 * each tick until Completed is true, then Stop.
 */
using System;
using XnaGame.Renderables;

namespace XnaGame.Actions
{
    public abstract class SpriteAction
    {
        private bool _started = false;
        /// <summary>
        /// This defaults to true, so an action that never overrides Completed finishes after its
        /// first Update.
        /// </summary>
        private bool _completed = true;
        public virtual bool Started { get { return _started; } set { _started = true; } }
        public virtual bool Completed { get { return _completed; } set { _completed = value; } }

        public virtual void Start(Sprite spr)
        {
            _started = true;
        }
        public virtual void Stop(Sprite spr)
        {

        }
        public virtual void Update(TimeSpan dt,Sprite spr)
        {

        }
    }
}
