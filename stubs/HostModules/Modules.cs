// Stand-in for two modules of the host client, which Ctrl+F12 on a startup splash opens: plain
// windows that say what they stand for.
using System.Drawing;
using System.Windows.Forms;

public class SOLSingleWinUI : Form
{
    public SOLSingleWinUI()
    {
        Text = "SOLSingleWinUI";
        ClientSize = new Size(320, 80);
        Controls.Add(new Label { Dock = DockStyle.Fill, Text = "Stand-in for the host client's single instance module." });
    }
}

namespace ConsoleViewer.Modules
{
    public class frmConsoleViewer : Form
    {
        public frmConsoleViewer()
        {
            Text = "Console Viewer";
            ClientSize = new Size(320, 80);
            Controls.Add(new Label { Dock = DockStyle.Fill, Text = "Stand-in for the host client's console viewer." });
        }
    }
}
