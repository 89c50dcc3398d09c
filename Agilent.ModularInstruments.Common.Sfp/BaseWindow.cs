/*
 * Gives windows a public method to set their title from code.
 */
using System.Windows;

namespace Agilent.ModularInstruments.Common.Sfp
{
    public class BaseWindow : Window
    {
        public void SetTitle(string title)
        {
            Title = title;
        }
    }
}
