using System.Windows;

namespace Agilent.ModularInstruments.Common.Sfp
{
    /// <summary>
    /// A message box over the owner window.
    /// </summary>
    public static class InfoMessage
    {
        public enum ButtonType
        {
            OK,
            YesNo
        }

        public enum CloseAction
        {
            OK,
            Cancel
        }

        /// <summary>
        /// OK and Yes both answer CloseAction.OK.
        /// </summary>
        public static CloseAction ShowMessage(string title, string message, ButtonType buttons, Window owner)
        {
            MessageBoxButton button = (buttons == ButtonType.YesNo) ? MessageBoxButton.YesNo : MessageBoxButton.OK;
            MessageBoxResult result = MessageBox.Show(owner, message, title, button);
            return (result == MessageBoxResult.OK || result == MessageBoxResult.Yes) ? CloseAction.OK : CloseAction.Cancel;
        }
    }
}
