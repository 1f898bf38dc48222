using System;
using System.Windows.Forms;

static class Program {
    /// <summary>
    /// Der Haupteinstiegspunkt für die Anwendung.
    /// </summary>
    [STAThread]
    static void Main() {
        Application.Run(new AppForm());
    }
}
