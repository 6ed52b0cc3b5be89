using System;

namespace Galvefen
{
    /// <summary>
    /// Static wrapper over the device driver; every read and write returns 1 on success and 0 on
    /// failure, including when Open has not been called.
    /// </summary>
    public class IOControl
    {
        /// <summary>
        /// Index values sent with IOCTL_PWM_GET_DATA_VALUE to pick a PWM register; their order must
        /// match the driver's numbering, so insert nothing between them.
        /// </summary>
        private enum EnumPwm
        {
            ENUM_PwmSt = 0x00,      /// (0-) RW PWM Control
            ENUM_PwmEn,             /// (0-) RW PWM Enable Control

            ENUM_PwmMode,           /// (0-ed) RW PWM Mode Control 0~3 Mode 4 Not Mode

            ENUM_PwmLoop,           /// (0-ed) RW PWM Loop Control

            ENUM_PwmAPstn12,        /// (0-ed) RW PWM A Position Control 
            ENUM_PwmAPstn34,        /// (0-ed) RW PWM B Position Control 
            ENUM_PwmBPstn12,        /// (0-ed) RW PWM A Position for Loop 
            ENUM_PwmBPstn34,        /// (0-ed) RW PWM B Position for Loop
            ENUM_PwmCPstn12,        /// (0-ed) RW PWM C Position for Loop 
            ENUM_PwmCPstn34,        /// (0-ed) RW PWM B Position for Loop 
            ENUM_PwmDPstn12,        /// (0-ed) RW PWM A Position for Loop 
            ENUM_PwmDPstn34,        /// (0-ed) RW PWM B Position for Loop

            ENUM_PwmOutRegA1,       /// (0-) R Status register for Loop
            ENUM_PwmOutRegA2,       /// (0-) R Status register for Loop
            ENUM_PwmOutRegA3,       /// (0-) R Record status register for Loop
            ENUM_PwmOutRegA4,       /// (0-) Record status register for Loop
         
            ENUM_PwmOutRegB1,       /// (0-) R Status register for Loop
            ENUM_PwmOutRegB2,       /// (0-) R Status register for Loop
            ENUM_PwmOutRegB3,       /// (0-) R Record status register for Loop
            ENUM_PwmOutRegB4,       /// (0-) Record status register for Loop
            
            ENUM_PwmOutRegC1,       /// (0-) R Status register for Loop
            ENUM_PwmOutRegC2,       /// (0-) R Status register for Loop
            ENUM_PwmOutRegC3,       /// (0-) R Record status register for Loop
            ENUM_PwmOutRegC4,       /// (0-) Record status register for Loop
            
            ENUM_PwmOutRegD1,       /// (0-) R Status register for Loop
            ENUM_PwmOutRegD2,       /// (0-) R Status register for Loop
            ENUM_PwmOutRegD3,       /// (0-) R Record status register for Loop
            ENUM_PwmOutRegD4        /// (0-) Record status register for Loop
        }

        static DeviceDriverAccess driver = null;

        private const int IOCTL_GPIO_SET_ENABLE = 620;
        private const int IOCTL_GPIO_GET_IN_OUT_STATUS = 621;
        private const int IOCTL_GPIO_SET_IN_OUT_STATUS = 622;
        private const int IOCTL_GPIO_GET_VALUE_DIO = 623;
        private const int IOCTL_GPIO_SET_VALUE_DIO = 624;
        private const int IOCTL_GPIO_SET_VALUE_DIO_BYTE = 625;

        private const int IOCTL_TSADC_CHANNEL = 805;

        private const int IOCTL_PWM_GET_DATA_VALUE = 810;
        private const int IOCTL_PWM_SET_START_STOP = 811;
        private const int IOCTL_PWM_SET_MODE_VAL = 812;
        private const int IOCTL_PWM_SET_INVERSE_VAL = 813;
        private const int IOCTL_PWM_SET_CLOCK_DIVIDE_VAL = 814;
        private const int IOCTL_PWM_SET_LOOP_VAL = 815;
        private const int IOCTL_PWM_SET_PSTN_VAL = 816;
        private const int IOCTL_PWM_SET_OUT_REG_VAL = 817;

        private const int ENUM_PWM_A_CHANNEL = 0x00;
        private const int ENUM_PWM_B_CHANNEL = 0x01;
        private const int ENUM_PWM_C_CHANNEL = 0x02;
        private const int ENUM_PWM_D_CHANNEL = 0x03;


        /// <summary>
        /// Calling Open again after it succeeded does nothing; if the driver fails to open, it
        /// returns 0 and the next call tries again. On opening, DIO channel 0 is made all outputs
        /// and channel 1 all inputs, which matches TestDIO16 writing 0 and reading 1.
        /// </summary>
        public static int Open()
        {
            if (driver != null)
                return 1;
            driver = new DeviceDriverAccess();

            // Initialize Dio
            if (driver.Open("ADC1:") == 0)
            {
                driver = null;
                return 0;
            }
            SetDioOutputEnable(0, 0xff);
            SetDioOutputEnable(1, 0x00);
            return 1;
        }
        public static int Close()
        {
            if (driver == null)
                return 1;
            driver.Close();
            driver = null;
            return 1;
        }

        /// <summary>
        /// The channel goes into the input buffer and the result comes back in the output buffer,
        /// both as 4 bytes with the low byte first.
        /// </summary>
        private static int CommonRead(int def_no, int channel, out UInt32 retnVal)
        {
            if (driver == null)
            {
                retnVal = 0;
                return 0;
            }
            // def_no is turned into the driver's control code by CTL_CODE, so the IOCTL_
            // constants are only indexes and not raw control codes.
            int ioctlCode = driver.CTL_CODE(def_no);
            byte[] InBuffer = new byte[4];
            byte[] OutBuffer = new byte[4];
            int rSize = 0;

            InBuffer[0] = (byte)(channel & 0xff);
            InBuffer[1] = (byte)((channel >> 8) & 0xff);
            InBuffer[2] = (byte)((channel >> 16) & 0xff);
            InBuffer[3] = (byte)((channel >> 24) & 0xff);

            if (driver.DeviceIoControl(ioctlCode, InBuffer, OutBuffer, ref rSize) == 1)
            {
                retnVal = (UInt32)OutBuffer[0] | ((UInt32)OutBuffer[1] << 8) | ((UInt32)OutBuffer[2] << 16) | ((UInt32)OutBuffer[3] << 24);
                return 1;
            }
            else
            {
                retnVal = 0;
                return 0;
            }
        }
        /// <summary>
        /// Same layout as CommonRead, but the value travels in the output buffer, low byte first;
        /// for example 0x0FFF is sent as FF 0F 00 00.
        /// </summary>
        private static int CommonWrite(int def_no, int channel, UInt32 writeVal)
        {
            if (driver == null)
                return 0;

            int ioctlCode = driver.CTL_CODE(def_no);
            byte[] InBuffer = new byte[4];
            byte[] OutBuffer = new byte[4];
            int rSize = 0;

            InBuffer[0] = (byte)(channel & 0xff);
            InBuffer[1] = (byte)((channel >> 8) & 0xff);
            InBuffer[2] = (byte)((channel >> 16) & 0xff);
            InBuffer[3] = (byte)((channel >> 24) & 0xff);

            OutBuffer[0] = (byte)(writeVal & 0xff);
            OutBuffer[1] = (byte)((writeVal >> 8) & 0xff);
            OutBuffer[2] = (byte)((writeVal >> 16) & 0xff);
            OutBuffer[3] = (byte)((writeVal >> 24) & 0xff);

            if (driver.DeviceIoControl(ioctlCode, InBuffer, OutBuffer, ref rSize) == 1)
            {
                return 1;
            }
            else
            {
                return 0;
            }
        }
 
        /// <summary>
        /// DIO Get Direction Value
        /// </summary>
        /// <param name="channel">DIO Ch {1=Low byte, 2=High byte}</param>
        /// <param name="retnVal">Direction {1 otput, 0 input}</param>
        /// <returns></returns>
        public static int GetDioOutputEnable(int channel, out UInt32 retnVal)
        {
            return (CommonRead(IOCTL_GPIO_GET_IN_OUT_STATUS, channel, out retnVal));
        }

        /// <summary>
        /// DIO Get
        /// </summary>
        /// <param name="channel"></param>
        /// <param name="retnVal"></param>
        /// <returns></returns>
        public static int GetDio(int channel, out UInt32 retnVal)
        {
            return (CommonRead(IOCTL_GPIO_GET_VALUE_DIO, channel, out retnVal));
        }

        /// <summary>
        /// TSADC Get Ai Nomal Low byte
        /// </summary>
        /// <param name="channel">PCB Channel {0, 1 or 2 or 3}</param>
        /// <param name="retnVal">Ad Value</param>
        /// <returns></returns>
        public static int GetAi(int channel, out UInt32 retnVal)
        {
            // This maps board AI numbers to ADC inputs: 0 and any unlisted number go to ADC 2, 1
            // to 3, 2 to 4, 3 to 5, and 9 passes through.
            int nAdChannel;
            switch (channel)
            {
                case 1: nAdChannel = 3; break;
                case 2: nAdChannel = 4; break;
                case 3: nAdChannel = 5; break;
                case 9: nAdChannel = 9; break;
                default: nAdChannel = 2; break; 
            }
            return (CommonRead(IOCTL_TSADC_CHANNEL, nAdChannel, out retnVal));
        }
       
        /// <summary>
        /// DIO Set Direction Value
        /// </summary>
        /// <param name="channel">DIO Ch{1=Low byte, 2=High byte}</param>
        /// <param name="writeVal">Ditection {1 otput, 0 input}</param>
        /// <returns></returns>
        public static int SetDioOutputEnable(int channel, UInt32 writeVal)
        {
            return (CommonWrite(IOCTL_GPIO_SET_IN_OUT_STATUS, channel, writeVal));
        }
        /// <summary>
        /// DIO Set 1 Bit
        /// </summary>
        /// <param name="channel">DIO Ch{1=Low bit, 2=High bit}</param>
        /// <param name="bitPos">Bit</param>
        /// <param name="writeVal">Ditection {1 High 0 Low}</param>
        /// <returns></returns>
        public static int SetDio(int channel, int bitPos, UInt32 writeVal)
        {
            // Bits of channel 1 are addressed as 256 plus bitPos; any other channel uses bitPos
            // unchanged.
            int res_channel = ((channel == 1) ? 256 + bitPos : bitPos);
            return (CommonWrite(IOCTL_GPIO_SET_VALUE_DIO, res_channel, writeVal));
        }

        /// <summary>
        /// DIO Set Byte
        /// </summary>
        /// <param name="channel">DIO Ch{0=Low byte, 1=High byte}</param>
        /// <param name="writeVal">Byte Value</param>
        /// <returns></returns>
        public static int SetDioByte(int channel, UInt32 writeVal)
        {
            // Any channel other than 1 is treated as channel 0.
            int res_channel = (channel == 1) ? 1 : 0;
            return (CommonWrite(IOCTL_GPIO_SET_VALUE_DIO_BYTE, res_channel, writeVal));
        }
        /// <summary>
        /// PWM Channel State
        /// </summary>
        /// <param name="channel">Channel {0=A, 1=B, 2=C, 3=D}</param>
        /// <param name="retnVal">Status {1=Run, 0=Stop}</param>
        /// <returns></returns>
        public static int GetPwmStatus(int channel, out UInt32 retnVal)
        {
            retnVal = 0;
            int pwmCmd = (int)EnumPwm.ENUM_PwmSt;
            UInt32 val;
            int ret = CommonRead(IOCTL_PWM_GET_DATA_VALUE, pwmCmd, out val);
            if (ret == 1)
            {
                switch (channel)
                {
                    // One bit per channel: A bit 0, B bit 1 through the default case, C bit 2
                    // and D bit 3.
                    case ENUM_PWM_A_CHANNEL: retnVal = (val & 0x01); break;
                    case ENUM_PWM_C_CHANNEL: retnVal = (val & 0x04) >> 2; break;
                    case ENUM_PWM_D_CHANNEL: retnVal = (val & 0x08) >> 3; break;
                    default: retnVal = (val & 0x02) >> 1; break;
                }
            }
            else
                return 0;
            return 1;
        }
        /// <summary>
        /// PWM Chanel Control Mode
        /// </summary>
        /// <param name="channel">Channel {0=A, 1=B, 2=C, 3=D}</param>
        /// <param name="retnVal">Mode</param>
        /// <returns></returns>
        public static int GetPwmEnableTrig(int channel, out UInt32 retnVal)
        {
            retnVal = 0;
            int pwmCmd = (int)EnumPwm.ENUM_PwmEn;
            UInt32 val;
            int ret = CommonRead(IOCTL_PWM_GET_DATA_VALUE, pwmCmd, out val);
            if (ret == 1)
            {
                switch (channel)
                {
                    case ENUM_PWM_A_CHANNEL: retnVal = (val & 0x01); break;
                    case ENUM_PWM_C_CHANNEL: retnVal = (val & 0x04) >> 2; break;
                    case ENUM_PWM_D_CHANNEL: retnVal = (val & 0x08) >> 3; break;
                    default: retnVal = (val & 0x02) >> 1; break;
                }
            }
            else
                return 0;
            return 1;
        }
        /// <summary>
        /// PWM Chanel Control Mode
        /// </summary>
        /// <param name="channel">Channel {0=A, 1=B, 2=C, 3=D}</param>
        /// <param name="retnVal">Mode {First Half Word option+, Second Half, Word Original /(Org)/}</param>
        /// <returns></returns>
        public static int GetPwmMode(int channel, out UInt32 retnVal)
        {
            retnVal = 0;
            int pwmCmd = (int)EnumPwm.ENUM_PwmMode;
            UInt32 val;
            int ret = CommonRead(IOCTL_PWM_GET_DATA_VALUE, pwmCmd, out val);
            if (ret == 1)
            {
                switch (channel)
                {
                    // Four-bit fields: A falls to the default low nibble, B takes bits 4 to 7, C
                    // bits 8 to 11 and D bits 12 to 15.
                    case ENUM_PWM_B_CHANNEL: retnVal = (val & 0xf0) >> 4; break;
                    case ENUM_PWM_C_CHANNEL: retnVal = (val & 0xf00) >> 8; break;
                    case ENUM_PWM_D_CHANNEL: retnVal = (val & 0xf000) >> 12; break;
                    default: retnVal = (val & 0x0f); break;
                }
            }
            else
                return 0;
            return 1;
        }
        /// <summary>
        /// PWM Chanel Control Inverse
        /// </summary>
        /// <param name="channel">Channel Code 0=A, 1=B, 2=C, 3=D}</param>
        /// <param name="retnVal">Mode 1= Inverse, 0= Not Inverse</param>
        /// <returns></returns>
        public static int GetPwmInverse(int channel, out UInt32 retnVal)
        {
            retnVal = 0;
            int pwmCmd = (int)EnumPwm.ENUM_PwmMode;
            UInt32 val;
            int ret = CommonRead(IOCTL_PWM_GET_DATA_VALUE, pwmCmd, out val);
            if (ret == 1)
            {
                switch (channel)
                {
                    // This reads the same mode register as GetPwmMode, with inverse flags in bits
                    // 16 and up; A takes bit 16 through the default.
                    case ENUM_PWM_B_CHANNEL: retnVal = (val & 0x00020000) >> 17; break;
                    case ENUM_PWM_C_CHANNEL: retnVal = (val & 0x00040000) >> 18; break;
                    case ENUM_PWM_D_CHANNEL: retnVal = (val & 0x00080000) >> 19; break;
                    default: retnVal = (val & 0x00010000) >> 16; break;
                }
            }
            else
                return 0;
            return 1;
        }
        /// <summary>
        /// PWM Clock devide
        /// </summary>
        /// <param name="channel">Channel {0=A, 1=B, 2=C, 3=D}</param>
        /// <param name="retnVal">Mode {0~3=2^1~2^4}</param>
        /// <returns></returns>
        public static int GetPwmClockDivide(int channel, out UInt32 retnVal)
        {
            retnVal = 0;
            int pwmCmd = (int)EnumPwm.ENUM_PwmMode;
            UInt32 val;
            int ret = CommonRead(IOCTL_PWM_GET_DATA_VALUE, pwmCmd, out val);
            if (ret == 1)
            {
                switch (channel)
                {
                    // Two-bit divide fields in the mode register start at bit 24; A takes bits
                    // 24 to 25 through the default.
                    case ENUM_PWM_B_CHANNEL: retnVal = (val & 0x0c000000) >> 26; break;
                    case ENUM_PWM_C_CHANNEL: retnVal = (val & 0x30000000) >> 28; break;
                    case ENUM_PWM_D_CHANNEL: retnVal = (val & 0xc0000000) >> 30; break;
                    default: retnVal = (val & 0x03000000) >> 24; break;
                }
            }
            else
                return 0;
            return 1;
        }
        /// <summary>
        /// PWM Channel Running Mode
        /// </summary>
        /// <param name="channel">Channel {0=A, 1=B, 2=C, 3=D}</param>
        /// <param name="retnVal">Mode {First Half Word option+, Second Half, Word Original /(Org)/}</param>
        /// <returns></returns>
        public static int GetPwmLoop(int channel, out UInt32 retnVal)
        {
            retnVal = 0;
            int pwmCmd = (int)EnumPwm.ENUM_PwmLoop;
            UInt32 val;
            int ret = CommonRead(IOCTL_PWM_GET_DATA_VALUE, pwmCmd, out val);

            if (ret == 1)
            {
                switch (channel)
                {
                    case ENUM_PWM_B_CHANNEL: retnVal = (val & 0xf0) >> 4; break;
                    case ENUM_PWM_C_CHANNEL: retnVal = (val & 0xf00) >> 8; break;
                    case ENUM_PWM_D_CHANNEL: retnVal = (val & 0xf000) >> 12; break;
                    default: retnVal = (val & 0x0f); break;
                }
            }
            else
                return 0;
            return 1;

        }
        /// <summary>
        /// PWM Position
        /// </summary>
        /// <param name="channel">Channel { 0~3=A, 4~7=B, 8~11=C, 12~15=D; odd indexes the high half}</param>
        /// <param name="retnVal">Position Value</param>
        /// <returns></returns>
        public static int GetPwmPstn(int channel, out UInt32 retnVal)
        {
            retnVal = 0;
            int pwmCmd = (int)EnumPwm.ENUM_PwmAPstn12;
            // Each position register holds two 16-bit values. Indexes 0 to 15 pick a register in
            // pairs, and odd indexes take the high half; for example index 5 reads the high 16
            // bits of ENUM_PwmBPstn12.
            switch (channel)
            {
                case 0x02:
                case 0x03: pwmCmd = (int)EnumPwm.ENUM_PwmAPstn34; break;
                case 0x04:
                case 0x05: pwmCmd = (int)EnumPwm.ENUM_PwmBPstn12; break;
                case 0x06:
                case 0x07: pwmCmd = (int)EnumPwm.ENUM_PwmBPstn34; break;
                case 0x08:
                case 0x09: pwmCmd = (int)EnumPwm.ENUM_PwmCPstn12; break;
                case 0x0a:
                case 0x0b: pwmCmd = (int)EnumPwm.ENUM_PwmCPstn34; break;
                case 0x0c:
                case 0x0d: pwmCmd = (int)EnumPwm.ENUM_PwmDPstn12; break;
                case 0x0e:
                case 0x0f: pwmCmd = (int)EnumPwm.ENUM_PwmDPstn34; break;
            }
            UInt32 val;
            int ret = CommonRead(IOCTL_PWM_GET_DATA_VALUE, pwmCmd, out val);
            if (ret == 1)
            {
                switch (channel)
                {
                    case 1:
                    case 3:
                    case 5:
                    case 7:
                    case 9:
                    case 0x0b:
                    case 0x0d:
                    case 0x0f:
                        retnVal = ((val & 0xffff0000) >> 16); break;
                    default:
                        retnVal = (val & 0x0000ffff); break;
                }
            }
            else
                return 0;
            return 1;
        }
        /// <summary>
        /// PWM Output H/W
        /// </summary>
        /// <param name="channel">Output H/W Channel{ 0~3=A(A1~A4), 4~7=B(A1~A4), 8~12=C(A1~A4), 12~15=DA1(A1~A4}</param>
        /// <param name="retnVal">Position Value</param>
        /// <returns></returns>
        public static int GetPwmOutReg(int channel, out UInt32 retnVal)
        {
            retnVal = 0;
            int pwmCmd = (int)EnumPwm.ENUM_PwmOutRegA1;
            // Indexes with no case here, 0 among them, read ENUM_PwmOutRegA1.
            switch (channel)
            {
                case 0x01: pwmCmd = (int)EnumPwm.ENUM_PwmOutRegA2; break;
                case 0x02: pwmCmd = (int)EnumPwm.ENUM_PwmOutRegA3; break;
                case 0x03: pwmCmd = (int)EnumPwm.ENUM_PwmOutRegA4; break;
                case 0x04: pwmCmd = (int)EnumPwm.ENUM_PwmOutRegB1; break;
                case 0x05: pwmCmd = (int)EnumPwm.ENUM_PwmOutRegB2; break;
                case 0x06: pwmCmd = (int)EnumPwm.ENUM_PwmOutRegB3; break;
                case 0x07: pwmCmd = (int)EnumPwm.ENUM_PwmOutRegB4; break;
                case 0x08: pwmCmd = (int)EnumPwm.ENUM_PwmOutRegC1; break;
                case 0x09: pwmCmd = (int)EnumPwm.ENUM_PwmOutRegC2; break;
                case 0x0a: pwmCmd = (int)EnumPwm.ENUM_PwmOutRegC3; break;
                case 0x0b: pwmCmd = (int)EnumPwm.ENUM_PwmOutRegC4; break;
                case 0x0c: pwmCmd = (int)EnumPwm.ENUM_PwmOutRegD1; break;
                case 0x0d: pwmCmd = (int)EnumPwm.ENUM_PwmOutRegD2; break;
                case 0x0e: pwmCmd = (int)EnumPwm.ENUM_PwmOutRegD3; break;
                case 0x0f: pwmCmd = (int)EnumPwm.ENUM_PwmOutRegD4; break;
            }
            UInt32 val;
            int ret = CommonRead(IOCTL_PWM_GET_DATA_VALUE, pwmCmd, out val);
            if (ret == 1)
                retnVal = val;
            else
                return 0;
            return 1;
        }
        /// <summary>
        /// PWM Port Enable
        /// </summary>
        /// <param name="channel">Channel {0=A, 1=B, 2=C, 3=D}</param>
        /// <param name="outVal">Enable Value {1 Port Out, 0 Stop}</param>
        /// <returns></returns>
        public static int SetPwmEnableTrig(int channel, UInt32 outVal)
        {
            return (CommonWrite(IOCTL_PWM_SET_START_STOP, channel, outVal));
        }
        /// <summary>
        /// PWM Port Status
        /// </summary>
        /// <param name="channel">Channel {0=A, 1=B, 2=C, 3=D}</param>
        /// <param name="outVal">Port Value {First Half Word option+, Second Half, Word Original /(Org)/}</param>
        /// <returns></returns>
        public static int SetPwmMode(int channel, UInt32 outVal)
        {            
            return (CommonWrite(IOCTL_PWM_SET_MODE_VAL, channel, outVal));
        }
        /// <summary>
        /// PWM Port Inverse
        /// </summary>
        /// <param name="channel">Channel {0=A, 1=B, 2=C, 3=D}</param>
        /// <param name="outVal">Inverse Value {1 Inverse, 0=Not Inverse}</param>
        /// <returns></returns>
        public static int SetPwmInverse(int channel, UInt32 outVal)
        {
            return (CommonWrite(IOCTL_PWM_SET_INVERSE_VAL, channel, outVal));
        }
        /// <summary>
        /// PWM Port Set Clock Devider
        /// </summary>
        /// <param name="channel">Channel {0=A, 1=B, 2=C, 3=D}</param>
        /// <param name="outVal">Clock Divide Value {0~3=2^1~4}</param>
        /// <returns></returns>
        public static int SetPwmClockDivide(int channel, UInt32 outVal)
        {
            return (CommonWrite(IOCTL_PWM_SET_CLOCK_DIVIDE_VAL, channel, outVal));
        }
        /// <summary>
        /// PWM Port Set Looping Mode
        /// </summary>
        /// <param name="channel">Channel {0=A, 1=B, 2=C, 3=D}</param>
        /// <param name="outVal">Looping value {0=Loop Narmal, 1=Loop}</param>
        /// <returns></returns>
        public static int SetPwmLoop(int channel, UInt32 outVal)
        {
            return (CommonWrite(IOCTL_PWM_SET_LOOP_VAL, channel, outVal));
        }
        /// <summary>
        /// PWM Port enable
        /// </summary>
        /// <param name="channel">Channel { 0~3=A, 4~7=B, 8~11=C, 12~15=D; odd indexes the high half}</param>
        /// <param name="outVal">Port Value</param>
        /// <returns></returns>
        public static int SetPwmPstn(int channel, UInt32 outVal)
        {
            return (CommonWrite(IOCTL_PWM_SET_PSTN_VAL, channel, outVal));
        }
        /// <summary>
        /// PWM Port Set Out Register
        /// </summary>
        /// <param name="channel">Output H/W Channel{ 0~3=A(A1~A4), 4~7=B(A1~A4), 8~12=C(A1~A4), 12~15=DA1(A1~A4}</param>
        /// <param name="outVal">Out Value</param>
        /// <returns></returns>
        public static int SetPwmOutReg(int channel, UInt32 outVal)
        {
            return (CommonWrite(IOCTL_PWM_SET_OUT_REG_VAL, channel, outVal));
        }

        private static bool[] bInitAo = { false, false };

        /// <summary>
        /// Sets up a PWM channel once per process, with mode 1, divide 0, no inverse, then enable.
        /// Enable comes last so the output starts only after it is configured. Indexes outside 0 to
        /// 1 are ignored.
        /// </summary>
        private static void InitAo(int channel)
        {
            if ((channel < 0) || (channel > 1))
                return;
            if (bInitAo[channel])
                return;
            int ret = SetPwmMode(channel, 0x1);
            ret &= SetPwmClockDivide(channel, 0);
            ret &= SetPwmInverse(channel, 0);
            ret &= SetPwmEnableTrig(channel, 1);
            // The flag is set only if every write succeeded, so a channel that failed to set up is
            // retried by the next SetAo.
            bInitAo[channel] = (ret == 1);
        }

        /// <summary>
        /// Output Ao
        /// </summary>
        /// <param name="channel">Channel 0=A, 1=B</param>
        /// <param name="outVal">Set Voltage 0 ~ 4095</param>
        /// <returns></returns>
        public static int SetAo(int channel, UInt32 outVal)
        {
            InitAo(channel);
            // Values above the 12-bit range are clamped to 4095.
            if (outVal > 4095)
            {
                outVal = 4095;
            }
            // Each output uses two position slots that add up to 4095; for example outVal 812
            // writes 812 and 3283. Channel 0 uses slots 0 and 1, and channel 1 uses slots 4 and 5.
            int ret = 1;
            if (channel == 0)
            {
                ret &= SetPwmPstn(0, outVal);
                ret &= SetPwmPstn(1, 4095 - outVal);
            }
            else if (channel == 1)
            {
                ret &= SetPwmPstn(4, outVal);
                ret &= SetPwmPstn(5, 4095 - outVal);
            }
            // This returns 0 if either position write failed.
            return ret;

        }
    }
}
