// Stand-in for the sign-in service: the signed-in user is the one configured in Web.config
// (UserID, UserName), and is a super admin.
using System.Configuration;

namespace Jalsano.Security
{
    public class AuthenticationService
    {
        public AuthenticatedUser AuthenticatedUser { get; } = new AuthenticatedUser
        {
            UserID = int.Parse(ConfigurationManager.AppSettings["UserID"]),
            UserName = ConfigurationManager.AppSettings["UserName"],
            IsSuperAdmin = true
        };
    }

    public class AuthenticatedUser
    {
        public int UserID { get; set; }
        public string UserName { get; set; }
        public bool IsSuperAdmin { get; set; }
    }
}
