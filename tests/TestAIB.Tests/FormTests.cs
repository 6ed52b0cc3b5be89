/*
 * Drives the test window the way a user would, then reads back the message box. ShowForm builds
 * and shows Form1 with sound unchecked, Click presses a named button and returns the message text,
 * and ClickWithFault wraps a click between a fault action and its repair. PumpUntil runs the
 * message loop so repeated runs can make progress. Faults are made by changing IOControl settings
 * directly, and every test undoes them. The tests share those static settings, so parallel runs
 * are switched off.
 */
using System;
using System.Diagnostics;
using System.Windows.Forms;
using Galvefen;
using TestAIB;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace TestAIB.Tests
{
    /// <summary>
    /// The window's jobs, clicked as a user would, on the board stand-in from stubs/.
    /// </summary>
    public class FormTests
    {
        static Form1 ShowForm()
        {
            Form1 form = new Form1();
            ((CheckBox)form.Controls["checkBoxSound"]).Checked = false;
            form.Show();
            return form;
        }

        static string Click(Form1 form, string button)
        {
            ((Button)form.Controls[button]).PerformClick();
            // PerformClick runs the click handler synchronously, so the text read here is the
            // message that handler left behind.
            return form.Controls["textBoxMsg"].Text;
        }

        /// <summary>
        /// Clicks with a fault put on the board, and takes the fault off again.
        /// </summary>
        static string ClickWithFault(Form1 form, string button, Action fault, Action repair)
        {
            fault();
            // The finally block puts the board right even if the click throws, so a fault never
            // carries into later tests.
            try
            {
                return Click(form, button);
            }
            finally
            {
                repair();
            }
        }

        static string PumpUntil(Form1 form, Func<string, bool> done, int seconds)
        {
            Stopwatch watch = Stopwatch.StartNew();
            // DoEvents lets queued window messages run, which is how Form1's repeated work
            // advances. The loop stops when done holds or after the given seconds. Either way the
            // current text is returned, and the caller's assertion decides the result.
            while (!done(form.Controls["textBoxMsg"].Text) && watch.Elapsed.TotalSeconds < seconds)
                Application.DoEvents();
            return form.Controls["textBoxMsg"].Text;
        }

        [Fact]
        public void TestDio16PassesAndFailsWhenInputsDoNotFollow()
        {
            using (Form1 form = ShowForm())
            {
                Assert.Equal("O.K: Test DIO16", Click(form, "buttonTestDIO16"));
                // Making all of DIO channel 1 outputs (0xff) is the fault here. With it in place,
                // the DIO16 check expects FF on the inputs and reads 0.
                Assert.Equal("Error: DI Need=FF Current=0", ClickWithFault(form, "buttonTestDIO16",
                    () => IOControl.SetDioOutputEnable(1, 0xff), () => IOControl.SetDioOutputEnable(1, 0x00)));
            }
        }

        [Fact]
        public void TestAi0PassesAndLeavesOutputsAtZero()
        {
            using (Form1 form = ShowForm())
            {
                Assert.Equal("O.K: Test AI0 ~ AI1", Click(form, "buttonTestAI0"));
                UInt32 a, b;
                // Positions 0 and 4 are the first position registers of PWM channels 0 and 1. Both
                // read 0, so the AI0 test leaves its outputs at zero.
                IOControl.GetPwmPstn(0, out a);
                IOControl.GetPwmPstn(4, out b);
                Assert.Equal(0u, a);
                Assert.Equal(0u, b);
            }
        }

        [Fact]
        public void TestAi2PassesAndFailsWithPwmBStopped()
        {
            using (Form1 form = ShowForm())
            {
                Assert.Equal("O.K: Test AI2 ~ AI3", Click(form, "buttonTestAI2"));
                // With PWM channel 1 disabled, AI2 reads 2000 where 812 was needed.
                Assert.Equal("Error: AI2 Need=812 Current=2000", ClickWithFault(form, "buttonTestAI2",
                    () => IOControl.SetPwmEnableTrig(1, 0), () => IOControl.SetPwmEnableTrig(1, 1)));
            }
        }

        [Fact]
        public void TestForeverCountsPassesAndStopsAtFirstFailure()
        {
            using (Form1 form = ShowForm())
            {
                CheckBox forever = (CheckBox)form.Controls["checkBoxTestContinue"];
                // Under Mono only CheckState, not Checked, raises the CheckStateChanged that Form1 handles.
                forever.CheckState = CheckState.Checked;
                try
                {
                    // The trailing space means only count 2 matches, so "Timer Count=20" does not.
                    // That is the third pass, and it must end with the DIO16 pass message.
                    Assert.StartsWith("Timer Count=", PumpUntil(form, t => t.StartsWith("Timer Count=2 "), 10));
                    Assert.EndsWith(" O.K: Test DIO16", form.Controls["textBoxMsg"].Text);
                    // This fault is put on mid-run, and the test waits up to 10 seconds for the
                    // first error.
                    IOControl.SetDioOutputEnable(1, 0xff);
                    string error = PumpUntil(form, t => t.StartsWith("Error:"), 10);
                    IOControl.SetDioOutputEnable(1, 0x00);
                    Assert.Matches(@"^Error: DI Need=FF Current=0 Timer=\d+ ", error);
                    // Pumping for another second must leave the error text unchanged, which shows
                    // that the repeating run stopped at the failure.
                    PumpUntil(form, t => t != error, 1);
                    Assert.Equal(error, form.Controls["textBoxMsg"].Text);
                }
                finally
                {
                    // This clears the fault and switches off repeating mode so nothing keeps
                    // running after the form is disposed.
                    IOControl.SetDioOutputEnable(1, 0x00);
                    forever.CheckState = CheckState.Unchecked;
                }
            }
        }
    }
}
