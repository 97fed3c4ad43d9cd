using System;
using System.Collections.Generic;

namespace Game
{
    /// <summary>
    /// The saved game: the story states (key/value pairs), the area and view to resume at and the
    /// ids of the items held.
    /// </summary>
    [Serializable]
    public class GameData
    {
        public List<GameState> m_states = new List<GameState>();
        public string m_area = "";
        public string m_view = "";
        public List<string> m_items = new List<string>();

        /// <summary> The value of a state, "" when it was never set. </summary>
        public string GetState(string id)
        {
            foreach (GameState state in m_states)
                if (state.m_id == id)
                    return state.m_state;
            return "";
        }

        public void SetState(string id, string state)
        {
            int index = m_states.FindIndex(s => s.m_id == id);
            if (index >= 0)
                m_states[index] = new GameState(id, state);
            else
                m_states.Add(new GameState(id, state));
        }
    }
}
