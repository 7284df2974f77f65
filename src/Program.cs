/*
 * Starts the Windows Forms application on a single-threaded apartment thread with visual styles,
 * showing MainForm.
 */
using System;
using System.Windows.Forms;

namespace stm32gpu
{
    sealed class Program
    {
        [STAThread]
        static void Main(string[] args)
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new MainForm());
        }
    }
}
