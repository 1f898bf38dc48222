using GameOfLifeNS;

/// <summary>
/// The 4x4 start patterns, one row of four strings per StartPatterns value in declaration order,
/// rows from the top and '#' for a live cell.
/// </summary>
static class GOLStartPattern {

    static readonly string[,] patterns = {
        { "....", ".##.", ".##.", "...." }, // Block
        { "....", "##.#", "#.##", "...." }, // Snake
        { ".#..", "#.#.", ".#..", "...." }, // Bowl
        { "##..", "#.#.", ".##.", "...." }, // Ship
        { ".##.", "#..#", "#..#", ".##." }, // Pool
        { "##..", "#.#.", ".#.#", "..##" }, // LongShip
        { ".#..", "#.#.", ".#.#", "..#." }, // Ferry
        { ".##.", "#..#", ".##.", "...." }, // Beehive
        { "....", "###.", "....", "...." }, // Blinker
        { "..#.", "#.#.", ".#.#", ".#.." }, // Clock
        { "##..", "##..", "..##", "..##" }, // Eight
        { ".#..", "..#.", "###.", "...." }  // Glider
    };

    /// <summary>
    /// Returns the pattern indexed [row, column], true for a live cell.
    /// </summary>
    public static bool[,] GetStartPattern(StartPatterns sp) {
        bool[,] pattern = new bool[4, 4];
        for (int y = 0; y < 4; y++) {
            for (int x = 0; x < 4; x++) {
                pattern[y, x] = patterns[(int)sp, y][x] == '#';
            }
        }
        return pattern;
    }
}
