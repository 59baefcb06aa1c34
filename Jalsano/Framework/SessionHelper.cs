using System.Web;
using Jalsano.Security;

namespace Jalsano.Framework
{
    public class SessionHelper
    {
        public static SessionHelper Current
        {
            get
            {
                SessionHelper helper = HttpContext.Current.Session["SessionHelper"] as SessionHelper;
                if (helper == null)
                {
                    helper = new SessionHelper();
                    HttpContext.Current.Session["SessionHelper"] = helper;
                }
                return helper;
            }
        }

        /// <summary>The start year of the financial year, e.g. "2024".</summary>
        public string FinYear { get; set; }

        /// <summary>The financial year as the licence names it, e.g. "2024-25".</summary>
        public string FinancialYear { get; set; }

        public int SelectedBranchID { get; set; }

        public AuthenticationService AuthenticationService { get; set; }
    }
}
