/*
 * Serializable value type that pairs an id string with a state string, both set by the
 * constructor.
 */
using System;
using System.Xml.Serialization;

namespace Game
{
    [Serializable]
    public struct GameState
    {
        public GameState( string id, string state )
        {
            m_id    = id;
            m_state = state;
        }

        public string m_id;
        public string m_state;
    }
}
