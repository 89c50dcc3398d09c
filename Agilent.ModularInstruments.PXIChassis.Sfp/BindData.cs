namespace Agilent.ModularInstruments.PXIChassis.Sfp
{
    /// <summary>
    /// The state one alarm's indicators and clear buttons share as their data context.
    /// </summary>
    public class BindData
    {
        private bool mIsEnabled = true;
        private bool mChecked = false;

        public bool IsEnabled
        {
            get { return mIsEnabled; }
            set { mIsEnabled = value; }
        }

        public bool Checked
        {
            get { return mChecked; }
            set { mChecked = value; }
        }
    }
}
