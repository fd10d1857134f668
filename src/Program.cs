namespace ArkX
{
    /// <summary>
    /// The main class.
    /// </summary>
    static class Program
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        static void Main( string[] args )
        {
            // The working folder and trace are set up before the game loads content or logs
            // anything.
            AXHelper.SetCWD();
            AXHelper.StartTrace();
            using ( AXGame game = new AXGame() )
            {
                // An optional first argument names the level to start with.
                if ( args.Length > 0 )
                    game.StartLevel = args[0];
                game.Run();
            }
        }
    }

}
