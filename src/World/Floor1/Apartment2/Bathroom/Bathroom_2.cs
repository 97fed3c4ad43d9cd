/*
 * Shows one fixed scene of the bathroom with the navigator HUD, and its Setup adds the two ways
 * out. The down navigation fades out to Bathroom_1. A use-cursor region over the door fades to
 * black into Bedroom_1, plays the game's door sound at volume 0.2 and carries the "onPlayMusic"
 * event.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using SGSCore;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Game.World.Floor1.Apartment2.Bathroom
{
	#region Class Bathroom_2

	class Bathroom_2 : View
	{
		#region Construction & Destruction

		public Bathroom_2(Game game, Area room)
			: base(game, room)
		{
			m_name = "Bathroom_2";
			m_scenes.Add(
				new Scene(
					m_room.m_CL.LoadTexture(
					m_room.m_content_path + @"Bathroom/vinkel2"
					)
				));

			m_enable_navigator = true;
			m_hud_state = HUD.HUD_STATE.NAVIGATOR;
		}

		#endregion // Construction & Destruction

		public override void Clear()
		{
			base.Clear();
		}

		public override void Setup()
		{
			// Both destinations are looked up by name through the owning room, so the view names
			// must match those used elsewhere in the room.
			m_down_trigger = new ViewTrigger(m_game, this, m_room.GetView("Bathroom_1"), ViewTrigger.VIEWTRIGGER_ANIM_TYPE.FADE_OUT);

			ViewTrigger next_trigger = new ViewTrigger(m_game, this, m_room.GetView("Bedroom_1"), ViewTrigger.VIEWTRIGGER_ANIM_TYPE.FADE_TO_BLACK);
			next_trigger.m_sound = m_game.m_door_open;
			next_trigger.m_sound_vol = 0.2f;
			next_trigger.m_event = "onPlayMusic";

			// The door region starts at x 85 and is 275 wide, so it covers x 85 to 360 over the
			// full height of the view.
			CursorTrigger door_cursor_trigger = new CursorTrigger(m_game, new Rectangle(85, 0, 275, Game.VIEW_RECT.Height),
				next_trigger, Trigger.TRIGGER_TYPE.USE);
			m_triggers.Add(door_cursor_trigger);
		}

		public override void Reset()
		{
			base.Reset();
		}

		public override void HandleEvent(string s_event)
		{
			base.HandleEvent(s_event);
		}

		public override void Update(TimeSpan elapsed)
		{
			base.Update(elapsed);
		}
	}

	#endregion // Class Bathroom_2
}
