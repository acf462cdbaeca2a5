using System.Transactions;

namespace ERP.Entities
{
    /// <summary>Transaction scopes for work that spans several saves of the ERP context.</summary>
    public static class TransactionUtil
    {
        /// <summary>
        /// A scope that joins the ambient transaction or starts one with the isolation level, with
        /// the longest timeout the machine allows and flowing across await. SQLite takes no part in
        /// it: there the context's own transactions hold the work (see ERPContext.SessionHooks.Configuring).
        /// </summary>
        public static TransactionScope CrearTransactionScope(IsolationLevel isolationLevel)
        {
            var options = new TransactionOptions { IsolationLevel = isolationLevel, Timeout = TransactionManager.MaximumTimeout };
            return new TransactionScope(TransactionScopeOption.Required, options, TransactionScopeAsyncFlowOption.Enabled);
        }

        /// <summary>The same scope, for an isolation level given as System.Data's.</summary>
        public static TransactionScope CrearTransactionScope(System.Data.IsolationLevel isolationLevel)
        {
            return CrearTransactionScope(Enum.Parse<IsolationLevel>(isolationLevel.ToString()));
        }
    }
}
