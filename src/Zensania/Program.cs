/*
 * Starts the application, running frmMain as the main window until it closes.
 */
namespace Zensania {
    using System;
    
    internal static class Program {
        
        [MTAThread()]
        static void Main() {
            System.Windows.Forms.Application.Run(new frmMain());
        }
    }
}
