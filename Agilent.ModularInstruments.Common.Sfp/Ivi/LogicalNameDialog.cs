/*
 * Shared UI for picking a named instrument connection from the configuration store, built entirely
 * in code. Subclasses supply Confirm, and callers read LogicalName and Description after
 * ShowDialog returns true. The name combo box is editable, so the user can either pick a stored
 * name, which fills in its stored description, or type a new one.
 */
using System.Windows;
using System.Windows.Controls;

namespace Agilent.ModularInstruments.Common.Sfp.Ivi
{
    /// <summary>
    /// Base of the dialogs that pick a logical name from the configuration store. OK closes the
    /// dialog with a true result only when a name is given and Confirm agrees.
    /// </summary>
    public abstract class LogicalNameDialog : BaseDialog
    {
        protected AgilentIviConfigStore mConfigStore;
        protected Button OkButton = new Button();
        protected TextBlock InstructionsTextBlock = new TextBlock();
        protected TextBox DescriptionTextBox = new TextBox();
        protected ComboBox LogicalNameComboBox = new ComboBox();

        protected LogicalNameDialog(AgilentIviConfigStore configStore)
        {
            mConfigStore = configStore;

            InstructionsTextBlock.TextWrapping = TextWrapping.Wrap;
            InstructionsTextBlock.MaxWidth = 360;
            // Editable lets a name that is not yet in the store be typed, while ItemsSource lists
            // the stored names.
            LogicalNameComboBox.IsEditable = true;
            LogicalNameComboBox.ItemsSource = mConfigStore.LogicalNameItems;
            LogicalNameComboBox.SelectionChanged += LogicalNameComboBox_SelectionChanged;

            OkButton.Content = "OK";
            // IsDefault makes Enter act as OK. IsCancel on the Cancel button makes Escape close
            // the dialog with a false result without running Confirm.
            OkButton.IsDefault = true;
            OkButton.MinWidth = 75;
            OkButton.Click += OkButton_Click;
            Button cancelButton = new Button();
            cancelButton.Content = "Cancel";
            cancelButton.IsCancel = true;
            cancelButton.MinWidth = 75;
            cancelButton.Margin = new Thickness(4, 0, 0, 0);

            StackPanel buttons = new StackPanel();
            buttons.Orientation = Orientation.Horizontal;
            buttons.HorizontalAlignment = HorizontalAlignment.Right;
            buttons.Margin = new Thickness(0, 8, 0, 0);
            buttons.Children.Add(OkButton);
            buttons.Children.Add(cancelButton);

            StackPanel panel = new StackPanel();
            panel.Margin = new Thickness(8);
            panel.Children.Add(InstructionsTextBlock);
            panel.Children.Add(new Label() { Content = "Name:" });
            panel.Children.Add(LogicalNameComboBox);
            panel.Children.Add(new Label() { Content = "Description:" });
            panel.Children.Add(DescriptionTextBox);
            panel.Children.Add(buttons);
            Content = panel;
        }

        public string LogicalName
        {
            // The text is trimmed, so a name of only spaces counts as empty in OkButton_Click.
            get { return LogicalNameComboBox.Text.Trim(); }
        }

        public string Description
        {
            get { return DescriptionTextBox.Text; }
        }

        /// <summary>
        /// Asked on OK: true to go on.
        /// </summary>
        protected abstract bool Confirm();

        private void LogicalNameComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // SelectedItem is null when the typed text matches no item, so typing leaves the
            // description as it is. The cast assumes the store's items are strings.
            if (LogicalNameComboBox.SelectedItem != null)
            {
                DescriptionTextBox.Text = mConfigStore.GetDescription((string)LogicalNameComboBox.SelectedItem);
            }
        }

        private void OkButton_Click(object sender, RoutedEventArgs e)
        {
            if (LogicalName.Length == 0)
            {
                // The dialog stays open so that a name can still be entered.
                InfoMessage.ShowMessage(Title, "Enter the name of the Instrument Connection.", InfoMessage.ButtonType.OK, this);
                return;
            }
            if (Confirm())
            {
                // Setting DialogResult closes the modal dialog. When Confirm returns false, the
                // dialog stays open instead.
                DialogResult = true;
            }
        }
    }
}
