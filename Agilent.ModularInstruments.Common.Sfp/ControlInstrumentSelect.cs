/*
 * Runs a WPF dialog in which the user picks instrument modules, saved logical instruments or
 * simulated models, and returns the choice as a SelectedDevices object. The caller builds the
 * dialog with a DeviceFinder and display flags, calls UpdateInstrumentList (and optionally
 * UpdateOptions) to fill it, shows it, then reads SelectedDevices() after it closes. The list box
 * is bound through DataContext to ModuleList, which rebuilds its contents from the found modules,
 * logical names and supported models each time the SelectionStyle or Simulation setter calls
 * RefreshModuleList. A list selection writes ';'-separated addresses into an editable text box,
 * and the OK handler parses that text, not the list, into addresses and models.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Reflection;
using Help = System.Windows.Forms.Help;
using HelpNavigator = System.Windows.Forms.HelpNavigator;


namespace Agilent.ModularInstruments.Common.Sfp
{
    /// <summary>
    /// Interaction logic for ControlInstrumentSelect.xaml
    /// </summary>
    public partial class ControlInstrumentSelect : BaseDialog
    {
        #region
        /// <summary>
        /// Source of the module and logical-name lists; UpdateInstrumentList calls Find on it
        /// before reading them.
        /// </summary>
        private DeviceFinder mInstrFinder;
        /// <summary>
        /// Result object handed back by SelectedDevices(); it starts cancelled and only the OK
        /// handler sets IsCancelled to false.
        /// </summary>
        private SelectedDevices mUserSelectedDevices = new SelectedDevices();

        private bool mAllowMultiSelect;
        private SelectionStyleEnum mSelectionStyle;
        private bool mSimulation;
        /// <summary>
        /// Both lists are taken from the finder in UpdateInstrumentList; ModuleList and the OK
        /// handler read them.
        /// </summary>
        private List<Module> mAllModules = new List<Module>();
        private List<Module> mAllLogicalNames = new List<Module>();
        /// <summary>
        /// Models the caller can simulate; in simulation each one becomes a list entry whose
        /// ResourceName is the model name.
        /// </summary>
        private List<string> mSupportedModels = new List<string>();
        /// <summary>
        /// Set to the first supported model, and used as the model when OK is pressed with an empty
        /// selection text.
        /// </summary>
        private string mSelectedModel = "";
        private bool mShowDevicesInSimulation;
        private bool mShowLogicalInstruments;

        bool mShowAdvanced;
        string mHelpPath;

        /// <summary>
        /// Only stores settings and adjusts visibility; the list stays empty until
        /// UpdateInstrumentList loads the finder's results.
        /// </summary>
        public ControlInstrumentSelect(DeviceFinder theInstrFinder, bool supportsMultiDevices, bool showDevicesInSimulation, bool showLogicalInstruments, bool showAdvanced, string helpPath)
        {
            InitializeComponent();
            comboBoxMode.ItemsSource = Enum.GetValues(typeof(SelectionStyleEnum));
            mHelpPath = helpPath;
            mInstrFinder = theInstrFinder;
            mAllowMultiSelect = supportsMultiDevices;
            mShowDevicesInSimulation = showDevicesInSimulation;
            mShowLogicalInstruments = showLogicalInstruments;
            mShowAdvanced = showAdvanced;
            // Binding to the dialog itself lets the XAML reach ModuleList and the other public
            // properties.
            this.DataContext = this;
            buttonHelp.Visibility = (string.IsNullOrEmpty(helpPath)) ? Visibility.Collapsed : Visibility.Visible;

            // Without logical instruments the mode chooser is hidden, and UpdateInstrumentList
            // then fixes the style to Modules.
            if (mShowLogicalInstruments == false)
            {
                comboBoxMode.Visibility = Visibility.Collapsed;
                LabelShowSelection.Content = "Modules:";
            }

            if (mShowAdvanced == false)
            {
                AdvancedExpander.Visibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Fills the advanced options text and opens the expander when there is something to show;
        /// options must not be null, as its Length is read.
        /// </summary>
        public void UpdateOptions(string options)
        {
            TextBoxAdvancedOptions.Text = options;
            if (options.Length > 0)
            {
                AdvancedExpander.IsExpanded = true;
            }
        }

        public void UpdateInstrumentList(List<string> models, List<string> currentAddr, bool simulation)
        {
            mSupportedModels = models;
            // The field is set directly, so nothing is refreshed here; the SelectionStyle
            // assignment below refreshes once the new lists are in place.
            mSimulation = simulation;
            if (models.Count > 0)
            {
                mSelectedModel = models[0];
            }

            try
            {
                mInstrFinder.Find(models);

                mAllModules = mInstrFinder.Modules;
                mAllLogicalNames = mInstrFinder.LogicalNames;
                int numAddrs = currentAddr.Count;
                if (numAddrs == 1)
                {
                    foreach (Module mod in mAllLogicalNames)
                        if (mod.ResourceName.Equals(currentAddr[0], StringComparison.InvariantCultureIgnoreCase))
                        {
                            // if found, nothing more to do
                            break;
                        }
                }


								// Assigning SelectionStyle rebuilds the bound list from the new
								// lists; setting the combo box afterwards fires
								// comboBoxMode_SelectionChanged, which assigns the same style
								// again.
								if (mShowLogicalInstruments == true)
								{
									SelectionStyle = SelectionStyleEnum.Modules_and_Instruments;
								}
								else
								{
									SelectionStyle = SelectionStyleEnum.Modules;
								}
								comboBoxMode.SelectedItem = SelectionStyle;


                // determine whether current string (if any) matches list of instruments and if so, select that item
                bool foundMatch;
                // Preselection happens only if every address in currentAddr matches,
                // case-sensitively, a ResourceName in ModuleList. For example, with ModuleList
                // holding A and B, {A, B} is selected but {A, C} selects nothing. An empty
                // currentAddr passes this check but matches nothing below.
                bool canSelect = true;
                foreach (string addr in currentAddr)
                {
                    foundMatch = false;
                    foreach (Module mod in ModuleList)
                        if (addr == mod.ResourceName)
                        {
                            foundMatch = true;
                        }
                    if (!foundMatch)
                        canSelect = false;
                }
                if (canSelect)

                    foreach (Module mod in ModuleList)
                    {
                        string rsrc = mod.ResourceName;
                        if (currentAddr.Contains(rsrc))
                        {
                            // With several addresses and multi-selection, each match is added to
                            // the selection. Otherwise the first match is selected and the search stops.
                            if (numAddrs > 1 && mAllowMultiSelect)
                            {
                                listBoxInstrs.SelectedItems.Add(mod);
                            }
                            else
                            {
                                listBoxInstrs.SelectedItem = mod;
                                break;
                            }
                        }
                    }
                    
                // Overwrites whatever the selection events wrote, so the text box shows all
                // current addresses even when none could be selected in the list.
                setTextBoxSelectedModules(currentAddr);


            }
            catch (Exception exc)
            {
                ErrorReporter.ReportError("UpdateInstrumentList() failed.", exc);

            }
        }

        private void buttonHelp_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                char[] delimiterChars = { ',', ';' };
                // Only the first ',' or ';' splits: "file.chm;topic.htm" opens that topic in that
                // file, while "a;b;c" gives file "a" and topic "b;c".
                string[] strs = mHelpPath.Split(delimiterChars, 2);
                if (strs.Length == 1)
                {
                    Help.ShowHelp(null, (strs[0]));
                }
                else if (strs.Length == 2)
                {
                    Help.ShowHelp(null, (strs[0]), HelpNavigator.Topic, (strs[1]));
                }

            }
            catch (Exception ex)
            {
                ErrorReporter.ReportError("Unexpected exception: " + (MethodBase.GetCurrentMethod()), ex);
            }

        }

        /// <summary>
        /// Builds the result from the text box, so hand-typed addresses are accepted as well as
        /// list picks.
        /// </summary>
        private void buttonOK_Click(object sender, RoutedEventArgs e)
        {

            mUserSelectedDevices.Options = TextBoxAdvancedOptions.Text;
            string moduleText = TextBoxSelectedModules.Text;
            string[] modules = { "" };
            int numMods = 0;

            // get list of selections
            try
            {
                // remove newlines & carriage returns
                moduleText = moduleText.Replace("\r", "");
                moduleText = moduleText.Replace("\n", "");
                // Entries are separated by ';' and trimmed. For example, "a; b;" gives three
                // entries, "a", "b" and the last one empty, and an empty entry is still added as an address.
                modules = moduleText.Trim().Split(';', StringSplitOptions.TrimEntries);
            }
            catch { }
            // At most 20 entries are taken; any further entries are ignored.
            numMods = modules.Length;
            if (numMods > 20)
                numMods = 20;

            // Extract the returned devices
            try
            {
                // The test uses the text after newline removal but before trimming, so
                // whitespace-only text takes the else branch with a single empty entry.
                if (moduleText.Length == 0)
                {
                    // An empty text means simulating the default model with no addresses, whatever
                    // the Simulation setting is.
                    mUserSelectedDevices.Clear();
                    mUserSelectedDevices.Simulation = true;
                    mUserSelectedDevices.Model.Add(mSelectedModel);
                }
                else
                {
                    mUserSelectedDevices.Clear();
                    mUserSelectedDevices.Simulation = Simulation;
                    for (int i=0; i<numMods;i++)
                    {
                        mUserSelectedDevices.Add(modules[i]);
                        if (Simulation && mAllModules.Concat(mAllLogicalNames).All(mod => mod.ResourceName != modules[i]))
                        {
                            // In simulation an entry that is no found module or saved instrument is
                            // taken as the model name, matching the simulated list entries, whose
                            // ResourceName is the model.
                            mUserSelectedDevices.Model.Add(modules[i]);
                        }
                        else
                        {
                            // find this module name within list of all modules
                            // to locate mode model
                            string modelName = "";
                            // A name not found among mAllModules, such as a saved instrument's
                            // name, gets an empty model, so each address still gets one model
                            // entry at the same index.
                            foreach (Module mod in mAllModules)
                            {
                                if (mod.ResourceName.CompareTo(modules[i]) == 0)
                                {
                                    modelName = mod.Model;
                                    break;
                                }
                            }
                            mUserSelectedDevices.Model.Add(modelName);
                        }
                    }
                }

                // Reached only if no exception was thrown; the catch below marks the result
                // cancelled and drops the addresses.
                mUserSelectedDevices.IsCancelled = false;
            }
            catch (Exception exc)
            {
                ErrorReporter.ReportError("Unexpected exception: " + (MethodBase.GetCurrentMethod()), exc);
                mUserSelectedDevices.IsCancelled = true;
                mUserSelectedDevices.Clear();

            }

            this.Close();
        }

        /// <summary>
        /// Clear empties only the addresses; Model and Options keep any earlier values, and
        /// IsCancelled tells the caller to ignore them.
        /// </summary>
        private void buttonCancel_Click(object sender, RoutedEventArgs e)
        {
            mUserSelectedDevices.Clear();
            mUserSelectedDevices.IsCancelled = true;
            this.Close();
        }

        /// <summary>
        /// Returns the dialog's own result object rather than a copy, so it reflects the last
        /// button pressed.
        /// </summary>
        public SelectedDevices SelectedDevices()
        {
            return mUserSelectedDevices;
        }

        /// <summary>
        ///  The tricky part is figuring out how to combine mAllModules, mAllLogicalNames, and mSupportedModels, depending on the following conditions:
        ///  SelectionStyle (Modules, Instruments, or both)
        ///  Simulation
        ///  ShowDevicesInSimulation
        ///  ShowLogicalInstruments
        /// </summary>
        public List<Module> ModuleList
        {
            // Builds a new list on each read, except that Saved_Instruments returns
            // mAllLogicalNames and the non-simulated Modules case returns mAllModules itself. When
            // logical names are included they come first. For example, simulating with supported
            // models M1 and M2, devices hidden and one saved instrument L, Modules_and_Instruments
            // gives L, M1, M2.
            get
            {
                if (mSelectionStyle == SelectionStyleEnum.Saved_Instruments)
                {
                    return mAllLogicalNames;
                }
                List<Module> mods = new List<Module>();
                if (mSimulation)
                {
                    if (mShowDevicesInSimulation)
                    {
                        mods.AddRange(mAllModules);
                    }
                    // add simulation devices too
                    foreach (string model in mSupportedModels)
                    {
                        // Placeholder entries carry only the model name as ResourceName; the OK
                        // handler relies on this to take unmatched names as models.
                        Module m = new Module();
                        m.ResourceName = model;
                        mods.Add(m);
                    }
                }
                else
                {
                    // not simulating.
                    mods = mAllModules;
                }

                if (mSelectionStyle != SelectionStyleEnum.Modules)
                {
                  List<Module> mods1 = new List<Module>();
                  mods1.AddRange(mAllLogicalNames);
                  mods1.AddRange(mods);
                    return mods1;
                }
                else
                {
                return mods;
                }
            }
        }

        private void RefreshModuleList()
        {
            // UpdateTarget re-reads ModuleList through the binding, which is how changes to the
            // style, the simulation flag or the lists reach the list box.
            listBoxInstrs.GetBindingExpression(ItemsControl.ItemsSourceProperty).UpdateTarget();

            // check to see if anything is currently selected.
            // If not, clear display
            if (listBoxInstrs.SelectedItems.Count == 0)
            {
                TextBoxSelectedModules.Text = "";
            }
        }

        public List<string> SupportedModels
        {
            get { return mSupportedModels; }
        }

        public string SelectedModel
        {
            get { return mSelectedModel; }
            set { mSelectedModel = value; }
        }
        public bool Simulation
        {
            get { return mSimulation; }
            // Switching simulation changes the entries ModuleList yields and the OK button's
            // caption, so both are refreshed.
            set
            {
                mSimulation = value;
                RefreshModuleList();
                SetOkButton();
            }
        }
        public SelectionStyleEnum SelectionStyle
        {
            get { return mSelectionStyle; }
            set
            {
                mSelectionStyle = value;
                // Selection mode follows only the multi-select flag, not the chosen style.
                if (mAllowMultiSelect)
                {
                    listBoxInstrs.SelectionMode = SelectionMode.Multiple;
                }
                else
                {
                    listBoxInstrs.SelectionMode = SelectionMode.Single;
                }

                labelSelected.Content = "Selected Instrument:";
                switch (value)
                {
                    case SelectionStyleEnum.Modules:
                        labelFound.Content = "Modules:";
                        break;
                    case SelectionStyleEnum.Saved_Instruments:
                        labelFound.Content = "Instruments:";
                        break;
                    case SelectionStyleEnum.Modules_and_Instruments:
                        labelFound.Content = "Modules and Instruments:";
                        break;
                    default:
                        break;
                }

                RefreshModuleList();
                SetOkButton();
            }
        }

        /// <summary>
        /// Mirrors the list selection into the result's addresses and into the text box.
        /// </summary>
        private void UpdateSelectedList()
        {

            // update string of instruments in case the list box changed
            mUserSelectedDevices.Clear();
            List<string> moduleList = new List<string>();
            int numSelected = listBoxInstrs.SelectedItems.Count;

            try
            {
                foreach (Object mod in listBoxInstrs.SelectedItems)
                {
                    mUserSelectedDevices.Add(((Module)mod).ResourceName);
                    moduleList.Add(((Module)mod).ResourceName);
                }
            }
            catch (Exception exc)
            {
                ErrorReporter.ReportError("Unexpected exception: " + (MethodBase.GetCurrentMethod()), exc);
                mUserSelectedDevices.IsCancelled = true;
                mUserSelectedDevices.Clear();

            }

            // With nothing selected the text box is left alone, so deselecting all items keeps
            // typed or earlier text.
            if (numSelected > 0)
            {
                setTextBoxSelectedModules(moduleList);
            }
        }

 
       
        /// <summary>
        /// Entries are joined with ';', the same separator the OK handler splits on.
        /// </summary>
        private void setTextBoxSelectedModules(List<string> moduleList)
            {
                TextBoxSelectedModules.Text = String.Join(";", moduleList.ToArray());
            }
    

        private void comboBoxMode_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The cast holds because the constructor fills the combo box with SelectionStyleEnum
            // values.
            SelectionStyle = (SelectionStyleEnum)comboBoxMode.SelectedItem;
        }

        private void listBoxInstrs_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            UpdateSelectedList();
            SetOkButton();

        }
        /// <summary>
        /// OK is enabled by a list selection or by any text in the box, since the OK handler reads
        /// the text.
        /// </summary>
        private void SetOkButton()
        {
            int numSelected;
            if (listBoxInstrs.SelectionMode == SelectionMode.Single)
            {
                // In single mode SelectedIndex is checked; it is -1 when nothing is selected.
                numSelected = (listBoxInstrs.SelectedIndex < 0) ? 0 : 1;
            }
            else
            {
                numSelected = listBoxInstrs.SelectedItems.Count;
            }

            if ((numSelected > 0) || (TextBoxSelectedModules.Text.Length > 0))
            {
                buttonOK.IsEnabled = true;
            }
            else
            {
                buttonOK.IsEnabled = false;
            }
            buttonOK.Content = Simulation ? "Simulate" : "Connect";

        }
        private void TextBoxSelectedModules_PreviewKeyDown(object sender, KeyEventArgs e)
        {

        }

        private void TextBoxSelectedModules_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Typing addresses by hand enables OK without a list selection.
            SetOkButton();
        }

        protected override void BaseDialog_ContentRendered(Object sender, EventArgs e)
        {
            SizeToContent = System.Windows.SizeToContent.WidthAndHeight;                        
        }
    }



    /// <summary>
    /// Result of the dialog: addresses, the model for each, the simulation flag, the cancel flag
    /// and the advanced options text.
    /// </summary>
    public class SelectedDevices
    {
        private List<string> address;
        private bool simulation;
        private bool cancel;
        private List<string> model;
        private string options;

        public SelectedDevices()
        {
            simulation = false;
            // Starts cancelled, so a dialog closed without pressing OK reports cancellation.
            cancel = true;
            model = new List<string>();
            address = new List<string>();
            options = "";
        }

        /// <summary>
        /// Empties only the address list; models, options and flags are left as they are.
        /// </summary>
        public void Clear()
        {
            address.Clear();
        }

        public void Add(string device)
        {
            address.Add(device);
        }

        public bool Simulation
        {
            get { return simulation; }
            set { simulation = value; }
        }

        public bool IsCancelled
        {
            get { return cancel; }
            set { cancel = value; }
        }

        public List<string> Address
        {
            get { return address; }
            set { address = value; }
        }

        public List<string> Model
        {
            get { return model; }
            set { model = value; }
        }

        public string Options
        {
            get { return options; }
            set { options = value; }
        }

    }
    #endregion
}
