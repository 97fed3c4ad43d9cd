using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Game.World
{
    /// <summary>
    /// One place the player looks at: its scenes (background pictures), hotspots and items. A view
    /// is built in its constructor, wired in Setup once all views of its area exist, reset each time
    /// it is shown and cleared when the area is unloaded.
    /// </summary>
    public class View
    {
        /// <summary> Width of the view edges that act as the navigator's left, right and down arrows. </summary>
        public const int NAVIGATOR_EDGE = 64;

        protected Game m_game;
        protected Area m_room;
        public string m_name;
        protected internal List<Scene> m_scenes = new List<Scene>();
        protected internal int m_current_scene = 0;
        protected List<Trigger> m_triggers = new List<Trigger>();
        protected List<ViewItem> m_items = new List<ViewItem>();
        protected HUD.HUD_STATE m_hud_state = HUD.HUD_STATE.NONE;
        protected bool m_enable_navigator = false;
        protected bool m_use_text_fade = true;

        protected ViewTrigger m_back_trigger;
        protected ViewTrigger m_proceed_trigger;
        protected ViewTrigger m_left_trigger;
        protected ViewTrigger m_right_trigger;
        protected ViewTrigger m_down_trigger;
        protected internal Animation2D m_left_animation;
        protected internal Animation2D m_down_animation;

        protected bool m_fade_scene = false;
        protected Scene m_fade_from_scene;

        public View(Game game, Area room)
        {
            m_game = game;
            m_room = room;
            m_room.AddView(this);
        }

        /// <summary> Called once after every view of the area exists. </summary>
        public virtual void Setup()
        {
        }

        /// <summary> Called each time the view is shown. </summary>
        public virtual void Reset()
        {
            m_game.m_game_data.m_view = m_name;
            m_game.m_input_enabled = true;
            m_game.m_show_cursor = true;
            m_game.m_update_cursor = true;
            m_game.m_inventory_enabled = true;
            m_game.m_hud.m_state = m_hud_state;
            m_game.m_hud.FadeIn();
            m_fade_scene = false;
            if (m_scenes.Count > 0)
                m_scenes[m_current_scene].ResetFade();
            ResetCursorTriggers();
        }

        public virtual void Clear()
        {
            foreach (Scene scene in m_scenes)
                scene.Clear();
            m_scenes.Clear();
            m_triggers.Clear();
            m_items.Clear();
        }

        public virtual void HandleEvent(string s_event)
        {
        }

        /// <summary> An inventory item used on this view; false when the view has no use for it. </summary>
        public virtual bool HandleUseEvent(string s_event)
        {
            return false;
        }

        public virtual void Update(TimeSpan elapsed)
        {
            if (m_scenes.Count > 0)
                m_scenes[m_current_scene].Update(elapsed);
            foreach (ViewItem item in m_items)
                item.Update(elapsed);

            if (m_fade_scene)
            {
                m_fade_from_scene.Update(elapsed);
                if (m_fade_from_scene.m_fade_state == Scene.FADE_STATE.NONE)
                {
                    m_fade_scene = false;
                    m_fade_from_scene.ResetFade();
                    onFadeFromSceneFinished();
                }
            }
        }

        /// <summary> Keeps the animated layers going while the view is not the current one. </summary>
        public virtual void UpdateLayerAnimations(TimeSpan elapsed)
        {
            if (m_scenes.Count > 0)
                m_scenes[m_current_scene].Update(elapsed);
        }

        public virtual void UpdateEffect(TimeSpan elapsed)
        {
        }

        public virtual void Draw(SpriteBatch SB)
        {
            if (m_scenes.Count == 0)
                return;
            Scene scene = m_scenes[m_current_scene];
            scene.Draw(SB);
            if (m_fade_scene)
                m_fade_from_scene.Draw(SB);
            foreach (ViewItem item in m_items)
                item.Draw(SB, scene.m_color);
        }

        public virtual void DrawEffect(SpriteBatch SB)
        {
        }

        protected void ChangeScene(int scene)
        {
            m_current_scene = scene;
        }

        /// <summary>
        /// Cross-fades from the scene given into the current one (set by ChangeScene before), with
        /// input off until onFadeFromSceneFinished.
        /// </summary>
        protected void FadeFromScene(int scene, int start_alpha = 255)
        {
            if (m_fade_scene)
                m_fade_from_scene.ResetFade();
            m_fade_from_scene = m_scenes[scene];
            m_fade_from_scene.FadeOut(start_alpha);
            m_fade_scene = true;
            m_game.m_input_enabled = false;
        }

        protected virtual void onFadeFromSceneFinished()
        {
            m_game.m_input_enabled = true;
        }

        protected void ResetCursorTriggers()
        {
            m_game.onCursorOut();
        }

        /// <summary> Removes the view item with this id at once. </summary>
        protected void RemoveItem(string id)
        {
            foreach (ViewItem item in m_items)
                if (item.m_id == id)
                    item.Remove();
        }

        internal Scene GetCurrentScene()
        {
            return m_scenes[m_current_scene];
        }

        /// <summary>
        /// The trigger the cursor points at: an enabled hotspot, else, with the navigator on, the
        /// left, right or bottom edge of the view.
        /// </summary>
        public Trigger GetTriggerAt(Vector2 pos)
        {
            for (int i = m_triggers.Count - 1; i >= 0; i--)
            {
                CursorTrigger hotspot = m_triggers[i] as CursorTrigger;
                if (hotspot != null && hotspot.m_enabled && hotspot.Contains(pos))
                    return hotspot;
            }
            if (m_enable_navigator)
            {
                if (pos.X < NAVIGATOR_EDGE && Enabled(m_left_trigger))
                    return m_left_trigger;
                if (pos.X >= Game.VIEW_RECT.Width - NAVIGATOR_EDGE && Enabled(m_right_trigger))
                    return m_right_trigger;
                if (pos.Y >= Game.VIEW_RECT.Height - NAVIGATOR_EDGE && Enabled(m_down_trigger))
                    return m_down_trigger;
            }
            return null;
        }

        /// <summary> The trigger of a button: A proceeds where the HUD offers it, B goes back. </summary>
        public Trigger GetButtonTrigger(bool a_button)
        {
            if (a_button)
                return m_game.m_hud.m_state == HUD.HUD_STATE.PROCEED && Enabled(m_proceed_trigger) ? m_proceed_trigger : null;
            return Enabled(m_back_trigger) ? m_back_trigger : null;
        }

        protected static bool Enabled(Trigger trigger)
        {
            return trigger != null && trigger.m_enabled;
        }
    }
}
