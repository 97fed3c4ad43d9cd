// Stand-in for the XNA 3.1 graphics API that MonoGame (the XNA 4 API) dropped: SpriteBlendMode,
// SaveStateMode, SpriteBatch.Begin with them, GraphicsDevice.RenderState and the transparent colours,
// mapped onto MonoGame's BlendState and DepthStencilState.
using System.Runtime.CompilerServices;

namespace Microsoft.Xna.Framework.Graphics
{
    public enum SpriteBlendMode { None, AlphaBlend, Additive }

    public enum SaveStateMode { None, SaveState }

    /// <summary>
    /// The device's fixed-function states as XNA 3.1 set them one by one. A set takes effect on the
    /// device at once; the alpha test has no MonoGame counterpart and is only kept.
    /// </summary>
    public class RenderState
    {
        private readonly GraphicsDevice m_device;
        private ColorWriteChannels m_color_write = ColorWriteChannels.All;
        private Blend m_source_blend = Blend.SourceAlpha;
        private Blend m_destination_blend = Blend.InverseSourceAlpha;
        private bool m_stencil_enable;
        private CompareFunction m_stencil_function = CompareFunction.Always;
        private StencilOperation m_stencil_pass = StencilOperation.Keep;
        private int m_reference_stencil;

        public RenderState(GraphicsDevice device) { m_device = device; }

        public bool AlphaTestEnable { get; set; }
        public int ReferenceAlpha { get; set; }
        public ColorWriteChannels ColorWriteChannels { get => m_color_write; set { m_color_write = value; Apply(); } }
        public Blend SourceBlend { get => m_source_blend; set { m_source_blend = value; Apply(); } }
        public Blend DestinationBlend { get => m_destination_blend; set { m_destination_blend = value; Apply(); } }
        public bool StencilEnable { get => m_stencil_enable; set { m_stencil_enable = value; Apply(); } }
        public CompareFunction StencilFunction { get => m_stencil_function; set { m_stencil_function = value; Apply(); } }
        public StencilOperation StencilPass { get => m_stencil_pass; set { m_stencil_pass = value; Apply(); } }
        public int ReferenceStencil { get => m_reference_stencil; set { m_reference_stencil = value; Apply(); } }

        internal BlendState BlendState => new BlendState
        {
            ColorSourceBlend = m_source_blend, AlphaSourceBlend = m_source_blend,
            ColorDestinationBlend = m_destination_blend, AlphaDestinationBlend = m_destination_blend,
            ColorWriteChannels = m_color_write
        };

        internal DepthStencilState DepthStencilState => new DepthStencilState
        {
            DepthBufferEnable = false, StencilEnable = m_stencil_enable, StencilFunction = m_stencil_function,
            StencilPass = m_stencil_pass, ReferenceStencil = m_reference_stencil
        };

        internal void SetBlend(Blend source, Blend destination)
        {
            m_source_blend = source;
            m_destination_blend = destination;
        }

        private void Apply()
        {
            m_device.BlendState = BlendState;
            m_device.DepthStencilState = DepthStencilState;
        }
    }

    public static class Xna31Graphics
    {
        private static readonly ConditionalWeakTable<GraphicsDevice, RenderState> s_render_states = new ConditionalWeakTable<GraphicsDevice, RenderState>();

        extension(GraphicsDevice device)
        {
            public RenderState RenderState => s_render_states.GetValue(device, d => new RenderState(d));
        }

        /// <summary>
        /// Sets the blend of the mode and leaves the stencil and colour-write states as they are, as
        /// XNA 3.1 did. Sprites are sent as they are drawn, so states set between Begin and a Draw
        /// apply to that Draw.
        /// </summary>
        public static void Begin(this SpriteBatch SB, SpriteBlendMode blend_mode, SpriteSortMode sort_mode, SaveStateMode save_mode)
        {
            RenderState state = SB.GraphicsDevice.RenderState;
            if (blend_mode == SpriteBlendMode.Additive)
                state.SetBlend(Blend.SourceAlpha, Blend.One);
            else if (blend_mode == SpriteBlendMode.AlphaBlend)
                state.SetBlend(Blend.SourceAlpha, Blend.InverseSourceAlpha);
            else
                state.SetBlend(Blend.One, Blend.Zero);
            SB.Begin(sort_mode == SpriteSortMode.Deferred ? SpriteSortMode.Immediate : sort_mode, state.BlendState,
                     SamplerState.LinearClamp, state.DepthStencilState, RasterizerState.CullNone);
        }
    }
}

/// <summary> XNA 3.1's transparent colours, seen from every namespace (a file may import none). </summary>
public static class Xna31Colors
{
    extension(Microsoft.Xna.Framework.Color)
    {
        public static Microsoft.Xna.Framework.Color TransparentWhite => new Microsoft.Xna.Framework.Color(255, 255, 255, 0);
        public static Microsoft.Xna.Framework.Color TransparentBlack => new Microsoft.Xna.Framework.Color(0, 0, 0, 0);
    }
}

/// <summary> SpriteBatch.Begin(SpriteBlendMode) seen from every namespace (Room2_1.cs imports none). </summary>
public static class Xna31SpriteBatch
{
    public static void Begin(this Microsoft.Xna.Framework.Graphics.SpriteBatch SB, Microsoft.Xna.Framework.Graphics.SpriteBlendMode blend_mode)
    {
        Microsoft.Xna.Framework.Graphics.Xna31Graphics.Begin(SB, blend_mode, Microsoft.Xna.Framework.Graphics.SpriteSortMode.Deferred,
                                                             Microsoft.Xna.Framework.Graphics.SaveStateMode.None);
    }
}
