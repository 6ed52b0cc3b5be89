/*
 * Runs loopback tests on the board through IOControl, which the form opens when it loads. The DIO
 * test writes bytes to DIO channel 0 and expects DIO channel 1 to read their complement. The AI
 * test drives the two analog outputs through SetAo to opposite ends of the range and checks that
 * each pair of analog inputs settles near a set count. Both tests poll with a 2-second timeout,
 * stop at the first mismatch and report the result in textBoxMsg, playing a sound if that box is
 * checked. While "Test forever" is checked, the timer repeats the DIO test and counts the passes.
 */
using System;
using System.Windows.Forms;

using System.Media;
using System.Threading;

using Galvefen;

namespace TestAIB
{
    public partial class Form1 : Form
    {
        /// <summary>
        /// Entry i has only bit i set, so the loop in TestDIO16 can raise one output line at a
        /// time.
        /// </summary>
        byte[] BIT_MASK = new byte[8] {0x01,
                                       0x02,
                                       0x04,
                                       0x08,
                                       0x10,
                                       0x20,
                                       0x40,
                                       0x80};
        /// <summary>
        /// Number of passing timer ticks since the last manual DIO16 run; messages show it only
        /// while the timer runs, so a run made while it is off leaves out the timer count.
        /// </summary>
        int nTimerCount = 0;
        public Form1()
        {
            InitializeComponent();
        }
 
        void MessageError(string format, params object[] args)
        {
            if (checkBoxSound.Checked)
                SystemSounds.Exclamation.Play();
            if (!timer1.Enabled)
                textBoxMsg.Text = "Error: " + string.Format(format, args);
            else
                textBoxMsg.Text = "Error: " + string.Format(format, args) + " Timer=" + nTimerCount.ToString() + " " + DateTime.Now.ToString();           
        }
        void MessageOK(string format, params object[] args)
        {
            if (checkBoxSound.Checked)
                SystemSounds.Hand.Play();
            if (!timer1.Enabled)
                textBoxMsg.Text = "O.K: " + string.Format(format, args);
            else
                textBoxMsg.Text = string.Format("Timer Count={0}", nTimerCount) + " O.K: " + string.Format(format, args);
        }

        /// <summary>
        /// Polls in a tight loop until the exact value appears or time runs out, then returns the
        /// last reading so the caller can compare it. The read's status is not checked; a failed
        /// GetDio leaves val at 0.
        /// </summary>
        UInt32 WaitDiValue(UInt32 need_val)
        {
            TimeOutClass to = new TimeOutClass();
            while(true)
            {
                UInt32 val;
                IOControl.GetDio(1, out val);
                if (need_val == val)
                    return val;
                if (to.IsTimeOut(2))  // 2 Sec TimeOut
                    return val;
            }
        }
        /// <summary>
        /// Expected inputs are the complement of the output byte. All outputs low expects 0xFF; one
        /// bit at a time comes next; all outputs high expects 0x00. Only the first mismatch is
        /// reported.
        /// </summary>
        bool TestDIO16()
        {
            IOControl.SetDioByte(0, 0x00);
            UInt32 ret;
            ret = WaitDiValue(0xff);
            if (ret != 0xff)
            {
                MessageError("DI Need={0:X} Current={1:X}", 0xff, ret); 
                return false;
            }
            for (int i = 0; i < 8; i++)
            {
                IOControl.SetDioByte(0, BIT_MASK[i]);
                // For example, i = 3 writes 0x08 and waits for 0xFF - 0x08 = 0xF7.
                ret = WaitDiValue((UInt32)0xff - BIT_MASK[i]);
                if (ret != 0xff - BIT_MASK[i])
                {
                    MessageError("DIO CH{2}  Need={0:X} Current={1:X}", 0xff - BIT_MASK[i], ret, i);
                    return false;
                }
            }
            IOControl.SetDioByte(0, 0xff);
            ret = WaitDiValue(0x00);
            if (ret != 0x00)
            {
                MessageError("DI Need={0:X} Current={1:X}", 0x00, ret);
                return false;
            }
            MessageOK("Test DIO16");
            return true;
        }

        private void buttonTestDIO16_Click(object sender, EventArgs e)
        {
            // This resets the count, so the next timed run counts from zero.
            nTimerCount = 0;
            TestDIO16();
        }
        private void Form1_Load(object sender, EventArgs e)
        {
            // The result is ignored. If the driver does not open, later writes fail and reads
            // return 0, so the tests report errors rather than crashing.
            IOControl.Open();
        }

        /// <summary>
        /// Any reading within ±10 counts passes, so 812 accepts 802 to 822. On a pass it returns
        /// need_val itself, which makes the caller's equality check succeed.
        /// </summary>
        UInt32 WaitAiValue(UInt32 need_val, int channel)
        {
            int tolerance = 10;
            TimeOutClass to = new TimeOutClass();
            while (true)
            {
                UInt32 val;
                IOControl.GetAi(channel, out val);
                if ((val >= need_val - tolerance) && (val <= need_val + tolerance))
                    return (need_val);
                if (to.IsTimeOut(2))  // 2 Sec TimeOut
                    return val;
            }
        }

        /// <summary>
        /// Each step swaps the two outputs between 0 and 0xFFF. The first input of the pair is
        /// expected to follow output 0 and the second to follow output 1, with each swap exchanging
        /// their expected counts.
        /// </summary>
        void CheckAi(int base_channel)
        {
            IOControl.SetAo(0, 0x000);
            IOControl.SetAo(1, 0xfff);
            UInt32 val, need_val;

            int channel = base_channel;
            need_val = 812;  // -> 2.0 Volt
            val = WaitAiValue(need_val, channel);
            if (val != need_val)
            {
                MessageError("AI{2} Need={0} Current={1}", need_val, val, channel);
                return;
            }

            channel = base_channel + 1;
            need_val = 2000;  // -> 1.0 Volt
            val = WaitAiValue(need_val, channel);
            if (val != need_val)
            {
                MessageError("AI{2} Need={0} Current={1}", need_val, val, channel);
                return;
            }

            IOControl.SetAo(0, 0xfff);
            IOControl.SetAo(1, 0x000);

            channel = base_channel;
            need_val = 2000;  // -> 1.0 Volt
            val = WaitAiValue(need_val, channel);
            if (val != need_val)
            {
                MessageError("AI{2} Need={0} Current={1}", need_val, val, channel);
                return;
            }

            channel = base_channel + 1;
            need_val = 812;  // -> 2.0 Volt
            val = WaitAiValue(need_val, channel);
            if (val != need_val)
            {
                MessageError("AI{2} Need={0} Current={1}", need_val, val, channel);
                return;
            }

            MessageOK("Test AI{0} ~ AI{1}", base_channel, base_channel + 1);          
        }

        private void buttonTestAI0_Click(object sender, EventArgs e)
        {
            CheckAi(0);
            // Both outputs go back to 0 whether the check passed or failed.
            IOControl.SetAo(0, 0x000);
            IOControl.SetAo(1, 0x000);
        }

        private void buttonTestAI2_Click(object sender, EventArgs e)
        {
            CheckAi(2);
            IOControl.SetAo(0, 0x000);
            IOControl.SetAo(1, 0x000);
        }
        private void checkBoxTestContinue_CheckStateChanged(object sender, EventArgs e)
        {
            timer1.Enabled = checkBoxTestContinue.Checked;
        }

        /// <summary>
        /// A failure stops the timer but leaves the checkbox checked. The count goes up only after
        /// MessageOK has shown it, so the first passing tick reports Timer Count=0.
        /// </summary>
        private void timer1_Tick(object sender, EventArgs e)
        {
            if (!TestDIO16())
            { 
                timer1.Enabled = false; 
            }
            else
                nTimerCount++;
        }

    }
}
