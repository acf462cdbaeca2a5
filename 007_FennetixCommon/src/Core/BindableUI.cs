/*
 * Adds a status message to BindableBase that notifies only when its value changes, plus a Tag
 * object that never notifies.
 */
namespace Fennetix.Common.Core
{
    public class BindableUI : BindableBase
    {
        private string _StatusMessage;
        public string StatusMessage
        {
            get { return _StatusMessage; }
            set
            {
                SetProperty(ref _StatusMessage, value, "StatusMessage");
                
            }
        }

        public object Tag { get; set; }
    }

}
