using quabeRia.Entities;

namespace quabeRia.FinancialDepartmentProxy
{
    /// <summary>
    /// Gateway of the tax office that receives declarations and confirms their delivery.
    /// </summary>
    public interface IFinanceDepartmentProxy
    {
        /// <summary>
        /// Sends the signed declaration; sets its ReferenceNumber and status.
        /// </summary>
        void Send(TaxDeclaration taxDeclaration);

        /// <summary>
        /// Sets the declaration's StatusNumber and StatusDescription, and its DeliveryNote once
        /// the declaration is accepted.
        /// </summary>
        void CheckStatus(TaxDeclaration taxDeclaration);
    }
}
