/*
 * Draws a menu button that stores the game state it leads to and links to neighbour buttons in
 * four directions for navigation. Its texture holds two stacked halves, and Draw shows the top
 * half normally and the bottom half when selected.
 */
#region Using Directives


using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

#endregion Using Directives

namespace ArkX
{
    class AXUIButton : AXSprite
    {
        #region Access

        public AXGameState GameState = AXGameState.MainMenu;
        /// <summary>
        /// The initializer reads the game's main menu at construction, so the game object must
        /// already exist.
        /// </summary>
        public AXObject TargetFrame = AXObject.m_Game.m_MainMenu;
        public bool m_Selected = false;

        public AXUIButton m_Next;
        public AXUIButton m_Prev;
        public AXUIButton m_Above;
        public AXUIButton m_Below;

        #endregion Access

        #region Methods

        public AXUIButton(AXGameState p_GS, int p_X, int p_Y)
        {
            GameState = p_GS;
            // Button size comes from global parameters, not from the texture.
            m_Position = new Vector4(p_X, p_Y, AXParams.Params.UIBtnWidth, AXParams.Params.UIBtnHeight);
        }

        public override void Update(GameTime p_GT)
        {
            base.Update(p_GT);
        }

        public override void Draw(GameTime p_GT)
        {
            // For a 64 px tall texture, normal uses rows 0–31 and selected uses rows 32–63.
            Rectangle _Source = new Rectangle(0, 0, m_Texture.Width , m_Texture.Height / 2);
            if (m_Selected)
                _Source.Y += (m_Texture.Height / 2);
            m_Sprite.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Deferred, SaveStateMode.None, m_Transform);
            m_Sprite.Draw(m_Texture, Position, _Source, m_FGColor);
            m_Sprite.End();
        }

        #endregion Methods
    }
}
