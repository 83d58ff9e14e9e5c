/*
 * Device kind codes; DeviceFactory casts them to byte and compares them to Category.
 */
namespace BrimeNo.IxvaTix 
{
    public enum DeviceCategory
    {
        MANAGER_DEVICE = 1,
        MODULE_CONTROLLER = 2,
        CARD_READER_DEVICE = 3,
        INPUT_DEVICE = 4,
        OUTPUT_DEVICE = 5
    }
}
