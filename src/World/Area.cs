using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework.Graphics;
using SGSCore;

namespace Game.World
{
    /// <summary>
    /// A part of the world (an apartment, a floor) with its own content and views. Game.ChangeArea
    /// loads it, shows its current view through Init and clears it when another area is entered.
    /// Events raised on the area reach all its views.
    /// </summary>
    public class Area
    {
        protected Game m_game;
        public SGSContentLoader m_CL;
        public string m_content_path;
        protected internal string m_name;
        protected internal View m_current_view;
        protected List<View> m_views = new List<View>();

        public virtual void Load(Game game)
        {
            m_game = game;
            m_CL = new SGSContentLoader(game.Services, game.Content.RootDirectory);
        }

        /// <summary> The area becomes active: its current view is shown. </summary>
        public virtual void Init()
        {
            m_current_view.Reset();
        }

        public virtual void Clear()
        {
            foreach (View view in m_views)
                view.Clear();
            m_views.Clear();
            m_current_view = null;
            m_CL.Unload();
        }

        public void AddView(View view)
        {
            m_views.Add(view);
        }

        public View GetView(string name)
        {
            return m_views.Find(view => view.m_name == name);
        }

        protected void SetupViews()
        {
            foreach (View view in m_views)
                view.Setup();
        }

        /// <summary> Makes the view the current one and resets it. </summary>
        public void SetCurrentView(View view)
        {
            m_current_view = view;
            view.Reset();
        }

        public virtual void HandleEvent(string s_event)
        {
            // a handler may leave the area, which clears the list
            foreach (View view in m_views.ToArray())
            {
                if (m_views.Count == 0)
                    break;
                view.HandleEvent(s_event);
            }
        }

        public virtual void Update(TimeSpan elapsed)
        {
            m_current_view.Update(elapsed);
        }

        public virtual void UpdateEffect(TimeSpan elapsed)
        {
            m_current_view.UpdateEffect(elapsed);
        }

        public virtual void Draw(SpriteBatch SB)
        {
            m_current_view.Draw(SB);
        }

        public virtual void DrawEffect(SpriteBatch SB)
        {
            m_current_view.DrawEffect(SB);
        }
    }
}
