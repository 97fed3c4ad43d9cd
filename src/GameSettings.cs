using System;

namespace Game
{
    /// <summary> Settings kept between games: the sound volume (0–10) and whether the extras are unlocked. </summary>
    [Serializable]
    public class GameSettings
    {
        public float m_sound_volume = 8;
        public bool m_extras_unlocked = false;
    }
}
