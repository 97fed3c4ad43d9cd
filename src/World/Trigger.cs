using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Game.World
{
    /// <summary>
    /// Something the player can set off. Game.ActivateTrigger fires it; a trigger that takes time (a
    /// view transition) keeps running through Update and Draw until it is done.
    /// </summary>
    public class Trigger
    {
        public enum TRIGGER_TYPE
        {
            USE,
            USE_SMALL,
            ZOOM,
            ZOOM_SMALL
        }

        protected Game m_game;
        public bool m_enabled = true;

        public Trigger(Game game)
        {
            m_game = game;
        }

        /// <summary> Sets the trigger off; returns the trigger that keeps running, or null. </summary>
        public virtual Trigger Fire()
        {
            return null;
        }

        /// <summary> One frame of a running trigger; false once it is done. </summary>
        public virtual bool Update(TimeSpan elapsed)
        {
            return false;
        }

        public virtual void Draw(SpriteBatch SB)
        {
        }
    }
}
