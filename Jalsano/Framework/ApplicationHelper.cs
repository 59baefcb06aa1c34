using Jalsano.WebLicense.BusinessLayer;

namespace Jalsano.Framework
{
    public class ApplicationHelper
    {
        private static readonly ApplicationHelper current = new ApplicationHelper();

        public static ApplicationHelper Current
        {
            get { return current; }
        }

        public License License { get; } = new License();
    }
}
