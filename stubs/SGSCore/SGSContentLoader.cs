// Stand-in for the maker's content library SGSCore, which can't be had: a loader over its own
// ContentManager that also keeps the SGSContent (animations) registered under their content paths.
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Media;

namespace SGSCore
{
    public class SGSContent
    {
        public string m_path;
    }

    public class SGSContentLoader
    {
        public ContentManager m_CM;
        private Dictionary<string, SGSContent> m_content = new Dictionary<string, SGSContent>();

        public SGSContentLoader(IServiceProvider services, string root)
        {
            m_CM = new ContentManager(services, root);
        }

        public Texture2D LoadTexture(string path) { return m_CM.Load<Texture2D>(path); }
        public SpriteFont LoadFont(string path) { return m_CM.Load<SpriteFont>(path); }
        public SoundEffect LoadSound(string path) { return m_CM.Load<SoundEffect>(path); }
        public Video LoadVideo(string path) { return m_CM.Load<Video>(path); }

        public void AddContent(SGSContent content) { m_content[content.m_path] = content; }

        public SGSContent GetContent(string path)
        {
            SGSContent content;
            m_content.TryGetValue(path, out content);
            return content;
        }

        /// <summary> Drops the registered content and unloads everything loaded through this loader. </summary>
        public void Unload()
        {
            m_content.Clear();
            m_CM.Unload();
        }
    }
}
