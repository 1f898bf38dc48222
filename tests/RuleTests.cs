using System.Drawing;
using GameOfLifeNS;
using Xunit;

/// <summary>
/// The rules that BuildNextGeneration applies, and the start patterns behaving as their kind says.
/// </summary>
public class RuleTests {

    /// <summary>
    /// Builds a game of the rows' size and touches each '#' alive.
    /// </summary>
    internal static GameOfLife Build(params string[] rows) {
        GameOfLife gol = new GameOfLife(new Size(rows[0].Length, rows.Length));
        for (int y = 0; y < rows.Length; y++) {
            for (int x = 0; x < rows[y].Length; x++) {
                if (rows[y][x] == '#') {
                    gol.TouchCell(new Point(x, y));
                }
            }
        }
        return gol;
    }

    /// <summary>
    /// The public board as rows from the top, '#' for a live cell.
    /// </summary>
    internal static string[] Rows(GameOfLife gol) {
        string[] rows = new string[gol.Size.Height];
        for (int y = 0; y < gol.Size.Height; y++) {
            for (int x = 0; x < gol.Size.Width; x++) {
                rows[y] += gol.Board[y, x].IsAlive ? '#' : '.';
            }
        }
        return rows;
    }

    [Theory]
    // Birth on 3 neighbours, survival on 2.
    [InlineData(new[] { "....", ".##.", ".#..", "...." }, new[] { "....", ".##.", ".##.", "...." })]
    // Death with fewer than 2, and no birth on 2.
    [InlineData(new[] { ".....", ".##..", ".....", ".....", "....#" }, new[] { ".....", ".....", ".....", ".....", "....." })]
    // Death with more than 3 (the centre), survival on 3 (the arms), birth on 3 (the corners).
    [InlineData(new[] { ".....", "..#..", ".###.", "..#..", "....." }, new[] { ".....", ".###.", ".#.#.", ".###.", "....." })]
    // No wrap: a blinker on the left edge loses its left arm instead of reaching the right edge.
    [InlineData(new[] { ".....", "#....", "#....", "#....", "....." }, new[] { ".....", ".....", "##...", ".....", "....." })]
    public void NextGenerationFollowsTheRules(string[] before, string[] after) {
        GameOfLife gol = Build(before);
        gol.BuildNextGeneration();
        Assert.Equal(after, Rows(gol));
        Assert.Equal(1, gol.NrOfGeneration);
    }

    [Theory]
    [InlineData(StartPatterns.Block, 1, 0)]
    [InlineData(StartPatterns.Snake, 1, 0)]
    [InlineData(StartPatterns.Bowl, 1, 0)]
    [InlineData(StartPatterns.Ship, 1, 0)]
    [InlineData(StartPatterns.Pool, 1, 0)]
    [InlineData(StartPatterns.LongShip, 1, 0)]
    [InlineData(StartPatterns.Ferry, 1, 0)]
    [InlineData(StartPatterns.Beehive, 1, 0)]
    [InlineData(StartPatterns.Blinker, 2, 0)]
    [InlineData(StartPatterns.Clock, 2, 0)]
    [InlineData(StartPatterns.Eight, 2, 0)]
    [InlineData(StartPatterns.Glider, 4, 1)]
    public void StartPatternReturnsAfterItsPeriod(StartPatterns sp, int period, int shift) {
        GameOfLife gol = new GameOfLife(new Size(12, 12));
        gol.SetStartPattern(sp);
        string[] start = Rows(gol);
        // The pattern moved by shift cells right and down.
        string[] expected = new string[12];
        for (int y = 0; y < 12; y++) {
            expected[y] = y < shift ? "............" : new string('.', shift) + start[y - shift].Substring(0, 12 - shift);
        }

        for (int i = 1; i <= period; i++) {
            gol.BuildNextGeneration();
            if (i < period) {
                Assert.NotEqual(start, Rows(gol));
            }
        }
        Assert.Equal(expected, Rows(gol));
    }
}
