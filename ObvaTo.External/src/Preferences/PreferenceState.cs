/*
 * Holds the enabled, visible and caption state of one preference item.
 */
namespace Preferences
{
    internal class PreferenceState
    {
        bool _enabled;
        internal bool IsEnabled
        {
            get { return _enabled; }
            set { _enabled = value; }
        }
        bool _visible;
        internal bool IsVisible
        {
            get { return _visible; }
            set { _visible = value; }
        }
        string _caption;
        internal string Caption
        {
            get { return _caption; }
            set { _caption = value; }
        }

        /// <summary>
        /// New states start enabled and visible; Caption stays null until it is set.
        /// </summary>
        internal PreferenceState()
        {
            IsEnabled = true;
            IsVisible = true;
        }
    }
}
