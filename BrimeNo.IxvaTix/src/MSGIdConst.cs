using System;
using System.Collections.Generic;

namespace BrimeNo.IxvaTix
{
    /// <summary>
    /// Message ids are unique only within their class in MSGTypeConst, so M01_01, M02_01 and R01_01
    /// all equal 1. A message must be matched on the class and id pair.
    /// </summary>
    public struct MSGIdConst
    {
        //MESSAGE TYPES
        public const byte M01_01 = 1;  //!Request Authentication               M->Req    | Resp->Req
        public const byte M01_02 = 2;  //!Notify Device Resource Status        M->Info   | Resp->Info
        public const byte M02_01 = 1;  //!Device Configuration                 M->Info   | Resp->Info
        public const byte M03_05 = 5;  //!Notify Access Event                   M->Req    | Resp->Info
        public const byte M04_05 = 5;  //!Insert/Update Person                  M->Info   | Resp->Info
        public const byte M04_06 = 6;  //!Delete Person                         M->Info   | Resp->Info
        public const byte M05_12 = 12; //!Communication Line Busy               M->Info   | Resp->Info
        public const byte M05_14 = 14; //!Request Person List                   M->Req    | Resp->Req
        public const byte M05_23 = 23; //!Request Device Data                   M->Req    | Resp->Req
        /// <summary>
        /// R00_00 is 0, which is also the value of class R00, so a zero byte alone does not say
        /// which field it came from.
        /// </summary>
        public const byte R00_00 = 0;  //!Ack                                   M->Resp   | Resp->Resp
        public const byte R00_01 = 1;  //!Nack                                  M->Resp   | Resp->Resp
        public const byte R00_04 = 4;  //!Driver Version                        M->Resp   | Resp->Resp
        public const byte R00_06 = 6;  //!Authentication Successfull           M->Resp   | Resp->Resp
        public const byte R00_07 = 7;  //!Unknown Command                       M->Resp   | Resp->Resp
        public const byte R01_01 = 1;  //!Reject Authentication                 M->Resp   | Resp->Resp
        public const byte R05_23 = 23; //!Request Device Data Response          M->Resp   | Resp->Resp
    }
}
