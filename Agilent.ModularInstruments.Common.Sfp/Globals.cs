namespace Agilent.ModularInstruments.Common.Sfp
{
    public static class Globals
    {
        /// <summary>
        /// Set by the main window's constructor.
        /// </summary>
        public static WindowMain mainWindow;
    }
}
