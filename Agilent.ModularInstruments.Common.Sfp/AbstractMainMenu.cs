using System.Collections.Generic;
using System.Windows.Controls;

namespace Agilent.ModularInstruments.Common.Sfp
{
    /// <summary>
    /// The menu items an instrument adds to the main window's menu bar.
    /// </summary>
    public abstract class AbstractMainMenu
    {
        protected List<MenuItem> mMainMenu = new List<MenuItem>();

        public List<MenuItem> MainMenu
        {
            get { return mMainMenu; }
        }
    }
}
