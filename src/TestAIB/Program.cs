using System;
using System.Windows.Forms;

namespace TestAIB
{
    static class Program
    {
        /// <summary>
        /// The main entry point: runs the test window.
        /// </summary>
        [STAThread]
        static void Main()
        {
            Application.Run(new Form1());
        }
    }
}
