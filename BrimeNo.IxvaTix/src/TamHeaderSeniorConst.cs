namespace BrimeNo.IxvaTix
{
    /// <summary>
    /// Header sizes in bytes, not counting the message id byte. For example, the
    /// RequestAuthentication header is 10 bytes, or 11 once the id is included.
    /// </summary>
    public struct TamHeaderSeniorConst
    {
        //MESSAGE HEADER SIZE - EXCLUDING MSG ID
        public const byte M01_01 = 10;  //Request Authentication                Resp->Req | M->Req
        public const byte M01_02 = 9;   //Notify Device Resource Status         Resp->Info| M->Req
        public const byte M02_01 = 9;   //Device Configuration                  Resp->Info| M->Info
        public const byte M03_05 = 9;   //Notify Access Event                   Resp->Info| M->Req
        public const byte M05_23 = 9;   //Request Device Data                   Resp->Req | M->Req
        public const byte R00_00 = 9;   //Ack                                   Resp->Resp| M->Resp
        public const byte R00_01 = 9;   //Nack                                  Resp->Resp| M->Resp
        public const byte R00_06 = 9;   //Authentication Successfull           Resp->Resp| M->Resp
        public const byte R00_07 = 9;   //Unknown Command                       Resp->Resp| M->Resp
    }
}
