/*
 * Chooses the Device subclass matching an already parsed Category byte, and that subclass's
 * constructor parses the same buffer again from the header. DadosDevice must therefore still begin
 * at the device header, and it comes back advanced past the whole record.
 */
using System;

namespace BrimeNo.IxvaTix
{
    public class DeviceFactory
    {

        public static BrimeNo.IxvaTix.Device CreateDevice(BrimeNo.IxvaTix.Device dispositivo, ref Byte[] DadosDevice) 
        {
            switch (dispositivo.Category)
            {
                case (byte)DeviceCategory.MANAGER_DEVICE:
                    return new BrimeNo.IxvaTix.ManagerDevice(dispositivo, ref DadosDevice);
                case (byte)DeviceCategory.MODULE_CONTROLLER:
                    return new BrimeNo.IxvaTix.ModuleControllerDevice(dispositivo, ref DadosDevice);
                case (byte)DeviceCategory.CARD_READER_DEVICE:
                    return new BrimeNo.IxvaTix.CardReaderDevice(dispositivo, ref DadosDevice);
                case (byte)DeviceCategory.INPUT_DEVICE:
                    return new BrimeNo.IxvaTix.InputDevice(dispositivo, ref DadosDevice);
                case (byte)DeviceCategory.OUTPUT_DEVICE:
                    return new BrimeNo.IxvaTix.OutputDevice(dispositivo, ref DadosDevice);
                // Categories outside 1 to 5 return null and leave DadosDevice untouched.
                default:
                    return null;
            }

        }

    }
}
