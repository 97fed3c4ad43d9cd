using Microsoft.Xna.Framework.Graphics;
using Game.World;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Audio;
using SGSCore;

namespace Game.Inventory.Items
{
    //Item "Hack Saw"
    public class HackSawHandle : Item
    {
        /// <summary>
        /// Inventory ids are plain strings, so this must match what views and combinations pass
        /// around.
        /// </summary>
        public const string ID = "HackSawHandle";

        public HackSawHandle (Game game, ContentManager CM) : base(game)
        {
            m_icon_large = CM.Load<Texture2D>("Inventory/Items/HackSawHandle/bigpart_handle");
            m_icon_medium = CM.Load<Texture2D>("Inventory/Items/HackSawHandle/bigpart_handle_medium");

            LoadExamineModel(CM, "Inventory/Items/HackSawHandle/Model/");

            // The UI name differs from the class and id.
            m_name = "Hacksaw";// this is the UI name
            m_desc = "The blade is missing ...";

            m_id = ID; // this is the system name; eg. used in item combinations to reference which item to use in the combination
            // our combine resolver can use the id to determine what to do when to things are combined
            m_combine_id.Add("Blade");
            // Added right after "Blade", so both lists get one entry each: combining with "Blade"
            // gives "HackSawComplete".
            m_combine_result_id.Add("HackSawComplete");
        }
    }
}
