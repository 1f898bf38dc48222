/*
 * Builds the main window around one 80 by 80 GameOfLife: a view that draws and edits the board and
 * a control panel on the right. Its commands are routed by events to the game, and the view and
 * generation label are refreshed each time the game raises NextGenerationCompleted.
 */
using System.Drawing;
using System.Windows.Forms;
using GameOfLifeNS;

public class AppForm: Form {

    GameOfLife gol;

    GOLView golView;
    GOLController golController;

    public AppForm() : base() {
        this.Text = "Game Of Life v1.0";
        this.Size = new Size(800, 600);

        gol = new GameOfLife(new Size(80, 80));

        golView = new GOLView(gol);
        golView.Dock = DockStyle.Fill;
        golView.BackColor = Color.White;
        this.Controls.Add(golView);

        golController = new GOLController(gol);
        golController.Dock = DockStyle.Right;
        golController.BackColor = Color.LightGray;
        this.Controls.Add(golController);

        // Connect GUI with Game Of Life
        golController.Clear += new CommandHandler(gol.Clear);
        golController.Next += new CommandHandler(gol.BuildNextGeneration);
        golController.StartAutoMode += new StartAutoModeCommandHandler(gol.AutoModeStart);
        golController.StopAutoMode += new CommandHandler(gol.AutoModeStop);
        golController.SetStartPattern += new StartPatternHandler(gol.SetStartPattern);
        // Both refresh handlers run on whichever thread raised the event, which during auto mode
        // is the game's background thread.
        gol.NextGenerationCompleted += new NextGenerationCompletedHandler(golView.Invalidate);
        gol.NextGenerationCompleted += new NextGenerationCompletedHandler(golController.InvokeNrOfGeneration);
    }
}
