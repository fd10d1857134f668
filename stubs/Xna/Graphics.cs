// Stand-in for the XNA Framework 3.1 graphics types. Nothing is drawn: there is no renderer, window
// or shader compiler. Color holds real values; SpriteBatch keeps XNA's Begin/End order rules and
// refuses null textures and fonts; Effect parameters keep the values set on them; the device
// remembers its render target. Textures hold only their size.
using System;
using System.Collections.Generic;

namespace Microsoft.Xna.Framework.Graphics
{
    public struct Color : IEquatable<Color>
    {
        public byte R;
        public byte G;
        public byte B;
        public byte A;

        public Color(byte r, byte g, byte b) : this(r, g, b, 255)
        {
        }

        public Color(byte r, byte g, byte b, byte a)
        {
            R = r;
            G = g;
            B = b;
            A = a;
        }

        public Color(Vector3 rgb) : this(new Vector4(rgb.X, rgb.Y, rgb.Z, 1f))
        {
        }

        /// <summary>Each component is clamped to 0..1 and scaled to 0..255.</summary>
        public Color(Vector4 rgba)
        {
            R = ToByte(rgba.X);
            G = ToByte(rgba.Y);
            B = ToByte(rgba.Z);
            A = ToByte(rgba.W);
        }

        private static byte ToByte(float value)
        {
            return (byte)Math.Round(Math.Clamp(value, 0f, 1f) * 255f);
        }

        public Vector4 ToVector4()
        {
            return new Vector4(R / 255f, G / 255f, B / 255f, A / 255f);
        }

        public static Color TransparentBlack { get { return new Color(0, 0, 0, 0); } }
        public static Color TransparentWhite { get { return new Color(255, 255, 255, 0); } }
        public static Color White { get { return new Color(255, 255, 255); } }
        public static Color Black { get { return new Color(0, 0, 0); } }
        public static Color Red { get { return new Color(255, 0, 0); } }
        public static Color Green { get { return new Color(0, 128, 0); } }
        public static Color Blue { get { return new Color(0, 0, 255); } }
        public static Color Gray { get { return new Color(128, 128, 128); } }
        public static Color DarkGray { get { return new Color(169, 169, 169); } }
        public static Color LightGray { get { return new Color(211, 211, 211); } }
        public static Color Silver { get { return new Color(192, 192, 192); } }
        public static Color LightGreen { get { return new Color(144, 238, 144); } }
        public static Color Gold { get { return new Color(255, 215, 0); } }
        public static Color Goldenrod { get { return new Color(218, 165, 32); } }
        public static Color DarkOrange { get { return new Color(255, 140, 0); } }

        public static bool operator ==(Color a, Color b) { return a.R == b.R && a.G == b.G && a.B == b.B && a.A == b.A; }
        public static bool operator !=(Color a, Color b) { return !(a == b); }

        public bool Equals(Color other) { return this == other; }
        public override bool Equals(object obj) { return obj is Color && this == (Color)obj; }
        public override int GetHashCode() { return HashCode.Combine(R, G, B, A); }
        public override string ToString() { return "{R:" + R + " G:" + G + " B:" + B + " A:" + A + "}"; }
    }

    public enum SurfaceFormat { Color }
    public enum SpriteBlendMode { AlphaBlend, Additive }
    public enum SpriteSortMode { Deferred, Immediate, Texture, BackToFront }
    public enum SaveStateMode { None }
    public enum SpriteEffects { None }
    public enum CullMode { CullCounterClockwiseFace }

    [Flags]
    public enum ClearOptions { Target = 1, DepthBuffer = 2 }

    public class Texture
    {
    }

    public class Texture2D : Texture
    {
        internal Texture2D(int width, int height)
        {
            Width = width;
            Height = height;
        }

        public int Width { get; private set; }
        public int Height { get; private set; }
    }

    public class Texture3D : Texture
    {
        internal Texture3D()
        {
        }
    }

    public class RenderTarget2D
    {
        private readonly int m_Width;
        private readonly int m_Height;

        public RenderTarget2D(GraphicsDevice device, int width, int height, int levels, SurfaceFormat format)
        {
            m_Width = width;
            m_Height = height;
        }

        /// <summary>
        /// Each call gives a new texture that holds only the target's width and height. In XNA 3.1
        /// the texture holds what was drawn to the target.
        /// </summary>
        public Texture2D GetTexture()
        {
            return new Texture2D(m_Width, m_Height);
        }
    }

    public class SpriteFont
    {
        internal SpriteFont()
        {
        }
    }

    public class Viewport
    {
        public int Width { get; internal set; }
        public int Height { get; internal set; }
        public float AspectRatio { get { return (float)Width / Height; } }
    }

    public class PresentationParameters
    {
        public int BackBufferWidth { get; internal set; }
        public int BackBufferHeight { get; internal set; }
    }

    public class DisplayMode
    {
        public SurfaceFormat Format { get { return SurfaceFormat.Color; } }
    }

    public class RenderState
    {
        public CullMode CullMode { get; set; }
        public bool DepthBufferEnable { get; set; }
        public bool DepthBufferWriteEnable { get; set; }
    }

    /// <summary>The sampler slots: with no renderer, a texture set here is not used.</summary>
    public class TextureCollection
    {
        public Texture this[int index]
        {
            set { }
        }
    }

    public class GraphicsDevice
    {
        private readonly Dictionary<int, RenderTarget2D> m_Targets = new Dictionary<int, RenderTarget2D>();

        internal GraphicsDevice(int width, int height)
        {
            Viewport = new Viewport { Width = width, Height = height };
            PresentationParameters = new PresentationParameters { BackBufferWidth = width, BackBufferHeight = height };
            DisplayMode = new DisplayMode();
            RenderState = new RenderState();
            Textures = new TextureCollection();
        }

        public Viewport Viewport { get; private set; }
        public PresentationParameters PresentationParameters { get; private set; }
        public DisplayMode DisplayMode { get; private set; }
        public RenderState RenderState { get; private set; }
        public TextureCollection Textures { get; private set; }

        /// <summary>The target last set at that index; null means the back buffer.</summary>
        public RenderTarget2D GetRenderTarget(int index)
        {
            RenderTarget2D target;
            return m_Targets.TryGetValue(index, out target) ? target : null;
        }

        public void SetRenderTarget(int index, RenderTarget2D target)
        {
            m_Targets[index] = target;
        }

        /// <summary>
        /// Both Clear overloads leave everything as it was. XNA fills the current render target, or
        /// the back buffer, with the color.
        /// </summary>
        public void Clear(Color color)
        {
        }

        public void Clear(ClearOptions options, Color color, float depth, int stencil)
        {
        }
    }

    /// <summary>
    /// Checks the calls as XNA does and draws nothing: Draw, DrawString and End need a Begin, a
    /// second Begin needs an End, and the texture or font may not be null.
    /// </summary>
    public class SpriteBatch
    {
        private bool m_Begun;

        public SpriteBatch(GraphicsDevice device)
        {
        }

        public void Begin()
        {
            if (m_Begun)
                throw new InvalidOperationException("End must be called before Begin can be called again.");
            m_Begun = true;
        }

        public void Begin(SpriteBlendMode blendMode, SpriteSortMode sortMode, SaveStateMode stateMode, Matrix transform)
        {
            Begin();
        }

        public void End()
        {
            CheckBegun();
            m_Begun = false;
        }

        public void Draw(Texture2D texture, Rectangle destination, Color color)
        {
            Draw(texture, destination, null, color);
        }

        public void Draw(Texture2D texture, Rectangle destination, Rectangle? source, Color color)
        {
            CheckBegun();
            if (texture == null)
                throw new ArgumentNullException("texture");
        }

        public void Draw(Texture2D texture, Rectangle destination, Rectangle? source, Color color,
                         float rotation, Vector2 origin, SpriteEffects effects, float layerDepth)
        {
            Draw(texture, destination, source, color);
        }

        public void DrawString(SpriteFont font, string text, Vector2 position, Color color)
        {
            CheckBegun();
            if (font == null)
                throw new ArgumentNullException("font");
            if (text == null)
                throw new ArgumentNullException("text");
        }

        public void DrawString(SpriteFont font, string text, Vector2 position, Color color,
                               float rotation, Vector2 origin, Vector2 scale, SpriteEffects effects, float layerDepth)
        {
            DrawString(font, text, position, color);
        }

        public void DrawString(SpriteFont font, string text, Vector2 position, Color color,
                               float rotation, Vector2 origin, float scale, SpriteEffects effects, float layerDepth)
        {
            DrawString(font, text, position, color);
        }

        private void CheckBegun()
        {
            if (!m_Begun)
                throw new InvalidOperationException("Begin must be called before this call.");
        }
    }

    public class EffectParameter
    {
        /// <summary>The last value set: a float, Vector4 or Matrix.</summary>
        public object Value { get; private set; }

        public void SetValue(float value) { Value = value; }
        public void SetValue(Vector4 value) { Value = value; }
        public void SetValue(Matrix value) { Value = value; }
    }

    public class EffectParameterCollection
    {
        private readonly Dictionary<string, EffectParameter> m_Params = new Dictionary<string, EffectParameter>();

        /// <summary>
        /// Any name gives a parameter here, made on first use and then kept, so a misspelt name
        /// still keeps its value. XNA gives null for a name the effect does not declare.
        /// </summary>
        public EffectParameter this[string name]
        {
            get
            {
                EffectParameter p;
                if (!m_Params.TryGetValue(name, out p))
                    m_Params[name] = p = new EffectParameter();
                return p;
            }
        }
    }

    public class EffectPass
    {
        public void Begin()
        {
        }

        public void End()
        {
        }
    }

    public class EffectTechnique
    {
        public EffectTechnique()
        {
            Passes = new List<EffectPass> { new EffectPass() };
        }

        public List<EffectPass> Passes { get; private set; }
    }

    public class Effect
    {
        internal Effect()
        {
            Parameters = new EffectParameterCollection();
            CurrentTechnique = new EffectTechnique();
        }

        public EffectParameterCollection Parameters { get; private set; }
        public EffectTechnique CurrentTechnique { get; private set; }

        /// <summary>
        /// Begin and End, on the effect and on its passes, apply no shader or state. In XNA they
        /// set the device up for drawing with the current technique.
        /// </summary>
        public void Begin()
        {
        }

        public void End()
        {
        }
    }

    public class ModelMeshPart
    {
        public Effect Effect { get; set; }
    }

    public class ModelMesh
    {
        public ModelMesh()
        {
            MeshParts = new List<ModelMeshPart> { new ModelMeshPart() };
        }

        public List<ModelMeshPart> MeshParts { get; private set; }

        /// <summary>
        /// Each blank model has one mesh with one part whose Effect starts null, so this yields a
        /// single null until an effect is set on the part. A model loaded by XNA gives each part
        /// the effect from its content.
        /// </summary>
        public IEnumerable<Effect> Effects
        {
            get
            {
                foreach (ModelMeshPart part in MeshParts)
                    yield return part.Effect;
            }
        }

        public void Draw()
        {
        }
    }

    public class Model
    {
        internal Model()
        {
            Meshes = new List<ModelMesh> { new ModelMesh() };
        }

        public List<ModelMesh> Meshes { get; private set; }
    }
}

namespace Microsoft.Xna.Framework.Graphics.PackedVector
{
    // Only named in a using directive by ArkX; this member-less type gives the namespace a body.
    public struct Byte4
    {
    }
}
