/*
 * Starts the Windows Forms message loop with FormMain as the main window.
 */
using System;
using System.Windows.Forms;

namespace MainGui
{
    static class Program
    {
        [STAThread]
        static void Main()
        {
            Application.Run(new FormMain());
        }
    }
}
