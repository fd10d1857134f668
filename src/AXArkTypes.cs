/*
 * Shared enumerations for the game's state machine, object status, controllers, players, bricks,
 * bonuses, trophies, save flow and level kinds. None of them sets explicit values, so C# numbers
 * the members from 0 in declaration order, and inserting or reordering members changes the number
 * behind every later member.
 */
namespace ArkX
{
    public enum AXDeadZoneType
    {
        Normal,
        PushBlocIn,
        PushBlocOut
    }

    public enum AXObjectStatus
    {
        Normal,
        Regenerating,
        Broken,
        Dying,
        Dead
    }

    public enum AXPadController
    {
        Mouse,
        KeyboardArrows,
        KeyboardZSQD,
        Pad1,
        Pad1_Alt,
        Pad2,
        Pad2_Alt,
        Pad3,
        Pad3_Alt,
        Pad4,
        Pad4_Alt
    }

    public enum AXPadType
    {
        Horizontal,
        Vertical
    }

    public enum AXPlayerID
    {
        Player1,
        Player2,
        Player3,
        Player4,
        CPU_Weak,
        CPU_Medium,
        CPU_Hard,
        CPU_GodLike
    }

    public enum AXBlocBehavior
    {
        None,
        LeftRight,
        UpDown,
        SinLeftRight,
        SinUpDown,
        Circular,
        Follower,
        RandBounce,
        Falling,
        MoveToward,
        Anchored
    }

    public enum AXGameState
    {
        SplashScreen,
        TrophyRoom,
        MainMenu,
        StartSingle,
        StartMulti,
        PlayingSingle,
        PlayingMulti,
        LevelCleared,
        LevelLost,
        ResultsMulti,
        Paused,
        LoadingLevel,
        LoadingDebugLevel,
        PlayingDebugLevel,
        Exiting,
        Shop,
        Help
    }

    public enum AXBlocType
    {
        Normal,
        Unbreakable,
        Exploding,
        Warp,
        Boss,
        PushBloc,
        Drawing
    }

    public enum AXTrophy
    {
        SRankOnce,
        SRankAll,
        NiceCombo,
        GreatCombo,
        SingleOver,
        GreatLoss,
        MultiMulti,
        Jungler,
        FirstBoss,
        BossCombo,
        Capitalist
    }

    public enum AXBonusType
    {
        none,
        triple_ball,
        speed_up,
        speed_down,
        minimize_pad,
        maximize_pad,
        tape_pad,
        level_cleared,
        gun_pad,
        life_saver,
        bloc_thru_ball,
        invisible_balls,
        wizz_owner,
        wizz_others,
        minimize_others,
        invert_owner,
        invert_others,
        life_up
    }

    public enum AXSaveState
    {
        Init,
        ShowingDialog,
        ShowingSaveDialog,
        Idle,
        Saving,
        Loading
    }

    public enum AXControllerType
    {
        Pad1,
        Pad2,
        Pad3,
        Pad4,
        Mouse,
        Keyboard,
        NoOne
    }

    public enum AXLevelType
    {
        Simple,
        Battle,
        Boss,
        PushBloc
    }
}
