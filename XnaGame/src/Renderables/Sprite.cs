/*
 * Holds a texture and drawing state, and runs a queue of actions against itself one at a time.
 * Each Tick works only on the head action. The first Tick calls its Start, and later Ticks pass
 * the elapsed time to Update. Once the action reports Completed, it is stopped and dequeued, so
 * the next action starts on the following Tick. Draw renders the whole texture, or only the clip
 * rectangle when one is set.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using XnaGame.Actions;

namespace XnaGame.Renderables
{
    public class Sprite
    {
        #region fields and properties
        protected Vector2 _position;
        protected Texture2D _texture;
        protected float _scale = 1.0f;
        protected Color _color = Color.White;
        protected Vector2 _pivot = new Vector2(0.0f, 0.0f);
        protected float _rotation = 0.0f;
        /// <summary>
        /// Actions run strictly in enqueue order. RunAction appends to the queue, and
        /// KillAllActions drops every action without calling Stop.
        /// </summary>
        protected Queue<SpriteAction> _actions = new Queue<SpriteAction>();
        protected string _name;
        protected bool _visible = true;
        protected bool _kill = false;
        /// <summary>
        /// Rectangle.Empty means no clipping; any other value is the source region Draw takes from
        /// the texture.
        /// </summary>
        protected Rectangle _clipRect = Rectangle.Empty;

        public Texture2D Texture { get { return _texture; } }
        public virtual bool IsDead { get { return _kill; } set { _kill = value; } }
        public Rectangle ClipRect { get { return _clipRect; } set { _clipRect = value; } }
        public virtual bool Visible { get { return _visible; } set { _visible = value; } }
        /// <summary>
        /// Width and Height read the texture, so a subclass built with a null texture overrides
        /// them; these setters do nothing.
        /// </summary>
        public virtual int Width { get { return _texture.Width; } set { } }
        public virtual int Height { get { return _texture.Height; } set { } }
        public virtual String Name { get { return _name; } set { _name = value;  } }
        public virtual Color Color { get { return _color; } set { _color = value; } }
        public virtual Vector2 Position { get { return _position; } set { _position = value; } }
        public virtual float Scale { get { return _scale; } set { _scale = value; } }
        public virtual float Rotation { get { return _rotation; } set { _rotation = value; } }
        public void RunAction(SpriteAction act) { _actions.Enqueue(act); }
        public void KillAllActions() { _actions.Clear(); }
        #endregion
        #region constructors
        public Sprite(Texture2D txt2d)
        {
            _texture = txt2d;
        }
        
        #endregion

        #region update functions
        public virtual void Tick(TimeSpan dt)
        {
            if (_actions.Count > 0)
            {
                SpriteAction act = _actions.Peek();
                // Start and the first Update fall on separate Ticks, so a newly reached action
                // spends one frame without advancing.
                if(act.Started)
                {
                    act.Update(dt,this);
                    if (act.Completed)
                    {
                        // Stop runs before Dequeue, and the next action only starts on the
                        // following Tick.
                        act.Stop(this);
                        _actions.Dequeue();
                    }
                }
                else
                {
                    act.Start(this);
                }
            }
        }
#endregion

        #region draw functions
        public virtual void Draw(SpriteBatch sb)
        {
            // In the clipped branch, the destination size is the clip size times scale; for
            // example, a 64x32 clip at scale 2 covers 128x64 pixels at the truncated position.
            if (_clipRect == Rectangle.Empty)
                sb.Draw(_texture, _position, null, _color, _rotation, _pivot, _scale, SpriteEffects.None, 0.0f);
            else
                sb.Draw(_texture, new Rectangle((int)_position.X, (int)_position.Y, (int)(_clipRect.Width * _scale), (int)(_clipRect.Height * _scale)), _clipRect, _color, _rotation, _pivot, SpriteEffects.None, 0.0f);
        }
        #endregion
    }
}
