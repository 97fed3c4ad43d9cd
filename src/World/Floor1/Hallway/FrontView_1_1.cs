/*
 * Shows a single close-up of the closet door reached from FrontView_1, with one clickable area
 * that leads into Closet_1. The constructor loads the image and turns off the navigator, Setup
 * builds the triggers, and the other overrides only hand on to View, so the view keeps no state of
 * its own.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using System;
using Game.World;
using SGSCore;

namespace Game.World.Floor1.Hallway
{
    class FrontView_1_1 : View
    {
        //---------------------------------------------------------------------------------------
        //
        //---------------------------------------------------------------------------------------
        public FrontView_1_1(Game game, Area room) : base(game, room)
        {
            m_name = "FrontView_1_1";

            // The only scene, so this view never changes scene; the texture path is the room's
            // content path plus the file name.
            m_scenes.Add(new Scene(m_room.m_CL.LoadTexture(m_room.m_content_path + "closet_door")));

            m_enable_navigator = false;
            // BACK matches the back trigger built in Setup.
            m_hud_state = HUD.HUD_STATE.BACK;
        }
        //-----------------------------------------------------------------------------------------
        // 
        //----------------------------------------------------------------------------------------- 
        public override void Clear()
        {
            base.Clear();
        }
        //-----------------------------------------------------------------------------------------
        // 
        //----------------------------------------------------------------------------------------- 
        public override void Setup()
        {
            // The back action returns to FrontView_1 with a plain fade-out.
            m_back_trigger = new ViewTrigger(m_game, this, m_room.GetView("FrontView_1"), ViewTrigger.VIEWTRIGGER_ANIM_TYPE.FADE_OUT);

            // Entering the closet fades to black and plays the shared door-open sound at volume
            // 0.2.
            ViewTrigger view_trigger = new ViewTrigger(m_game, this, m_room.GetView("Closet_1"), ViewTrigger.VIEWTRIGGER_ANIM_TYPE.FADE_TO_BLACK);
            view_trigger.m_sound = m_game.m_door_open;
            view_trigger.m_sound_vol = 0.2f;
            // XNA's Rectangle takes x, y, width and height, so the use area spans x 150 to 530
            // over the full height of the view rectangle; clicks outside it do nothing in this
            // view.
            CursorTrigger trigger = new CursorTrigger(m_game, new Rectangle(150, 0, 380, Game.VIEW_RECT.Height), view_trigger, Trigger.TRIGGER_TYPE.USE);
            m_triggers.Add(trigger);
        }
        //-----------------------------------------------------------------------------------------
        // 
        //----------------------------------------------------------------------------------------- 
        public override void Reset()
        {
            base.Reset();
        }
        //---------------------------------------------------------------------------------------
        //
        //---------------------------------------------------------------------------------------
        public override void HandleEvent(string s_event)
        {
            base.HandleEvent(s_event);
        }
        //---------------------------------------------------------------------------------------
        //
        //---------------------------------------------------------------------------------------
        public override void Update(TimeSpan elapsed)
        {
            base.Update(elapsed);
        }
    }
}
