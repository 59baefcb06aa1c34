namespace Jalsano.TDS.BusinessLayer.Facade
{
    public partial class DeductorFacade
    {
        /// <summary>
        /// Writes an audit entry: its code, the user, the text and the branch.
        /// </summary>
        public void SaveDataAudit(string auditCode, int userId, string message, int branchId)
        {
            DataAccess.Execute("INSERT INTO data_audit (code, user_id, message, branch_id) VALUES (@code, @user, @message, @branch)",
                "code", auditCode, "user", userId, "message", message, "branch", branchId);
        }
    }
}
