namespace MyBand
{
#if WINDOWS || XBOX || DESKTOPGL
    static class Program
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        static void Main(string[] args)
        {
            using (CGame game = new CGame())
            {
                // Stand-in pads for machines without any, when the setting asks for them.
                int iPads = Stubs.CVirtualGamePad.GetRequestedCount();
                if (iPads > 0)
                    game.Components.Add(new Stubs.CVirtualGamePad(game, iPads, true));
                game.Run();
            }
        }
    }
#endif
}
