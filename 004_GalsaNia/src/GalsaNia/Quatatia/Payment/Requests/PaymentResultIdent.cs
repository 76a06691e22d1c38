/*
 * Two result kinds; Success is 0 and Fault is 1.
 */
namespace GalsaNia.Quatatia.Payment.Requests
{
    public enum PaymentResultIdent
    {
        Success,
        Fault
    }
}
