using System;
using System.Configuration;
using System.Web;
using Jalsano.Framework;
using Jalsano.Security;

namespace ASP
{
    public class global_asax : HttpApplication
    {
        /// <summary>
        /// Sets what the sign-in would have set: the theme, the financial year, the branch and the
        /// signed-in user, from the appSettings.
        /// </summary>
        protected void Session_Start(object sender, EventArgs e)
        {
            Session["SelectTheme"] = ConfigurationManager.AppSettings["SelectTheme"];
            string finYear = ConfigurationManager.AppSettings["FinYear"];
            SessionHelper.Current.FinYear = finYear;
            SessionHelper.Current.FinancialYear = finYear + "-" + (Convert.ToInt32(finYear) + 1).ToString().Substring(2);
            SessionHelper.Current.SelectedBranchID = Convert.ToInt32(ConfigurationManager.AppSettings["BranchID"]);
            SessionHelper.Current.AuthenticationService = new AuthenticationService();
        }
    }
}
