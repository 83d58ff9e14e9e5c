/*
 * Turns a device record into the matching Device subclass, chosen by its category byte.
 */
namespace BrimeNo.IxvaTix 
{
    public class DeviceFactory
    {
        /// <summary>
        /// Passes the same buffer by ref to the chosen constructor so that the constructor can
        /// consume its bytes from it.
        /// </summary>
        public static Device CreateDevice(Device dispositivo, ref byte[] DadosDevice)
        {
            switch (dispositivo.Category)
            {
                case (byte)DeviceCategory.MANAGER_DEVICE:
                    return new ManagerDevice(dispositivo, ref DadosDevice);
		        case (byte)DeviceCategory.MODULE_CONTROLLER:
			        return new ModuleControllerDevice(dispositivo, ref DadosDevice);
		        case (byte)DeviceCategory.CARD_READER_DEVICE:
			        return new CardReaderDevice(dispositivo, ref DadosDevice);
		        case (byte)DeviceCategory.INPUT_DEVICE:
			        return new InputDevice(dispositivo, ref DadosDevice);
		        case (byte)DeviceCategory.OUTPUT_DEVICE:
			        return new OutputDevice(dispositivo, ref DadosDevice);
		        // Any category outside 1 to 5 gives null with the buffer untouched, so callers
		        // must check for null.
		        default:
			        return null;
            }     
        }
    }
}
