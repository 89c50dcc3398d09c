/*
 * Specializes the shared logical-name dialog for removing an entry from the IVI configuration
 * store. The short constructor supplies a default title and prompt to the full one, which relabels
 * the OK button and locks the name and description fields. Confirm then asks the user to approve
 * the selected name with a Yes/No message.
 */
namespace Agilent.ModularInstruments.Common.Sfp.Ivi
{
    public class DeleteLogicalNameDialog : LogicalNameDialog
    {
        #region Construction

        public DeleteLogicalNameDialog(AgilentIviConfigStore configStore)
            : this(configStore, "Delete Instrument Connection",
                   "Select the name of the Instrument Connection to delete from the IVI Configuration Store.")
        {
        }

        public DeleteLogicalNameDialog(AgilentIviConfigStore configStore, string title, string prompt)
            : base(configStore)
        {
            Title = title;

            OkButton.Content = "Delete";
            InstructionsTextBlock.Text = prompt;

            // The description is read-only and the combo box is not editable, so only a name
            // already listed can be chosen.
            DescriptionTextBox.IsReadOnly = true;
            LogicalNameComboBox.IsEditable = false;
        }

        #endregion

        #region Overrides

        protected override bool Confirm()
        {
            // Ask to confirm that the caller wants to delete the connection
            var message = string.Format("Are you sure you want to delete '{0}'?", LogicalName);
            // True only when ShowMessage reports the OK close action; any other result returns
            // false.
            return (InfoMessage.CloseAction.OK == InfoMessage.ShowMessage
                ("Confirm Delete", message, InfoMessage.ButtonType.YesNo, this));
        }

        #endregion
    }
}
