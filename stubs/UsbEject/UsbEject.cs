// Stand-in for UsbEject.Library, which can't be had here. There are no removable drives on this
// machine, so the volume list is always empty and nothing is ever ejected.
using System.Collections.Generic;

namespace UsbEject.Library
{
    public class Volume
    {
        public string LogicalDrive { get; internal set; }

        public string Eject(bool permitirInterface)
        {
            return "Nenhuma unidade removível neste computador.";
        }
    }

    public class VolumeDeviceClass
    {
        public List<Volume> Devices { get; } = new List<Volume>();
    }
}
