// Stand-in for the XNA Framework 3.1 content manager. It reads no file (the game's art, fonts,
// shaders and models are not part of the project): Load gives a blank asset of the asked type,
// and the same object again for the same name. There is no content pipeline and no Unload.
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework.Graphics;

namespace Microsoft.Xna.Framework.Content
{
    public class ContentManager
    {
        private readonly Dictionary<string, object> m_Loaded = new Dictionary<string, object>();

        public string RootDirectory { get; set; }

        public T Load<T>(string assetName)
        {
            object asset;
            if (!m_Loaded.TryGetValue(assetName, out asset))
            {
                if (typeof(T) == typeof(Texture2D))
                    asset = new Texture2D(1, 1);
                else if (typeof(T) == typeof(Texture3D))
                    asset = new Texture3D();
                else if (typeof(T) == typeof(SpriteFont))
                    asset = new SpriteFont();
                else if (typeof(T) == typeof(Effect))
                    asset = new Effect();
                else if (typeof(T) == typeof(Model))
                    asset = new Model();
                else
                    throw new NotSupportedException("No blank asset of type " + typeof(T).Name);
                m_Loaded[assetName] = asset;
            }
            return (T)asset;
        }
    }
}
