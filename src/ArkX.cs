/*
 * Holds the game's pickup bonuses, the menu cursor, the in-game side panel, the sound cue names
 * with their player, and the shop items. A bonus either falls or steers toward a target pad, and
 * when it touches a pad it is stored or applied. While it runs it pushes its active state onto
 * that pad's flags until its duration runs out. The cursor sums the sticks of four gamepads, and
 * shop items read its position and click flag each frame to buy unlock codes with saved credits.
 * AXAudio keeps one static instance that bonuses, the cursor and the shop call to play music and
 * effects by cue name.
 */
namespace ArkX
{
    using System;
    using System.Collections.Generic;

    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Audio;
    using Microsoft.Xna.Framework.Content;
    using Microsoft.Xna.Framework.Graphics;
    using Microsoft.Xna.Framework.Graphics.PackedVector;
    using Microsoft.Xna.Framework.Input;
    using Microsoft.Xna.Framework.Media;
    using Microsoft.Xna.Framework.Storage;


    /// <summary>
    /// A bonus sprite that falls or flies to a pad, is picked up on contact, and then counts down
    /// its own duration while it is active.
    /// </summary>
    public class AXBonus : AXSprite
    {
        /// <summary>
        /// Shared textures for every bonus type; InitTextures must fill them before any AXBonus is
        /// built, because LoadContent copies one of them into m_Texture.
        /// </summary>
        protected static Texture2D m_3BallTexture;
        protected static Texture2D m_SUTexture;
        protected static Texture2D m_SDTexture;
        protected static Texture2D m_SizeDTexture;
        protected static Texture2D m_MinimizeOthersTexture;
        protected static Texture2D m_SizeUTexture;
        protected static Texture2D m_BlocThruTexture;
        protected static Texture2D m_GunTexture;
        protected static Texture2D m_WizzTexture;
        protected static Texture2D m_WizzOthersTexture;
        protected static Texture2D m_InvisibleTexture;
        protected static Texture2D m_TapeTexture;
        protected static Texture2D m_InvertTexture;
        protected static Texture2D m_InvertOthersTexture;
        protected static Texture2D m_LifeUpTexture;
        protected static Texture2D m_LifeSaverTexture;
        protected static Texture2D m_LevelClearedTexture;

        public AXBonusType Type = AXBonusType.triple_ball;
        /// <summary>
        /// Lifetime in milliseconds. LoadContent sets it only for timed types; the others keep 0,
        /// so once started they go inactive on the first frame where any time has passed.
        /// </summary>
        public int m_Duration;
        public bool IsActive;
        public AXPad m_TargetPad;
        /// <summary>
        /// Set by LoadContent for types that a pad may hold back in its single stacked slot instead
        /// of applying them at once.
        /// </summary>
        public bool m_IsStackable;
        /// <summary>
        /// Start time in game milliseconds: -1 means the next Update records the current time, and
        /// a positive value means the countdown is running.
        /// </summary>
        protected int m_RefStart;

        /// <summary>
        /// Frames left to show the caption text; it decreases by one per Update.
        /// </summary>
        internal int m_CaptionLife;

        /// <summary>
        /// While true, Update steers toward m_TargetPad each frame, and only that pad can collect
        /// the bonus.
        /// </summary>
        protected bool m_Flying;

        /// <summary>
        /// Turns the bonus into a homing one aimed at p_Target and shows its caption for 100
        /// frames. The trail colour is the sender's owner colour, or a fixed yellow when there is
        /// no sender.
        /// </summary>
        public void FlyToward(AXPad p_From, AXPad p_Target)
        {
            m_Flying = true;
            m_TargetPad = p_Target;
            m_XmlSpeed = 5;
            m_CaptionLife = 100;
            if (p_From != null)
            {
                m_BGColor = p_From.m_Owner.m_Color;            
            }
            else
            {
                m_BGColor = new Color(255, 255, 100, 200);
            }
        }

        /// <summary>
        /// LoadContent runs before the position and speed are set, so the texture, stackable flag
        /// and duration come from the type passed in here.
        /// </summary>
        public AXBonus(AXBonusType p_Type)
        {
            Type = p_Type;
            LoadContent();
            m_Position = new Vector4(0, 0, 25, 25);
            m_Speed = AXParams.Params.BonusesSpeed;
        }

        public static void InitTextures(ContentManager p_ContentMgr)
        {
            m_3BallTexture = p_ContentMgr.Load<Texture2D>("textures\\bonus_3balls");
            m_SUTexture = p_ContentMgr.Load<Texture2D>("textures\\bonus_speed_up");
            m_SDTexture = p_ContentMgr.Load<Texture2D>("textures\\bonus_speed_down");
            m_SizeDTexture = p_ContentMgr.Load<Texture2D>("textures\\bonus_sizedown");
            m_SizeUTexture = p_ContentMgr.Load<Texture2D>("textures\\bonus_sizeup");
            m_BlocThruTexture = p_ContentMgr.Load<Texture2D>("textures\\bonus_bloc_thru");
            m_GunTexture = p_ContentMgr.Load<Texture2D>("textures\\bonus_gun");
            m_WizzTexture = p_ContentMgr.Load<Texture2D>("textures\\bonus_wizz");
            m_WizzOthersTexture = p_ContentMgr.Load<Texture2D>("textures\\bonus_wizz_others");
            m_InvisibleTexture = p_ContentMgr.Load<Texture2D>("textures\\bonus_alpha");
            m_TapeTexture = p_ContentMgr.Load<Texture2D>("textures\\bonus_tape");
            m_InvertTexture = p_ContentMgr.Load<Texture2D>("textures\\bonus_invert");
            m_InvertOthersTexture = p_ContentMgr.Load<Texture2D>("textures\\bonus_invert_others");
            m_LevelClearedTexture = p_ContentMgr.Load<Texture2D>("textures\\bonus_level_cleared");
            m_LifeUpTexture = p_ContentMgr.Load<Texture2D>("textures\\bonus_life_up");
            m_LifeSaverTexture = p_ContentMgr.Load<Texture2D>("textures\\bonus_life_saver");
            m_MinimizeOthersTexture = p_ContentMgr.Load<Texture2D>("textures\\bonus_minimize_others");
        }

        /// <summary>
        /// Maps the bonus type to its texture, stackable flag and duration (configured seconds
        /// times 1000). The flag is cleared first so only the listed cases turn it on, and a type
        /// with no case keeps no texture from this method.
        /// </summary>
        public override bool LoadContent()
        {
            if (!base.LoadContent())
                return false;

            m_IsStackable = false;
            m_FGColor = Color.White;
            switch (Type)
            {
                case AXBonusType.triple_ball:
                    m_Texture = m_3BallTexture;
                    m_IsStackable = true;
                    break;
                case AXBonusType.speed_up:
                    m_Texture = m_SUTexture;
                    break;
                case AXBonusType.speed_down:
                    m_Texture = m_SDTexture;
                    break;
                case AXBonusType.maximize_pad:
                    m_Texture = m_SizeUTexture;
                    break;
                case AXBonusType.minimize_pad:
                    m_Texture = m_SizeDTexture;
                    break;
                case AXBonusType.minimize_others:
                    m_Texture = m_MinimizeOthersTexture;
                    m_IsStackable = true;
                    break;
                case AXBonusType.invert_others:
                    m_Texture = m_InvertOthersTexture;
                    m_IsStackable = true;
                    break;
                case AXBonusType.level_cleared :
                    m_Texture = m_LevelClearedTexture;
                    break;
                case AXBonusType.life_up:
                    m_Texture = m_LifeUpTexture;
                    break;

                case AXBonusType.bloc_thru_ball:
                    m_Duration = AXParams.Params.BlocThruDuration * 1000;
                    m_Texture = m_BlocThruTexture;
                    m_IsStackable = true;
                    break;
                case AXBonusType.wizz_owner:
                    m_Duration = AXParams.Params.WizzDuration * 1000;
                    m_Texture = m_WizzTexture;
                    break;
                case AXBonusType.wizz_others:
                    m_Duration = AXParams.Params.WizzDuration * 1000;
                    m_Texture = m_WizzOthersTexture;
                    m_IsStackable = true;
                    break;
                case AXBonusType.gun_pad:
                    m_Texture = m_GunTexture;
                    m_Duration = AXParams.Params.GunDuration * 1000;
                    m_IsStackable = true;
                    break;
                case AXBonusType.invisible_balls:
                    m_Texture = m_InvisibleTexture;
                    m_Duration = AXParams.Params.InvisibleBallsDuration * 1000;
                    break;
                case AXBonusType.tape_pad:
                    m_Texture = m_TapeTexture;
                    m_Duration = AXParams.Params.TapeDuration * 1000;
                    m_IsStackable = true;
                    break;
                case AXBonusType.invert_owner:
                    m_Texture = m_InvertTexture;
                    m_Duration = AXParams.Params.InvertDuration * 1000;
                    break;
                case AXBonusType.life_saver:
                    m_Texture = m_LifeSaverTexture;
                    m_Duration = AXParams.Params.LifeSaverDuration * 1000;
                    m_IsStackable = true;
                    break;
            }
            return true;
        }

        /// <summary>
        /// Arms the countdown; the actual start time is taken on the next Update, not here.
        /// </summary>
        public void Start()
        {
            m_RefStart = -1;
            IsActive = true;
        }

        /// <summary>
        /// Runs the caption countdown and the duration timer, then either steers toward the target
        /// pad or mirrors IsActive onto one of its flags.
        /// </summary>
        public override void Update(GameTime p_GT)
        {
            base.Update(p_GT);
            
            if (m_CaptionLife > 0)
                m_CaptionLife--;

            // First frame after Start records the reference time; later frames compare against it.
            if (m_RefStart < 0)
            {
                m_RefStart = (int)p_GT.TotalGameTime.TotalMilliseconds;
            }
            else
                if (m_RefStart > 0)
                {
                    var elapsed = p_GT.TotalGameTime.TotalMilliseconds - m_RefStart;
                    // For example, with a 10000 ms duration, at 8000 ms elapsed only 2000 ms
                    // remain, which is under 2500, so the icon turns translucent as a warning;
                    // past 10000 ms it goes inactive.
                    if (elapsed > m_Duration)
                        IsActive = false;
                    else
                        if (m_Duration - elapsed < 2500)
                        {
                            m_FGColor = new Color(255, 255, 255, 80);
                        }
                }

            if (m_Flying)
            {
                // Direction to the pad's centre, normalised, then scaled to m_XmlSpeed. With the
                // pad 30 px right and 40 px down and a speed of 5, the step is (3, 4).
                m_SpeedVect = m_TargetPad.GetCenter();
                m_SpeedVect -= GetCenter();
                m_SpeedVect.Normalize();
                m_SpeedVect *= m_XmlSpeed;
                m_Level.m_ParticleEngine.EmitSingleParticle(m_Position, 20, m_BGColor);
            }
            else
            {
                // Writing IsActive every frame means the pad flag is cleared on the same frame the
                // duration expires, with no separate clean-up call.
                switch (Type)
                {
                    case AXBonusType.wizz_owner:
                        if (m_TargetPad != null)
                            m_TargetPad.m_Wizzed = IsActive;
                        break;
                    case AXBonusType.gun_pad:
                        if (m_TargetPad != null)
                            m_TargetPad.m_Gun = IsActive;
                        break;
                    case AXBonusType.tape_pad:
                        if (m_TargetPad != null)
                            m_TargetPad.m_Tape = IsActive;
                        break;
                    case AXBonusType.invisible_balls:
                        if (m_TargetPad != null)
                            m_TargetPad.m_InvisibleBalls = IsActive;
                        break;
                    case AXBonusType.invert_owner:
                        if (m_TargetPad != null)
                            m_TargetPad.m_Invert = IsActive;
                        break;
                }
            }
        }

        /// <summary>
        /// Fades the caption out over its last frames. At 30 frames left the alpha is 120; above 50
        /// it is capped at 200, since 51 * 4 would already give 204.
        /// </summary>
        public override void Draw(GameTime p_GT)
        {
            base.Draw(p_GT);

            if (m_CaptionLife > 0)
            {
                byte a = (byte)(m_CaptionLife * 4);
                if (m_CaptionLife > 50)
                    a = 200;
                DrawString(GetBonusCaption(Type), 20, -2, new Color(255, 255, 255, a));
            }
        }

        /// <summary>
        /// Handles contact with pads and dead zones, and always returns false. The type check uses
        /// exact type equality, so subclasses of AXPad or AXDeadZone do not match.
        /// </summary>
        public override bool TestCollide(AXSprite p_Object, GameTime p_GT)
        {
            if (p_Object.GetType() == typeof(AXPad))
                if (!m_Flying || p_Object == m_TargetPad)
                if (Collide(p_Object))
                {
                    AXAudio.Instance.PlaySE(AXSoundEffect.BonusPickup);
                    m_Flying = false;
                    m_TargetPad = (AXPad)p_Object;
                    // A pad holds at most one stacked bonus. A second stackable bonus, or any
                    // non-stackable one, is applied at once through ApplyBonus.
                    if (m_IsStackable && m_TargetPad.m_StackedBonus == null)
                    {
                        m_TargetPad.m_StackedBonus = this;
                        m_FGColor = new Color(255, 255, 255, 100);
                    }
                    else
                    {
                        m_TargetPad.ApplyBonus(this);
                    }
                    m_CaptionLife = 0;
                    // The pickup marks this sprite dead either way. A stacked bonus is still
                    // reachable through the pad's m_StackedBonus.
                    m_Status = AXObjectStatus.Dead;
                }
            // Only a Normal dead zone removes a bonus, and a flying bonus is never removed by it,
            // so it can cross the playfield edge on its way to a pad.
            if (p_Object.GetType() == typeof(AXDeadZone))
                if (!m_Flying && ((AXDeadZone)p_Object).m_Type == AXDeadZoneType.Normal)
                    if (Collide(p_Object))
                        m_Status = AXObjectStatus.Dead;
            return false;
        }

        /// <summary>
        /// Sets the falling direction away from the pad's facing: the configured bonus speed times
        /// the pad normal is subtracted from the speed vector. A normal of (0, -1) adds the speed
        /// to Y, so the bonus moves down the screen. A null pad falls back to the level's first
        /// pad.
        /// </summary>
        public void GoToward(AXPad p_Pad)
        {
            if (p_Pad == null)
                p_Pad = m_Level.m_Pads[0];

            if (p_Pad.m_Normal.X != 0)
                m_SpeedVect.X -= AXParams.Params.BonusesSpeed * p_Pad.m_Normal.X;
            if (p_Pad.m_Normal.Y != 0)
                m_SpeedVect.Y -= AXParams.Params.BonusesSpeed * p_Pad.m_Normal.Y;
            m_Speed = AXParams.Params.BonusesSpeed;
        }

        /// <summary>
        /// Display text for each type; a type with no case returns an empty string.
        /// </summary>
        public static string GetBonusCaption(AXBonusType p_Type)
        {
            var text = "";
            switch (p_Type)
            {
                case AXBonusType.triple_ball:
                    text = "Triple Ball";
                    break;
                case AXBonusType.speed_up:
                    text = "Speed Up";
                    break;
                case AXBonusType.speed_down:
                    text = "Speed Down";
                    break;
                case AXBonusType.minimize_pad:
                    text = "Minimize";
                    break;
                case AXBonusType.maximize_pad:
                    text = "Maximize";
                    break;
                case AXBonusType.tape_pad:
                    text = "Duct Tape";
                    break;
                case AXBonusType.level_cleared:
                    text = "Level Clear";
                    break;
                case AXBonusType.gun_pad:
                    text = "Gun";
                    break;
                case AXBonusType.life_saver:
                    text = "LifeSaver";
                    break;
                case AXBonusType.bloc_thru_ball :
                    text = "Bloc Through";
                    break;
                case AXBonusType.invisible_balls:
                    text = "Ghost";
                    break;
                case AXBonusType.wizz_owner:
                    text = "Wizz";
                    break;
                case AXBonusType.wizz_others:
                    text = "Wizz Others";
                    break;
                case AXBonusType.minimize_others :
                    text = "Min Others";
                    break;
                case AXBonusType.invert_owner :
                    text = "Invert";
                    break;
                case AXBonusType.invert_others :
                    text = "Inv Others";
                    break;
                case AXBonusType.life_up:
                    text = "Life Up";
                    break;
            }
            return text;
        }
    }
    
    /// <summary>
    /// A ball-shaped pointer for menus, driven by the gamepads; shop items read its position and
    /// Clicking flag.
    /// </summary>
    public class AXCursor : AXBall
    {
        public bool Enabled;
        public bool Clicking;
        
        public override bool LoadContent()
        {
            base.LoadContent();
            m_FGColor = new Color(200, 200, 255);
            m_Position.X = 500;
            m_Position.Y = 400;
            m_BoundingRect = new Rectangle(0, 0, 1000, 800);
            return true;
        }

        public override void Update(GameTime p_GT)
        {
            // Clicking is reset at the start of every frame, so it is true only for a frame in
            // which a button press was reported.
            Clicking = false;
            m_LastTouch = 0;
            if (!Enabled)
                return;
            
            base.Update(p_GT);

            // The cursor drives the level's particle engine itself, and Draw draws it, so
            // particles show on screens that use the cursor.
            m_Level.m_ParticleEngine.Update(p_GT);

            m_Status = AXObjectStatus.Normal;
            m_Speed = 0;

            // All four controllers move the same cursor, so their left-stick offsets add up. Y is
            // subtracted because stick-up is positive while screen Y grows downward.
            var padState = GamePad.GetState(PlayerIndex.One);
            m_Position.X += padState.ThumbSticks.Left.X * AXParams.Params.PadAmplifier;
            m_Position.Y -= padState.ThumbSticks.Left.Y * AXParams.Params.PadAmplifier;

            padState = GamePad.GetState(PlayerIndex.Two);
            m_Position.X += padState.ThumbSticks.Left.X * AXParams.Params.PadAmplifier;
            m_Position.Y -= padState.ThumbSticks.Left.Y * AXParams.Params.PadAmplifier;

            padState = GamePad.GetState(PlayerIndex.Three);
            m_Position.X += padState.ThumbSticks.Left.X * AXParams.Params.PadAmplifier;
            m_Position.Y -= padState.ThumbSticks.Left.Y * AXParams.Params.PadAmplifier;

            padState = GamePad.GetState(PlayerIndex.Four);
            m_Position.X += padState.ThumbSticks.Left.X * AXParams.Params.PadAmplifier;
            m_Position.Y -= padState.ThumbSticks.Left.Y * AXParams.Params.PadAmplifier;

            if (AXController.WhoPressedAButton() != AXControllerType.NoOne)
                Clicking = true;
        }

        public override void Draw(GameTime p_GT)
        {
            if (!Enabled)
                return;
            
            m_Level.m_ParticleEngine.Draw(p_GT);
            
            base.Draw(p_GT);
        }
    }
    
    /// <summary>
    /// The right-hand panel showing the time bar and each player's name, score, lives and bonus
    /// icons, ordered by ranking.
    /// </summary>
    public class AXUIInGame : AXSprite
    {
        protected SpriteFont m_SpriteFont;
        protected AXBall m_Ball;
        protected AXSprite m_TimeSprite;
        protected List<AXPlayer> m_SortedList = new List<AXPlayer>();

        public override bool LoadContent()
        {
            // The panel fills the right strip of a 1000 x 800 area, UIWidth pixels wide.
            SetPosition(1000 - AXParams.Params.UIWidth, 0, AXParams.Params.UIWidth, 800);
            m_FileName = "ingame_ui";
            m_SpriteFont = m_ContentMgr.Load<SpriteFont>("PlayersFont");
            m_Ball = new AXBall();
            m_Ball.LoadContent();

            m_TimeSprite = new AXSprite();
            m_TimeSprite.m_Texture = m_Game.m_ResMgr.m_VGradientTexture;
            return base.LoadContent();
        }
        
        public override void Update(GameTime p_GT)
        {
            base.Update(p_GT);
            SortPlayers();
        }
        
        /// <summary>
        /// Rebuilds m_SortedList by insertion, with higher Points first and then higher Score among
        /// equal Points. For example, A (3 pts, 100) then B (5 pts, 50) gives [B, A]. A player tied
        /// on both values is placed before the earlier one.
        /// </summary>
        public void SortPlayers()
        {
            m_SortedList.Clear();
            foreach (var p in m_Game.m_Players.m_Players)
            {
                int n = 0;
                foreach (var inserted in m_SortedList)
                {
                    if (p.Points < inserted.Points)
                        n++;
                    else
                    if (p.Points == inserted.Points && p.Score < inserted.Score)
                        n++;
                    else break;
                }
                m_SortedList.Insert(n, p);
            }
        }

        /// <summary>
        /// Draws the panel background, then the time bar, then one block per player in sorted
        /// order, each 90 px below the last.
        /// </summary>
        public override void Draw(GameTime p_GT)
        {
            var v = new Vector2(810, 150);
            m_Sprite.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Deferred, SaveStateMode.None, m_Transform);
            m_Sprite.Draw(m_Texture, Position, m_FGColor);
            m_Sprite.End();

            m_TimeSprite.m_Position = new Vector4(v.X, v.Y, 160, 20);
            m_TimeSprite.m_FGColor = Color.DarkGray;
            m_TimeSprite.Draw(p_GT);

            // The fill sits inside the 1 px grey border and shrinks with the remaining time. With
            // 30 of 60 left it is 158 * 30 / 60 = 79 px wide.
            m_TimeSprite.m_Position = new Vector4(v.X + 1, v.Y + 1, 
                158f * m_Level.m_Timeout / m_Level.m_InitialTimeout, 18);
            m_TimeSprite.m_FGColor = Color.DarkOrange;
            m_TimeSprite.Draw(p_GT);

            for (int i =0;i<m_SortedList.Count;i++)
            {
                v.X = 810;
                v.Y += 40;
                var player = m_SortedList[i];
                m_Sprite.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Deferred, SaveStateMode.None, m_Transform);
                // A single player sees only the score; with more players the line shows
                // points/score.
                if (m_Game.m_Players.Count == 1)
                    m_Sprite.DrawString(m_SpriteFont, player.Name + ": " + player.Score + "\n  x" + player.Lifes, v, m_FGColor);
                else
                    m_Sprite.DrawString(m_SpriteFont, player.Name + ": " + player.Points+"/" + player.Score + "\n  x" + player.Lifes, v, m_FGColor);
                m_Sprite.End();

                // A small ball icon is drawn next to the lives count on the second text line.
                m_Ball.SetPosition((int)(v.X + 2), (int)(v.Y + 26) + 2, 12, 12);
                m_Ball.Draw(p_GT);
                v.Y += 50;

                // Each player's bonus icons are laid out to the right, 30 px apart; the next
                // player's row starts again at the panel's left edge.
                foreach (var b in player.Bonuses)
                {
                    b.m_Position.Y = (int)v.Y;
                    b.m_Position.X = (int)v.X;
                    v.X += 30;
                    b.Draw(p_GT);
                }
            }
        }
    }

    /// <summary>
    /// Static cue names for the sound bank, passed to AXAudio.PlaySE and related calls; CannotBuy
    /// reuses the same cue name as BossHit.
    /// </summary>
    public class AXSoundEffect
    {
        public AXSoundEffect()
        {
        }

        public static string BossHit = "ball2boss";
        public static string BlocExploded = "EXPLODE";
        public static string Shoot = "shoot";
        public static string Bravo = "applause";
        public static string MenuSelect = "menu_select";
        public static string BallTaped = "ball_taped";
        public static string BallLost = "ball_lost";
        public static string Ball2Metal = "ball2metal";
        public static string BonusPickup = "bonus_pickup";
        public static string Warp = "warp";
        public static string CashRegister = "cash_register";
        public static string BlocBroken = "ploop";
        public static string BlocHit = "scissors";
        public static string CannotBuy = "ball2boss";
        // A level's opening music: the empty name makes AXAudio.StartPlay pick a random bg_NNN
        // soundtrack.
        public static string Loop_02 = "";
    }
    
    /// <summary>
    /// Wraps the audio engine with one music cue and one most recent effect cue. The constructor
    /// stores itself in Instance, so it must run before any code uses AXAudio.Instance.
    /// </summary>
    public class AXAudio
    {
        protected AudioEngine m_AudioEngine;
        protected WaveBank m_WaveBank;
        protected SoundBank m_SoundBank;
        protected Cue m_Music;
        protected Cue m_Effect;
        public static AXAudio Instance;

        public AXAudio()
        {
            Instance = this;
            
            // Engine, wave bank and sound bank files are loaded from the Content\audio folder
            // under the binary path.
            string p = AXHelper.GetBinPath() + "Content\\audio\\";
            m_AudioEngine = new AudioEngine(p + "ArkX.xgs");       
            m_WaveBank = new WaveBank(m_AudioEngine, p + "AXWB.xwb");       
            m_SoundBank = new SoundBank(m_AudioEngine, p + "AXSB.xsb");       
        }

        /// <summary>
        /// Returns early when the requested cue is already the one playing. Otherwise it stops the
        /// current music and starts a new cue, with an empty name replaced by a random soundtrack
        /// name.
        /// </summary>
        public void StartPlay(string p_Name)
        {
            if (m_Music != null)
            {
                if (m_Music.IsPlaying && m_Music.Name == p_Name)
                    return;
            }
            StopPlay();

            if (p_Name == "")
                p_Name = MakeTrackName();

            m_Music = m_SoundBank.GetCue(p_Name);
            m_Music.Play();
        }

        public void StopPlay()
        {
            if (m_Music == null)
                return;
            if (m_Music.IsStopped)
                return;
            // AsAuthored lets the cue stop the way the sound bank defines for it, rather than
            // cutting it immediately.
            m_Music.Stop(AudioStopOptions.AsAuthored);
        }

        public void PlayTheme()
        {
            StartPlay("bg_001"); 
        }

        /// <summary>
        /// A failed cue lookup is traced and does not throw, so a missing sound does not stop the
        /// game.
        /// </summary>
        public void PlaySE(string p_Effect)
        {
            try
            {
                m_Effect = m_SoundBank.GetCue(p_Effect);
            }
            catch (Exception)
            {
                AXHelper.TraceError("could not play " + p_Effect);
            }
            if (m_Effect != null)
            {
                m_Effect.Play();
            }
        }
        
        /// <summary>
        /// Skips the call while the same effect is still playing; this keeps repeated hover or
        /// error sounds from overlapping. It only checks the last effect played.
        /// </summary>
        public void PlaySEOnce(string p_Effect)
        {
            if (m_Effect != null)
                if (m_Effect.Name == p_Effect)
                    if (m_Effect.IsPlaying)
                        return;
            PlaySE(p_Effect);
        }
        
        /// <summary>
        /// Formats a random number from AXHelper.Rand with three digits, so 7 becomes "bg_007".
        /// </summary>
        public static string MakeTrackName()
        {
            var r = AXHelper.Rand(1, AXParams.Params.SoundtracksCount);
            var t = "bg_" + r.ToString("D3");
            return t;
        }


        /// <summary>
        /// Meant to be called repeatedly: when no music is playing it starts a random soundtrack,
        /// and otherwise it does nothing.
        /// </summary>
        public void KeepPlaying()
        {
            if (m_Music != null)
                if (m_Music.IsPlaying)
                    return;
            StartPlay("");
        }
    }
    
    /// <summary>
    /// A shop tile that shows a price until bought and the title after, and buys its unlock code
    /// when the cursor clicks it with enough credits.
    /// </summary>
    public class AXShopItem : AXSprite
    {
        public int m_Price;
        public string m_Code = "";
        public string m_FirstCaption = "";
        public string m_Title = "";
        public bool m_Bought;
        private bool m_Selected;

        public AXShopItem(int p_X, int p_Y, int p_Price, string p_Code, string p_Title)
        {
            m_Position = new Vector4(p_X, p_Y, 300, 180);
            m_Price = p_Price;
            m_Code = p_Code;
            m_Title = p_Title;
            // Ownership comes from the save data, so a code unlocked earlier shows as bought;
            // UpdateUI reads it again.
            m_Bought = m_Game.m_Save.IsCodeUnlocked(m_Code);
            m_FirstCaption = "         - ??? -";
        }

        public void UpdateUI()
        {
            m_Bought = m_Game.m_Save.IsCodeUnlocked(m_Code);
        }

        public override bool LoadContent()
        {
            m_Texture = m_Game.m_ResMgr.m_BlocTexture;
            m_Sprite = m_Game.m_ResMgr.m_SpriteBatch;
            return base.LoadContent();
        }
        
        public override void Draw(GameTime p_GT)
        {
            base.Draw(p_GT);
            if (m_Bought)
            {
                DrawString(m_Title, 30, 40, new Color(40, 40, 200, 220));
            }
            else
            {
                DrawString(m_FirstCaption + "\n\n" + m_Price + " Credits", 30, 40, new Color(255, 255, 255, 200));
            }
        }
        
        /// <summary>
        /// Hover and click handling against the shared cursor, run every frame.
        /// </summary>
        public override void Update(GameTime p_GT)
        {
            if (Collide(m_Game.m_Cursor))
            {
                // m_Selected makes the highlight and select sound fire once when the cursor
                // enters, not on every frame it stays over the tile.
                if (!m_Selected)
                {
                    m_FGColor = new Color(100, 100, 200, 200);
                    AXAudio.Instance.PlaySEOnce(AXSoundEffect.MenuSelect);
                    m_Selected = true;
                }
                if (m_Game.m_Cursor.Clicking)
                {
                    if (!m_Bought)
                    {
                        // Credits are checked before the purchase, so the balance never goes below
                        // zero here. On success the cost is deducted and the code unlocked in the
                        // same frame.
                        if (m_Game.m_Save.m_Data.m_Credits >= m_Price)
                        {
                            AXAudio.Instance.PlaySE(AXSoundEffect.CashRegister);
                            m_Bought = true;
                            m_Game.m_Save.m_Data.m_Credits -= m_Price;
                            m_Game.m_Save.UnlockCode(m_Code);
                        }
                        else
                        {
                            AXAudio.Instance.PlaySEOnce(AXSoundEffect.CannotBuy);
                        }
                    }
                    // Checked after the purchase branch, so the riddle frame also opens on the
                    // click that buys it.
                    if (m_Bought && m_Code == "riddle")
                    {
                        m_Game.m_Shop.m_RiddleFrame.Show();
                    }
                }
            }
            else
            {
                //Draw in its natural state.
                if (m_Bought)
                {
                    m_FGColor = new Color(200, 200, 210);
                }
                else
                {
                    m_FGColor = new Color(20, 20, 20, 200);
                }
                // Leaving the tile clears the hover state so the next entry plays the select sound
                // again.
                m_Selected = false;
            }
            base.Update(p_GT);
        }
    }
}
