/*
 * Builds the real window for each test, reaches its private game and controller by reflection, and
 * drives them the way a user would: clicking buttons, typing into text boxes, touching cells and
 * loading files. Results are read back through RuleTests.Rows and the generation label. The
 * auto-mode tests call Pump so the form's message queue keeps running while the test waits.
 */
using System;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using GameOfLifeNS;
using Xunit;

/// <summary>
/// The jobs of the window, driven through the form as Program.Main builds it.
/// </summary>
public class AppFormTests : IDisposable {

    AppForm form;
    GameOfLife gol;
    GOLController controller;

    public AppFormTests() {
        form = new AppForm();
        form.Show();
        gol = Field<GameOfLife>(form, "gol");
        controller = Field<GOLController>(form, "golController");
    }

    public void Dispose() {
        form.Dispose();
    }

    /// <summary>
    /// A misspelt or renamed field makes GetField return null, so the test fails with a
    /// NullReferenceException rather than an assertion message.
    /// </summary>
    static T Field<T>(object owner, string name) {
        return (T)owner.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(owner);
    }

    void Press(string button) {
        Field<Button>(controller, button).PerformClick();
    }

    string Label() {
        return Field<Label>(controller, "nrOfGeneration").Text;
    }

    /// <summary>
    /// Runs the form's messages until done() holds or ms milliseconds have passed.
    /// </summary>
    static void Pump(Func<bool> done, int ms) {
        // done() is checked before the first DoEvents, so Pump returns at once if the condition
        // already holds.
        DateTime end = DateTime.Now.AddMilliseconds(ms);
        while (!done() && DateTime.Now < end) {
            Application.DoEvents();
            Thread.Sleep(5);
        }
    }

    static int Alive(GameOfLife gol) {
        // Splitting on '#' gives one more piece than there are live cells. For example, "#.#"
        // splits into "", ".", "", which is three pieces for two cells.
        return string.Concat(RuleTests.Rows(gol)).Split('#').Length - 1;
    }

    [Fact]
    public void NextBuildsAGenerationAndCountsIt() {
        // TouchCell takes Point(x, y) while Board is indexed [row, column]. The horizontal line in
        // row 10 becomes the vertical line in column 10, so the count stays at 3.
        gol.TouchCell(new Point(9, 10));
        gol.TouchCell(new Point(10, 10));
        gol.TouchCell(new Point(11, 10));
        Press("next");
        Assert.True(gol.Board[9, 10].IsAlive && gol.Board[10, 10].IsAlive && gol.Board[11, 10].IsAlive);
        Assert.Equal(3, Alive(gol));
        Assert.Equal("Generation: #1", Label());
    }

    [Fact]
    public void ClearEmptiesTheBoardAndTheCount() {
        // The lone cell dies at Next, which makes the count 1. The second touch leaves a live cell
        // for Clear to remove.
        gol.TouchCell(new Point(5, 5));
        Press("next");
        gol.TouchCell(new Point(6, 6));
        Press("clear");
        Assert.Equal(0, Alive(gol));
        Assert.Equal("Generation: #0", Label());
    }

    [Fact]
    public void TouchTurnsACellAliveAndDeadAndKeepsTheOthers() {
        gol.TouchCell(new Point(3, 7));
        gol.TouchCell(new Point(4, 7));
        // The cell touched a second time turns dead again, and its neighbour is left alone.
        Assert.True(gol.Board[7, 3].IsAlive && gol.Board[7, 4].IsAlive);
        gol.TouchCell(new Point(3, 7));
        Assert.False(gol.Board[7, 3].IsAlive);
        Assert.Equal(1, Alive(gol));
    }

    [Fact]
    public void ChosenStartPatternStandsAtTheCentre() {
        // This corner cell must be gone afterwards, so choosing a pattern replaces the whole board
        // and does not add to it.
        gol.TouchCell(new Point(0, 0));
        Field<ComboBox>(controller, "startPattern").SelectedIndex = (int)StartPatterns.Glider;
        string[] rows = RuleTests.Rows(gol);
        // On the 80x80 board the 4x4 pattern starts at (80 - 4) / 2 = 38.
        Assert.Equal(new[] { ".#..", "..#.", "###.", "...." }, new[] { rows[38].Substring(38, 4), rows[39].Substring(38, 4), rows[40].Substring(38, 4), rows[41].Substring(38, 4) });
        Assert.Equal(5, Alive(gol));
    }

    [Fact]
    public void AutomodeBuildsGenerationsUntilStopped() {
        Field<TextBox>(controller, "msPerGeneration").Text = "10";
        Press("autoMode");
        Assert.False(Field<Button>(controller, "next").Enabled);
        Pump(() => gol.NrOfGeneration >= 3, 10000);
        Press("autoMode");
        Assert.True(Field<Button>(controller, "next").Enabled);
        // The first wait lets any generation already under way finish. The second wait proves no
        // more generations arrive.
        Pump(() => false, 300);
        int stopped = gol.NrOfGeneration;
        Pump(() => false, 300);
        Assert.True(stopped >= 3);
        Assert.Equal(stopped, gol.NrOfGeneration);
        Assert.Equal("Generation: #" + stopped, Label());
    }

    [Fact]
    public void AutomodeRestartedWithinOneIntervalRunsOneThread() {
        TextBox ms = Field<TextBox>(controller, "msPerGeneration");
        ms.Text = "100";
        Press("autoMode");
        // The restart comes within 20 ms of generation 1, well inside the 100 ms interval.
        Pump(() => Label() == "Generation: #1", 10000);
        Thread.Sleep(20);
        Press("autoMode");
        ms.Text = "5000";
        Press("autoMode");
        Pump(() => false, 500);
        // If a second loop were still running at 100 ms, the label would pass #2 within the 500 ms
        // wait.
        Assert.Equal("Generation: #2", Label());
        Press("autoMode");
    }

    [Fact]
    public void TouchesDuringAutomodeKeepTheBoardWhole() {
        // The Block lands on rows and columns 39 and 40, and it never changes from one generation
        // to the next.
        gol.SetStartPattern(StartPatterns.Block);
        // With a 0 ms interval, the touches are interleaved with generations as tightly as
        // possible.
        Field<TextBox>(controller, "msPerGeneration").Text = "0";
        Press("autoMode");
        for (int i = 0; i < 200; i++) {
            gol.TouchCell(new Point(0, 0));
            Application.DoEvents();
        }
        Press("autoMode");
        Pump(() => false, 100);
        Assert.True(gol.Board[39, 39].IsAlive && gol.Board[39, 40].IsAlive && gol.Board[40, 39].IsAlive && gol.Board[40, 40].IsAlive);
        // Whether the lone corner cell is alive depends on where the last touch fell between
        // generations, so it is left out of the count.
        Assert.Equal(4, Alive(gol) - (gol.Board[0, 0].IsAlive ? 1 : 0));
    }

    [Fact]
    public void SavedPatternLoadsBackWithItsSizeAndCells() {
        // The three rows make a board 4 cells wide and 3 tall, with live cells at (0,0) and (3,2).
        GameOfLife saved = RuleTests.Build("#...", "....", "...#");
        string file = Path.GetTempFileName();
        saved.SavePattern(file);
        int refreshed = 0;
        gol.NextGenerationCompleted += new NextGenerationCompletedHandler(() => refreshed++);
        gol.LoadPattern(file);
        File.Delete(file);
        Assert.Equal(new Size(4, 3), gol.Size);
        Assert.Equal(RuleTests.Rows(saved), RuleTests.Rows(gol));
        // Loading a pattern raises NextGenerationCompleted exactly once.
        Assert.Equal(1, refreshed);
    }

    [Theory]
    [InlineData("<gameoflife><board height=\"3\"/><pattern/></gameoflife>")]
    [InlineData("<gameoflife><board height=\"3\" width=\"4\"/><pattern>")]
    public void InvalidPatternFileChangesNothing(string xml) {
        // The two files are broken in different ways: the first board has no width, and the second
        // document is never closed. Both must leave the 80x80 board and its single live cell
        // unchanged.
        gol.TouchCell(new Point(1, 1));
        string file = Path.GetTempFileName();
        File.WriteAllText(file, xml);
        gol.LoadPattern(file);
        File.Delete(file);
        Assert.Equal(new Size(80, 80), gol.Size);
        Assert.Equal(1, Alive(gol));
        Assert.True(gol.Board[1, 1].IsAlive);
    }
}
