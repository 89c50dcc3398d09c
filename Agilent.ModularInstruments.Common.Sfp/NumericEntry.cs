using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Agilent.ModularInstruments.Common.Sfp
{
    public delegate void ValueChangedDelegate(double value);

    /// <summary>
    /// A text box for one number. A typed entry is committed on Enter or on losing focus: a number
    /// within Minimum..Maximum becomes Value and raises eventValueChanged; anything else is
    /// refused and the text goes back to Value.
    /// </summary>
    public class NumericEntry : TextBox
    {
        private double mValue = 0;
        private double mMinimum = double.MinValue;
        private double mMaximum = double.MaxValue;
        private bool mAutoSendValueChange = false;
        private bool mIsCheckValueChange = false;
        private bool mPushCapNotation = false;
        private bool mSelectingOnFocus = false;

        public event ValueChangedDelegate eventValueChanged;

        public NumericEntry()
        {
            Text = mValue.ToString();
            KeyDown += NumericEntry_KeyDown;
            LostFocus += NumericEntry_LostFocus;
            GotKeyboardFocus += NumericEntry_GotKeyboardFocus;
        }

        #region Properties

        /// <summary>
        /// A value set in code raises eventValueChanged only when AutoSendValueChange is true.
        /// </summary>
        public double Value
        {
            get { return mValue; }
            set { UpdateValue(value, mAutoSendValueChange); }
        }

        public double Minimum
        {
            get { return mMinimum; }
            set { mMinimum = value; }
        }

        public double Maximum
        {
            get { return mMaximum; }
            set { mMaximum = value; }
        }

        public bool AutoSendValueChange
        {
            get { return mAutoSendValueChange; }
            set { mAutoSendValueChange = value; }
        }

        /// <summary>
        /// When true, eventValueChanged is raised only for a value that differs from the last one.
        /// </summary>
        public bool IsCheckValueChange
        {
            get { return mIsCheckValueChange; }
            set { mIsCheckValueChange = value; }
        }

        public bool PushCapNotation
        {
            get { return mPushCapNotation; }
            set { mPushCapNotation = value; }
        }

        public bool SelectingOnFocus
        {
            get { return mSelectingOnFocus; }
            set { mSelectingOnFocus = value; }
        }

        #endregion

        private void UpdateValue(double value, bool send)
        {
            // The text is rewritten only for a new value, so a refresh of the same value leaves
            // what is being typed alone.
            bool changed = (value != mValue);
            mValue = value;
            if (changed)
            {
                Text = mValue.ToString();
            }
            if (send && (changed || !mIsCheckValueChange) && eventValueChanged != null)
            {
                eventValueChanged(mValue);
            }
        }

        private void CommitText()
        {
            double typed;
            if (double.TryParse(Text, out typed) && typed >= mMinimum && typed <= mMaximum)
            {
                UpdateValue(typed, true);
            }
            else
            {
                Text = mValue.ToString();
            }
        }

        private void NumericEntry_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Enter)
            {
                CommitText();
            }
        }

        private void NumericEntry_LostFocus(object sender, RoutedEventArgs e)
        {
            CommitText();
        }

        private void NumericEntry_GotKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            if (mSelectingOnFocus)
            {
                SelectAll();
            }
        }
    }
}
