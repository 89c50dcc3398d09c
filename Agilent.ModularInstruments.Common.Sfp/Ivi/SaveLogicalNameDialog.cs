/*
 * Specializes the shared logical-name dialog for writing an entry to the IVI configuration store.
 * Unlike the delete variant, the name and description stay editable, so a new name can be typed or
 * an existing one picked. Confirm prompts only when the entered name already appears in the
 * store's LogicalNameItems, asking whether to replace it.
 */
namespace Agilent.ModularInstruments.Common.Sfp.Ivi
{
    public class SaveLogicalNameDialog : LogicalNameDialog
    {
        #region Construction

        public SaveLogicalNameDialog(AgilentIviConfigStore configStore)
            : this(configStore, "Save Instrument Connection",
                   "Enter the name and description of the Instrument Connection to save in the IVI Configuration Store or select a current configuration to replace.")
        {
        }

        public SaveLogicalNameDialog(AgilentIviConfigStore configStore, string title, string prompt)
            : base(configStore)
        {
            Title = title;

            OkButton.Content = "Save";
            InstructionsTextBlock.Text = prompt;
        }

        #endregion

        #region Overrides

        /// <summary>
        /// Membership is tested with Contains on the store's list, so name matching follows that
        /// collection's equality rules.
        /// </summary>
        protected override bool Confirm()
        {
            // Ask to confirm that the caller wants to overwrite an existing logical name
            if (mConfigStore.LogicalNameItems.Contains(LogicalName))
            {
                var message = string.Format("Are you sure you want to replace '{0}'?", LogicalName);
                // True only when the Yes/No message closes with the OK action; otherwise the
                // replace is declined.
                return (InfoMessage.CloseAction.OK == InfoMessage.ShowMessage
                    ("Confirm Delete", message, InfoMessage.ButtonType.YesNo, this));
            }
            // A name not yet in the store needs no confirmation, so new entries pass straight
            // through.
            return true;
        }

        #endregion
    }
}
