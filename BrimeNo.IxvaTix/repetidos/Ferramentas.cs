/*
 * Drops already-read bytes from the front of a parse buffer.
 */
using System;

namespace BrimeNo.IxvaTix {

    public class Ferramentas {

        /// <summary>
        /// Swaps in a new array holding the bytes after the first deslocamento; 10 bytes shifted by
        /// 3 leave 7.
        /// </summary>
        public static void DeslocaBufferResposta(ref Byte[] DeviceDataResponseArray, int deslocamento) {

            Byte[] temp = new Byte[DeviceDataResponseArray.Length - deslocamento];

            Array.Copy(DeviceDataResponseArray, deslocamento, temp, 0, DeviceDataResponseArray.Length - deslocamento);

            DeviceDataResponseArray = temp;
        }

    }

}
