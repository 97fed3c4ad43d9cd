/*
 * Moves between two views with a timed transition. Fire plays the sound and raises the event, then
 * either switches views at once or starts a phase and returns itself, so the caller keeps calling
 * Update and Draw until Update returns false. A cross-fade switches first and draws the old scene
 * over the new view with falling alpha. A fade through black raises a black overlay, switches at
 * full cover, then lowers it. A turn animation plays the from-view's clip and switches when the
 * clip stops. Done restores the old scene's fade so it draws normally when shown again.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;

namespace Game.World
{
    /// <summary>
    /// Moves from one view of an area to another: a cross-fade (FADE_OUT), a fade through black
    /// (FADE_TO_BLACK) or the from-view's turn animation (LEFT, DOWN). Its sound plays and its event
    /// is raised when it fires; the target view is reset when it becomes the current view.
    /// </summary>
    public class ViewTrigger : Trigger
    {
        /// <summary>
        /// LEFT picks the from-view's m_left_animation; any other value that is not one of the two
        /// fades picks m_down_animation.
        /// </summary>
        public enum VIEWTRIGGER_ANIM_TYPE
        {
            FADE_OUT,
            FADE_TO_BLACK,
            LEFT,
            DOWN
        }

        /// <summary>
        /// NONE means idle or finished; Update returns true only while one of the other phases
        /// runs.
        /// </summary>
        protected enum PHASE
        {
            NONE,
            FADE_FROM,
            TO_BLACK,
            FROM_BLACK,
            ANIMATION
        }

        public SoundEffect m_sound;
        public float m_sound_vol = 1f;
        /// <summary>
        /// Raised through Game.HandleEvent on every Fire, even when there is no target view.
        /// </summary>
        public string m_event;
        /// <summary> Fade the whole from-view as drawn (overlays included), not only its scene. </summary>
        public bool m_render_to_scene = false;

        protected View m_from_view;
        protected View m_target_view;
        protected VIEWTRIGGER_ANIM_TYPE m_anim_type;
        protected PHASE m_phase = PHASE.NONE;
        /// <summary>
        /// Opacity 0–255 of what the trigger draws on top: the old scene in FADE_FROM, the black
        /// overlay in TO_BLACK and FROM_BLACK.
        /// </summary>
        protected float m_alpha;
        /// <summary>
        /// Set only by the FADE_OUT branch of Fire; Done resets its fade and nulls it.
        /// </summary>
        protected Scene m_from_scene;
        /// <summary>
        /// Created on the first snapshot and reused by later ones; disposed only in Clear.
        /// </summary>
        protected RenderTarget2D m_render_target;
        protected Animation2D m_animation;

        public ViewTrigger(Game game, View from_view, View target_view, VIEWTRIGGER_ANIM_TYPE anim_type)
            : base(game)
        {
            m_from_view = from_view;
            m_target_view = target_view;
            m_anim_type = anim_type;
        }

        /// <summary>
        /// After this, Fire still raises m_event but returns null without starting a transition,
        /// because the target is null.
        /// </summary>
        public void Clear()
        {
            m_sound = null;
            m_from_view = null;
            m_target_view = null;
            if (m_render_target != null)
            {
                m_render_target.Dispose();
                m_render_target = null;
            }
        }

        public override Trigger Fire()
        {
            if (m_sound != null)
                m_game.PlaySound(m_sound, m_sound_vol);
            if (m_event != null)
                m_game.HandleEvent(m_event);
            // A trigger without a target only plays its sound and raises its event; nothing keeps
            // running.
            if (m_target_view == null)
                return null;

            m_game.m_hud.FadeOut();
            m_alpha = 255f;
            switch (m_anim_type)
            {
                case VIEWTRIGGER_ANIM_TYPE.FADE_OUT:
                    // The switch happens at once; the old scene is then drawn over the new view
                    // until its alpha reaches 0. With m_render_to_scene, a snapshot of the whole
                    // drawn view replaces it.
                    m_from_scene = m_from_view.GetCurrentScene();
                    if (m_render_to_scene)
                        m_from_scene = new Scene(RenderView(m_from_view));
                    SwitchView();
                    m_phase = PHASE.FADE_FROM;
                    break;
                case VIEWTRIGGER_ANIM_TYPE.FADE_TO_BLACK:
                    // Starts transparent; the view switches only once the overlay has risen to
                    // 255.
                    m_alpha = 0f;
                    m_phase = PHASE.TO_BLACK;
                    break;
                default:
                    m_animation = m_anim_type == VIEWTRIGGER_ANIM_TYPE.LEFT ? m_from_view.m_left_animation : m_from_view.m_down_animation;
                    // A from-view without that clip switches at once and returns null, so no phase
                    // runs.
                    if (m_animation == null)
                    {
                        SwitchView();
                        return null;
                    }
                    m_animation.Play(Animation2D.LOOP_TYPE.NO_LOOP);
                    m_phase = PHASE.ANIMATION;
                    break;
            }
            return this;
        }

        /// <summary>
        /// Draws the view off-screen into the view-sized target and returns the target itself as
        /// the texture, so a later call overwrites an earlier snapshot.
        /// </summary>
        protected Texture2D RenderView(View view)
        {
            GraphicsDevice device = m_game.GraphicsDevice;
            if (m_render_target == null)
                m_render_target = new RenderTarget2D(device, Game.VIEW_RECT.Width, Game.VIEW_RECT.Height, false, SurfaceFormat.Color, DepthFormat.Depth24Stencil8);
            device.SetRenderTarget(m_render_target);
            device.Clear(Color.Black);
            view.Draw(m_game.m_SB);
            // Restores the back buffer so that later drawing reaches the screen.
            device.SetRenderTarget(null);
            return m_render_target;
        }

        protected void SwitchView()
        {
            m_game.m_area.SetCurrentView(m_target_view);
        }

        public override bool Update(TimeSpan elapsed)
        {
            // Alpha moves by FADE_SPEED per second. A fade from 255 to 0 takes 255 / FADE_SPEED
            // seconds, and a fade through black takes about twice that.
            float step = (float)elapsed.TotalSeconds * Scene.FADE_SPEED;
            switch (m_phase)
            {
                case PHASE.FADE_FROM:
                    // After the switch the old view is no longer current, so its layer animations
                    // are advanced here to keep them moving while it fades out.
                    m_from_view.UpdateLayerAnimations(elapsed);
                    m_alpha -= step;
                    if (m_alpha <= 0)
                        return Done();
                    break;
                case PHASE.TO_BLACK:
                    m_from_view.UpdateLayerAnimations(elapsed);
                    m_alpha += step;
                    if (m_alpha >= 255)
                    {
                        // Clamped so that FROM_BLACK starts fully opaque. The view switches while
                        // fully hidden, then the overlay fades away over the new view.
                        m_alpha = 255;
                        SwitchView();
                        m_phase = PHASE.FROM_BLACK;
                    }
                    break;
                case PHASE.FROM_BLACK:
                    m_alpha -= step;
                    if (m_alpha <= 0)
                        return Done();
                    break;
                case PHASE.ANIMATION:
                    m_animation.Update(elapsed);
                    // The switch waits for the clip to stop.
                    if (m_animation.m_state == Animation2D.ANIM_STATE.ANIM_STATE_STOPPED)
                    {
                        SwitchView();
                        return Done();
                    }
                    break;
            }
            return m_phase != PHASE.NONE;
        }

        /// <summary>
        /// Ends the transition and returns false so the caller stops running it. The old scene's
        /// fade is reset because Draw forced it into FADE_OUT.
        /// </summary>
        protected bool Done()
        {
            m_phase = PHASE.NONE;
            if (m_from_scene != null)
            {
                m_from_scene.ResetFade();
                m_from_scene = null;
            }
            return false;
        }

        /// <summary> Drawn over the current view while the trigger runs. </summary>
        public override void Draw(SpriteBatch SB)
        {
            switch (m_phase)
            {
                case PHASE.FADE_FROM:
                    // Set every frame because the scene is the from-view's own: the trigger's
                    // alpha overrides its fade state.
                    m_from_scene.m_fade_state = Scene.FADE_STATE.FADE_OUT;
                    m_from_scene.SetAlpha(m_alpha);
                    // Without a snapshot the from-view is drawn live, its scene and items
                    // together.
                    if (m_render_to_scene)
                        m_from_scene.Draw(SB);
                    else
                        m_from_view.Draw(SB);
                    break;
                case PHASE.TO_BLACK:
                case PHASE.FROM_BLACK:
                    SB.Begin(SpriteBlendMode.AlphaBlend);
                    // The white tint keeps the fade texture's colours and gives it m_alpha as its
                    // opacity over the whole view rect.
                    SB.Draw(m_game.m_fade_texture, Game.VIEW_RECT, new Color(255, 255, 255, (int)m_alpha));
                    SB.End();
                    break;
                case PHASE.ANIMATION:
                    m_animation.Draw(SB);
                    break;
            }
        }
    }
}
