/*
 * Three start failure reasons, with Invalid_Warehouse_Quantity first at 0.
 */
namespace GalsaNia.Quatatia.Modules.Items.Production.DataTransfer
{
    public enum StartProductionErrorReason
    {
        Invalid_Warehouse_Quantity,
        Invalid_Quantity,
        Invalid_Building
    }
}
