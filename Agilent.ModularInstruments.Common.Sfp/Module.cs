namespace Agilent.ModularInstruments.Common.Sfp
{
    /// <summary>
    /// One entry of the connection dialog's list: a found module or a saved connection.
    /// </summary>
    public class Module
    {
        private string mResourceName = "";
        private string mModel = "";

        public string ResourceName
        {
            get { return mResourceName; }
            set { mResourceName = value; }
        }

        public string Model
        {
            get { return mModel; }
            set { mModel = value; }
        }
    }
}
