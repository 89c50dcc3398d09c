/*
 * An abstract base for an instrument wrapper: subclasses supply the IInstr driver and descriptive
 * help and support details, while this class forwards open, close, reset, error, and self-test
 * calls to the driver. These calls catch exceptions and pass them to ErrorReporter instead of
 * rethrowing, except Open, which returns its exception through an out parameter. Open records the
 * simulation flag, initializes the driver, and then reads the model, serial number, revisions,
 * prefix, and supported models into fields returned by the info properties. The status setters
 * write through to Globals.mainWindow, and a CommandHistory created in the constructor logs driver
 * calls.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using Agilent.ModularInstruments.Common.Sfp.Properties;

namespace Agilent.ModularInstruments.Common.Sfp
{
    public abstract class CommonInstrument: IStatus
    {
        /// <summary>
        /// Created in the constructor with this instance as owner; AddCall wraps its parameter
        /// string in a one-element array before logging.
        /// </summary>
        protected CommandHistory mCommandLog;

        public abstract int MaxHistoryBufferSize { get; }
        private bool mSimulationMode = false;

        abstract public bool DoStartInstr();

        #region Abstract methods

        abstract public string Description { get; }
        abstract public string HelpDirectory { get; }
        abstract public string HelpFile { get; }
        abstract public string DriverHelpDirectory { get; }
        abstract public string DriverHelpFile { get; }
        abstract public string SupportSite { get; }

        abstract public bool IsMultiDevicesSupported { get; }

        /// <summary>
        /// Stays null until GetInstrumentInfo reads the supported models, unless a caller assigns
        /// it through SupportedModels.
        /// </summary>
        private List<string> _supportedModels = null; 
        abstract public IInstr Driver { get; }
        #endregion
        #region methods

        public CommonInstrument()
        {
            mCommandLog = new CommandHistory(this);
        }
        
        public void AddCall(string driverCall, string driverParams)
        {
            mCommandLog.AddComCall(driverCall, new Object[] { driverParams });
        }
        public string GetHistory()
        {
            return mCommandLog.History;
        }
        public void ClearHistory()
        {
            mCommandLog.Clear();
        }
        #endregion

        #region Status in main window

        /// <summary>
        /// Write-only; each assignment goes straight to the main window's status text.
        /// </summary>
        public string InstrumentStatus
        {
            set
            {
                Globals.mainWindow.InstrumentStatus = value;
            }
        }

        public bool ErrorStatus
        {
            set
            {
                Globals.mainWindow.ErrorStatus = value;
            }
        }
        #endregion


        #region IStatus  members
        /// <summary>
        /// Reachable only through IStatus; its value comes from the flag passed to the latest Open.
        /// </summary>
        bool IStatus.SimulationMode
        {
            get
            {
                return mSimulationMode;
            }
        }
        #endregion

        #region instrument info from Driver

        /// <summary>
        /// Open calls this even when initialization failed; if one driver read throws, the fields
        /// assigned before it keep their new values and the rest keep their old ones.
        /// </summary>
        void GetInstrumentInfo()
        {
            try
            {
                _driverRevision = Driver.DriverRev;
                _modelNumber = Driver.InstrumentModel;
                _cDriverPrefix = Driver.Id;
                _hwRevision = Driver.HwRev;
                // The list is split on ';', so "A;B" gives two entries, and an empty string gives
                // one empty entry.
                _supportedModels = new List<string>(Driver.SupportedModels.Split(';'));
                _serialNumber = Driver.SerialNumber;
                
            }
            catch (Exception ex)
            {
                ErrorReporter.ReportError("Unexpected exception: " + MethodInfo.GetCurrentMethod(), ex);
            }
        }
        #endregion

        #region Instrument Info members
    
        string _modelNumber = "";
        public string ModelNumber
        {
            get { return _modelNumber; }
        }

        string _cDriverPrefix = "";
        /// <summary>
        /// Open overwrites this value from Driver.Id, so a value set beforehand does not survive a
        /// successful info read.
        /// </summary>
        public string cDriverPrefix
        {
            get { return _cDriverPrefix; }
            set { _cDriverPrefix = value; }
        }

        string _driverRevision = "";
        string _hwRevision = "";
        string _serialNumber = "";
        public string SerialNumber
        {
            get { return _serialNumber; }
        }

        string _otherAboutInfo = "";
        public string OtherAboutInfo
        {
            get { return _otherAboutInfo; }
            set { _otherAboutInfo = value; }
        }

        string _copyright = "©Agilent Technologies, Inc. 2010";

        public string DriverRevision
        {
            get { return _driverRevision; }
            set { _driverRevision = value; }
        }

        public string HwRevision
        {
            get { return _hwRevision; }
        }

        public string Copyright
        {
            get { return _copyright; }
            set { _copyright = value; }
        }

        public List<string> SupportedModels
        {
            get { return _supportedModels; }
            set { _supportedModels = value; }
        }
        #endregion

        #region utility methods

        /// <summary>
        /// Joins with ';', so {"a","b"} gives "a;b"; a null array throws inside Join and gives "".
        /// </summary>
        public static string GetAddressList(string[] addresses)
        {
            try
            {
                return string.Join(";", addresses);
            }
            catch
            {
                return "";
            }

        }
        /// <summary>
        /// A null input throws on Split and leaves the default one-element array holding an empty
        /// string; this ';' format is separate from the ',' join that Open uses for
        /// Driver.Initialize.
        /// </summary>
        public static string[] GetAddressArray(string addresses)
        {
            string[] result = new string[] { "" };
            try
            {
                result = addresses.Split(';');
            }
            catch
            {
            }
            return result;
        }
  
        #endregion


        /// <summary>
        /// Reads through mMenu, so it throws if a subclass has not assigned mMenu first.
        /// </summary>
        public List<MenuItem> MainMenu 
        {
            get { return mMenu.MainMenu; }
        }

        #region Open & close
        virtual public void StartDriver()
        {
            try
            {
                Driver.Start();
            }
            catch (Exception ex)
            {
                ErrorReporter.ReportError("Unexpected exception: " + MethodBase.GetCurrentMethod(), ex);
            }
        }

        public AbstractMainMenu mMenu;
        abstract public void Refresh();
        // the responder for the context menu of any control. The MenuItem comes as an object: an
        // override naming MenuItem keeps the instrument's class from loading where WPF has no runtime.
        abstract public bool MenuHandler(object selectedItem);


    virtual public bool Open(string[] address, 
           bool simulation, string[] simulationModels, string options, out Exception error)
        {
            // Stored before the call so IStatus.SimulationMode reports the requested mode even if
            // initialization throws.
            mSimulationMode = simulation;
            bool res;
            try
            {
                // The address parts are joined with ',' into one resource string for the driver.
                res = Driver.Initialize(String.Join(",", address), true, false, mSimulationMode, simulationModels,options);
                error = null;
            }
            catch (Exception ex)
            {
                error = ex;
                res = false;
            }
            // Runs whether or not initialization succeeded, so the info fields are refreshed on
            // every Open.
            GetInstrumentInfo();
            return res;
        }

    public virtual bool ShowDevicesInSimulationEnabled
    {
        get { return false; }//by default this option is not support.
    }

    public virtual bool ShowLogicalInstruments
    {
        get { return false; }//by default does not have actual or logical instruments
    }

    public virtual bool ShowAdvanceOptionsForConnection
    {
        get { return false; }//by default advance options for connections are disabled
        //should be overloaded by drivers only IF advanced options needed
    }

    public virtual string QuickStartHelpPath
    {
        get { return string.Empty; }
    }

        /// <summary>
        /// Closes the driver only if nothing has cancelled the close yet, so handlers that may
        /// cancel need to run before this one.
        /// </summary>
        virtual public void ApplicationClosing(CancelEventArgs cancelArgs)
        {
            if (!cancelArgs.Cancel)
            {//if we are actually going to close Ivi, not ask again
                CloseInstr();
            }
        }

    virtual public void CloseInstr()
        {
            try
            {
                Driver.Close();
            }
            catch (Exception ex)
            {
                ErrorReporter.ReportError("Unexpected exception: " + MethodBase.GetCurrentMethod(), ex);
            }
        }
        #endregion

        #region other methods
        /// <summary>
        /// Errors and status are cleared only after Reset returns; if it throws, both stay
        /// unchanged and the exception is reported.
        /// </summary>
        virtual public void ResetInstr()
        {
            try
            {
                Driver.Reset();
                ErrorReporter.ClearErrors();
                this.InstrumentStatus = Resources.WindowMainStatusReset;
            }
            catch (Exception ex)
            {
                ErrorReporter.ReportError("Unexpected exception: " + MethodBase.GetCurrentMethod(), ex);
            }
        }

        /// <summary>
        /// The driver fills the ref arguments; with a count of 3, the error flag is set and the
        /// status shows errorMessage[0], while a count of 0 clears the status to empty.
        /// </summary>
        virtual public void GetErrors(ref int count, ref int[] errorNumber, ref string[] errorMessage)
        {
            try
            {
                Driver.GetErrors(ref count, ref errorNumber, ref errorMessage);
                this.ErrorStatus = (count > 0);
                InstrumentStatus = (count == 0) ? "" : errorMessage[0];
            }
            catch (Exception ex)
            {
                ErrorReporter.ReportError("Unexpected exception: " + MethodBase.GetCurrentMethod(), ex);
            }
        }

    /// <summary>
    /// If the driver throws, result and message keep the values the caller passed in.
    /// </summary>
    virtual public void SelfTest(ref int result, ref string message)
    {
      try
      {
        Driver.SelfTest(ref result, ref message);
      }
      catch (Exception ex)
      {
        ErrorReporter.ReportError("Unexpected exception: " + MethodBase.GetCurrentMethod(), ex);
      }
    }

        #endregion
    }
}
