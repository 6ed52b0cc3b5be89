/*
 * Calls IOControl the way another program would, checking return codes and read-back values. xUnit
 * builds a fresh instance for each test, so the constructor opens the driver before every test.
 * Each test changes settings through the static setters, reads them back through the getters, and
 * restores what it changed in a finally block. That keeps the shared state as later tests expect
 * it.
 */
using System;
using Galvefen;
using Xunit;

namespace TestAIB.Tests
{
    /// <summary>
    /// IOControl's rules and error paths, called as another program would, on the board stand-in.
    /// </summary>
    public class IOControlTests
    {
        /// <summary>
        /// Matches the shape of IOControl's getters (channel in, value out, 1 or 0 returned) so
        /// they can sit in one array.
        /// </summary>
        delegate int Read(int channel, out UInt32 retnVal);

        public IOControlTests()
        {
            IOControl.Open();
        }

        [Fact]
        public void ClosedDriverFailsEveryCallAndOpenIsDoneOnce()
        {
            Read[] reads = { IOControl.GetDioOutputEnable, IOControl.GetDio, IOControl.GetAi, IOControl.GetPwmStatus,
                IOControl.GetPwmEnableTrig, IOControl.GetPwmMode, IOControl.GetPwmInverse, IOControl.GetPwmClockDivide,
                IOControl.GetPwmLoop, IOControl.GetPwmPstn, IOControl.GetPwmOutReg };
            Func<int, UInt32, int>[] writes = { IOControl.SetDioOutputEnable, IOControl.SetDioByte, IOControl.SetPwmEnableTrig,
                IOControl.SetPwmMode, IOControl.SetPwmInverse, IOControl.SetPwmClockDivide, IOControl.SetPwmLoop,
                IOControl.SetPwmPstn, IOControl.SetPwmOutReg };
            // While closed, every getter must return 0 and also set its out value to 0, and every
            // setter, SetDio included, must return 0.
            Assert.Equal(1, IOControl.Close());
            try
            {
                foreach (Read read in reads)
                {
                    UInt32 val;
                    Assert.Equal(0, read(1, out val));
                    Assert.Equal(0u, val);
                }
                foreach (Func<int, UInt32, int> write in writes)
                    Assert.Equal(0, write(1, 1));
                Assert.Equal(0, IOControl.SetDio(1, 1, 1));
            }
            finally
            {
                // The driver is reopened in finally so later tests find it open even if an
                // assertion failed.
                Assert.Equal(1, IOControl.Open());
            }
            UInt32 dir0, dir1;
            IOControl.GetDioOutputEnable(0, out dir0);
            IOControl.GetDioOutputEnable(1, out dir1);
            // A fresh open leaves DIO channel 0 as all outputs (0xFF) and channel 1 as all inputs
            // (0x00).
            Assert.Equal(0xFFu, dir0);
            Assert.Equal(0x00u, dir1);

            IOControl.SetDioOutputEnable(0, 0x0f);
            // Opening while already open still returns 1 but keeps the 0x0F written above, so
            // open-time setup runs only once. The value is restored before the assertion so a
            // failure cannot leave it changed.
            Assert.Equal(1, IOControl.Open());
            IOControl.GetDioOutputEnable(0, out dir0);
            IOControl.SetDioOutputEnable(0, 0xff);
            Assert.Equal(0x0Fu, dir0);
        }

        [Fact]
        public void DioWritesShowInvertedOnChannel1()
        {
            UInt32 val;
            try
            {
                IOControl.SetDioByte(0, 0x00);
                Assert.Equal(1, IOControl.SetDio(0, 3, 1));
                IOControl.GetDio(1, out val);
                // Setting bit 3 on channel 0 (0x08) reads back on channel 1 as its complement,
                // 0xF7.
                Assert.Equal(0xF7u, val);

                Assert.Equal(1, IOControl.SetDioByte(5, 0x81));
                IOControl.GetDio(1, out val);
                // A byte written to channel 5, 0x81, also reads on channel 1 inverted, as 0x7E.
                Assert.Equal(0x7Eu, val);
            }
            finally
            {
                IOControl.SetDioByte(0, 0x00);
            }
        }

        [Fact]
        public void GetAiMapsBoardInputsToFixtureAdcs()
        {
            IOControl.SetAo(0, 4095);
            IOControl.SetAo(1, 0);
            try
            {
                // With AO0 at 4095 and AO1 at 0, inputs 0 to 3 must read 2000, 812, 2000 and 812.
                UInt32[] need = { 2000, 812, 2000, 812 };
                UInt32 val;
                for (int ai = 0; ai < 4; ai++)
                {
                    Assert.Equal(1, IOControl.GetAi(ai, out val));
                    Assert.Equal(need[ai], val);
                }
                IOControl.SetAo(1, 4095);
                IOControl.GetAi(7, out val);
                // Even with AO1 raised to 4095, input 7 reads 812.
                Assert.Equal(812u, val);
            }
            finally
            {
                IOControl.SetAo(0, 0);
                IOControl.SetAo(1, 0);
            }
        }

        [Fact]
        public void SetAoClampsAndSetsUpTheChannel()
        {
            UInt32 low, high, status, mode, divide, inverse;
            Assert.Equal(1, IOControl.SetAo(0, 5000));
            IOControl.GetPwmPstn(0, out low);
            IOControl.GetPwmPstn(1, out high);
            IOControl.SetAo(0, 0);
            // SetAo still returns 1 for 5000, but it stores 4095 in position 0 and 0 in position
            // 1. It also leaves the channel with status 1, mode 1, divide 0 and inverse 0.
            Assert.Equal(4095u, low);
            Assert.Equal(0u, high);

            IOControl.GetPwmStatus(0, out status);
            IOControl.GetPwmMode(0, out mode);
            IOControl.GetPwmClockDivide(0, out divide);
            IOControl.GetPwmInverse(0, out inverse);
            Assert.Equal(new UInt32[] { 1, 1, 0, 0 }, new[] { status, mode, divide, inverse });
        }

        /// <summary>
        /// A PWM channel's enable, status, mode, inverse, divide, loop, first position register
        /// (both halves) and first out register.
        /// </summary>
        static UInt32[] ReadPwm(int ch)
        {
            // Index 1, status, is only read: WritePwm skips it, so status shows what the driver
            // derives from enable.
            UInt32[] v = new UInt32[9];
            IOControl.GetPwmEnableTrig(ch, out v[0]);
            IOControl.GetPwmStatus(ch, out v[1]);
            IOControl.GetPwmMode(ch, out v[2]);
            IOControl.GetPwmInverse(ch, out v[3]);
            IOControl.GetPwmClockDivide(ch, out v[4]);
            IOControl.GetPwmLoop(ch, out v[5]);
            IOControl.GetPwmPstn(4 * ch, out v[6]);
            IOControl.GetPwmPstn(4 * ch + 1, out v[7]);
            IOControl.GetPwmOutReg(4 * ch, out v[8]);
            return v;
        }

        static void WritePwm(int ch, UInt32[] v)
        {
            IOControl.SetPwmEnableTrig(ch, v[0]);
            IOControl.SetPwmMode(ch, v[2]);
            IOControl.SetPwmInverse(ch, v[3]);
            IOControl.SetPwmClockDivide(ch, v[4]);
            IOControl.SetPwmLoop(ch, v[5]);
            IOControl.SetPwmPstn(4 * ch, v[6]);
            IOControl.SetPwmPstn(4 * ch + 1, v[7]);
            IOControl.SetPwmOutReg(4 * ch, v[8]);
        }

        [Fact]
        public void PwmFieldsLandInTheirOwnBits()
        {
            int[] channels = { 0, 1, 3 };
            UInt32[][] saved = Array.ConvertAll(channels, ReadPwm);
            // Every field gets a value that differs per channel, so a write landing on the wrong
            // channel or bit shows up. For example, channel 3 gets enable 1, status 1, mode 12,
            // inverse 1, divide 1, loop 9, positions 103 and 203, and out 0x1234567B.
            Func<int, UInt32[]> expected = ch => new UInt32[] { (UInt32)(ch & 1), (UInt32)(ch & 1), (UInt32)(9 + ch), 1,
                (UInt32)(ch % 3 + 1), (UInt32)(12 - ch), (UInt32)(100 + ch), (UInt32)(200 + ch), (UInt32)(0x12345678 + ch) };
            try
            {
                foreach (int ch in channels)
                    WritePwm(ch, expected(ch));
                foreach (int ch in channels)
                    Assert.Equal(expected(ch), ReadPwm(ch));
            }
            finally
            {
                // Each channel gets back the values read before the test, in the same order they
                // were saved.
                for (int i = 0; i < channels.Length; i++)
                    WritePwm(channels[i], saved[i]);
            }
        }
    }
}
