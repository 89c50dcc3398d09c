/*
 * A WPF dialog base window that opens centred on its owner and first sizes itself to its content,
 * then switches to manual sizing once the content has rendered, so later user resizing holds. The
 * DockPanel constructor instead starts in manual mode and sets the window size from the panel's
 * minimum height and width, adding a fixed title bar allowance to the height. On closing, it first
 * runs the overridable WindowClosing hook and then detaches the child from the logical tree,
 * logging any exception from either step instead of letting it escape.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace Agilent.ModularInstruments.Common.Sfp
{
    public class BaseDialog : BaseWindow
    {
        UIElement mChild = null;

        /// <summary>
        /// Initialize applies this value, so a dialog built with the parameterless constructor
        /// starts with WidthAndHeight sizing.
        /// </summary>
        SizeToContent mDesiredSizeToContent = SizeToContent.WidthAndHeight;

        public BaseDialog()
        {
            Initialize();
        }

        public BaseDialog(DockPanel child)
        {
            Initialize();
            // Set after Initialize so content sizing does not override the explicit Height and
            // Width that AddChild assigns next.
            SizeToContent   = SizeToContent.Manual;
            AddChild(child, child.MinHeight, child.MinWidth);
        }
        void Initialize()
        {
            WindowStartupLocation = System.Windows.WindowStartupLocation.CenterOwner;
            SizeToContent = mDesiredSizeToContent;

            Closing += new CancelEventHandler(window_Closing);
            ContentRendered += new EventHandler(BaseDialog_ContentRendered);
            // If the icon resource cannot be loaded, the exception is swallowed and the window
            // keeps its default icon.
            try
            {
                Uri iconUri = new Uri("pack://application:,,,/commonSFP;component/images/spark16.ico", UriKind.RelativeOrAbsolute);
                ImageSource iconSource = BitmapFrame.Create(iconUri);
                Icon = iconSource;
            }
            catch
            {
            }
        }
        #region Child
        /// <summary>
        /// Hides Window.SizeToContent, so the field stays in step only when the property is set
        /// through a BaseDialog reference; setting it through a Window reference bypasses the
        /// field.
        /// </summary>
        public new SizeToContent SizeToContent
        {
            get { return mDesiredSizeToContent; }
            set
            {
                mDesiredSizeToContent = value;
                base.SizeToContent = value;
            }
        }
        /// <summary>
        /// Compares by reference and searches only the merged dictionaries, in order, returning the
        /// first matching key; entries directly in Application.Resources are not searched, and null
        /// means no match.
        /// </summary>
        public static string FindNameFromResource(object resourceItem)
        {
            foreach (ResourceDictionary resDic in WindowMain.Application.Resources.MergedDictionaries)
            {
                foreach (object key in resDic.Keys)
                {
                    if (resDic[key] == resourceItem)
                    {
                        return key.ToString();
                    }
                }
            }
            return null;
        }

        public void AddChild(UIElement newChild, double minHeight, double minWidth)
        {
            mChild = newChild;
            AddChild(newChild);
            // The height gets a fixed title bar allowance but the width does not; for example,
            // minHeight 200 gives MinHeight and Height 230.
            MinHeight = minHeight + TitlebarHeight;
            MinWidth = minWidth;
            Height = minHeight + TitlebarHeight;
            Width = minWidth;
        }
        #endregion

        double TitlebarHeight
        {
            get { return 30;}
        }
        
        void window_Closing(object sender, CancelEventArgs e)
        {
            // Kept in separate try blocks so an exception from the hook does not skip removing the
            // child.
            try
            {
                WindowClosing(sender, e);
            }
            catch (Exception ex)
            {
                Debug.PrintException(ex);
            }
            try
            {
                if (mChild != null)
                    this.RemoveLogicalChild(mChild);
            }
            catch (Exception ex)
            {
                Debug.PrintException(ex);
            }
        }
        protected virtual void WindowClosing(object sender, CancelEventArgs e)
        {
        }

        /// <summary>
        /// Switching to Manual after the first render fixes the size that content sizing produced,
        /// so later content changes do not resize the window; it also updates
        /// mDesiredSizeToContent.
        /// </summary>
        protected virtual void BaseDialog_ContentRendered(object sender, EventArgs e)
        {
            SizeToContent = SizeToContent.Manual;
        }
    }
}
