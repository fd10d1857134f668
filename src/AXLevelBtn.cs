/*
 * A level-select tile bound to one AXLevelInfo entry of the save data. SetID has to be called
 * before Update or Draw, because both read m_Info. Update recomputes the tile's availability,
 * caption and tint on every frame, and Draw renders the tile, its caption and, when a rank has
 * been earned, a rank badge.
 */
namespace ArkX
{
    public class AXLevelBtn : AXSprite
    {
        /// <summary>
        /// The owning menu sets this on hover and clears it otherwise. The initial value is true.
        /// </summary>
        public bool m_Selected = true;
        public AXLevelInfo m_Info;
        public bool m_Available = true;
        public string m_Caption = "";

        public void SetID(int p_ID)
        {
            // Gets or creates the save entry for the level, so calling it again with the same ID
            // picks up the current save data.
            m_Info = m_Game.m_Save.GetOrCreateLevelInfo(p_ID);
        }
        public override bool LoadContent()
        {
            m_Sprite = m_Game.m_ResMgr.m_SpriteBatch;
            m_Texture = m_Game.m_ResMgr.m_BlocTexture;
            m_FGColor = Microsoft.Xna.Framework.Graphics.Color.Black;

            return base.LoadContent();
        }

        public override void Update(Microsoft.Xna.Framework.GameTime p_GT)
        {
            base.Update(p_GT);

            // Recomputed every frame, so unlocking a level shows up without rebuilding the button.
            m_Available = m_Info.m_Unlocked;
            m_Caption = m_Info.m_LevelID.ToString();

            // The order of these checks matters. Level 1 is forced open whatever its flag says,
            // while levels 37 to 40 are locked and shown as "??" until their codes are unlocked,
            // even when m_Unlocked is set.
            if (m_Info.m_LevelID == 1)
            {
                // Level 1 is always available
                m_Available = true;
            }
            else if (m_Info.m_LevelID == 37 && !m_Game.m_Save.IsCodeUnlocked("level37"))
            {
                m_Available = false;
                m_Caption = "??";
            }
            else if (m_Info.m_LevelID == 38 && !m_Game.m_Save.IsCodeUnlocked("level38"))
            {
                m_Available = false;
                m_Caption = "??";
            }
            else if (m_Info.m_LevelID == 39 && !m_Game.m_Save.IsCodeUnlocked("level39"))
            {
                m_Available = false;
                m_Caption = "??";
            }
            else if (m_Info.m_LevelID == 40 && !m_Game.m_Save.IsCodeUnlocked("level40"))
            {
                m_Available = false;
                m_Caption = "??";
            }

            // Tint priority: an unavailable tile gets a dim, translucent grey even when hovered,
            // an available hovered tile gets light blue, and any other tile stays dark grey.
            m_FGColor = Microsoft.Xna.Framework.Graphics.Color.DarkGray;
            if (!m_Available)
            {
                m_FGColor = new Microsoft.Xna.Framework.Graphics.Color(50, 50, 50,100);
            }
            else if (m_Selected)
            {
                m_FGColor = new Microsoft.Xna.Framework.Graphics.Color(150, 150, 230);
            }

        }




        public override void Draw(Microsoft.Xna.Framework.GameTime p_GT)
        {
            // The caption sits 12 pixels right of and 2 below the tile's top-left corner.
            Microsoft.Xna.Framework.Vector2 TextDisplayPos = new Microsoft.Xna.Framework.Vector2(this.m_Position.X + 12, this.m_Position.Y + 2);

            base.Draw(p_GT);

            m_Sprite.Begin(
                Microsoft.Xna.Framework.Graphics.SpriteBlendMode.AlphaBlend,
                Microsoft.Xna.Framework.Graphics.SpriteSortMode.Immediate,
                Microsoft.Xna.Framework.Graphics.SaveStateMode.None,
                m_Transform);

            m_Sprite.DrawString(m_Game.m_ResMgr.m_SpriteFont,
                m_Caption,
                TextDisplayPos,
                Microsoft.Xna.Framework.Graphics.Color.White);

            // A negative best rank means no rank has been earned, so no badge is drawn.
            if (m_Info.m_BestRank >= 0)
            {
                Microsoft.Xna.Framework.Graphics.Color RankColor;
                Microsoft.Xna.Framework.Rectangle SrcRect, DestRect;

                RankColor = new Microsoft.Xna.Framework.Graphics.Color(255, 255, 255, 200);
                // The badge is a 30 by 30 square offset (40,29) from the tile's position.
                DestRect = new Microsoft.Xna.Framework.Rectangle(
                    this.Position.X + 40,
                    this.Position.Y + 29,
                    30,
                    30);
                Microsoft.Xna.Framework.Graphics.Texture2D rankTex = m_Game.m_ResMgr.m_RankTexture;
                // The rank texture is treated as five equal cells side by side, and the rank picks
                // the cell. Example: with a 500-pixel-wide texture, rank 2 reads x from 200 to
                // 300.
                SrcRect = new Microsoft.Xna.Framework.Rectangle(
                    m_Info.m_BestRank * (rankTex.Width / 5),
                    0,
                    rankTex.Width / 5,
                    rankTex.Height);
                 

                m_Sprite.Draw(
                    rankTex,
                    DestRect,
                    SrcRect,
                    RankColor);
            }
            
            m_Sprite.End();
        }

    }
}
