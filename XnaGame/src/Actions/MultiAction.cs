/*
 * Runs several actions side by side on one sprite. Start starts every child, and Update advances
 * only unfinished children, stopping each as soon as it completes. Stop stops whatever is left.
 * The group counts as complete once it has started and no started child is still running.
 */
using System;
using System.Collections.Generic;
using XnaGame.Renderables;

namespace XnaGame.Actions
{
    public class MultiAction : SpriteAction
    {
        private List<SpriteAction> _actions = new List<SpriteAction>();
        /// <summary>
        /// The elements are copied into the group's own list, so later changes to the array do not
        /// change the group.
        /// </summary>
        public MultiAction(SpriteAction[] actions)
        {
            foreach (var sa in actions)
            {
                _actions.Add(sa);
            }
        }

        public override bool Completed
        {
            get
            {
                // Before Start the group is never complete, even with no children.
                if (!Started)
                    return false;
                foreach (var sa in _actions)
                {
                    // A child that never started does not hold the group open, and an empty group
                    // is complete as soon as it starts.
                    if (sa.Started && !sa.Completed) return false;
                }
                return true;
            }
        }

        /// <summary>
        /// Forwards both ways to the base value with no change.
        /// </summary>
        public override bool Started
        {
            get
            {
                return base.Started;
            }
            set
            {
                base.Started = value;
            }
        }

        public override void Start(Sprite spr)
        {
            // Children start before the group itself is marked started. A child already completed
            // on start, such as a kill or a zero-length move, is stopped at once, as Update never
            // reaches it.
            foreach (var ac in _actions)
            {
                ac.Start(spr);
                if (ac.Completed)
                {
                    ac.Stop(spr);
                }
            }
            base.Start(spr);
        }

        public override void Stop(Sprite spr)
        {
            // Only unfinished children are stopped here, so children already stopped in Start or
            // Update are not stopped a second time.
            foreach (var ac in _actions)
            {
                if (ac.Completed == false)
                {
                    ac.Stop(spr);
                }
            }
            base.Stop(spr);
        }

        public override void Update(TimeSpan dt, Sprite spr)
        {
            foreach (var ac in _actions)
            {
                if (!ac.Completed)
                {
                    ac.Update(dt,spr);
                    if (ac.Completed)
                    {
                        ac.Stop(spr);
                    }
                }
            }
            // The base update runs after the children have been advanced for this frame.
            base.Update(dt, spr);
        }
    }
}
