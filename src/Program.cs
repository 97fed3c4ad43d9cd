namespace Game
{
    static class Program
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        static void Main(string[] args)
        {
            // The using block disposes the game even if Run throws.
            using (Game game = new Game())
            {
                game.Run();
                game.Dispose();
            }
        }
    }
}
