// Stand-in for Telerik's RadCalendar (assembly Telerik.Windows.Controls), which its maker sells and
// no served package has. It holds only what proRadBindingInitializer calls: a WPF calendar that
// raises SelectionChanged when its selection changes. WPF's own Calendar does the calendar's work.
using System.Windows.Controls;

namespace Telerik.Windows.Controls
{
    public class RadCalendar : Calendar
    {
        public event SelectionChangedEventHandler SelectionChanged;

        protected override void OnSelectedDatesChanged(SelectionChangedEventArgs e)
        {
            base.OnSelectedDatesChanged(e);
            var handler = SelectionChanged;
            if (handler != null) handler(this, e);
        }
    }
}
