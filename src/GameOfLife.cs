/*
 * Runs Conway's Game of Life on a fixed-size grid of Cell objects. Every operation that changes
 * the board writes its result into the background buffer, swaps the buffers, resets the new
 * background where needed, and then raises NextGenerationCompleted after leaving the lock so
 * listeners can redraw. Generations come from single BuildNextGeneration calls or from the
 * auto-mode thread, and file loading and saving go through GOLXml.
 */
using System.Threading;
using System.Drawing;
using System.Collections;
using System.Xml;
using GameOfLifeNS;

/// <summary>
/// Double-buffered board: publicBoard is what the view reads, and backgroundBoard is where the next
/// state is built before switchBuffer swaps the two. Every change of the buffers holds boardLock, so
/// a touch, clear or load never runs into a generation of the auto-mode thread.
/// </summary>
class GameOfLife {

    public event NextGenerationCompletedHandler NextGenerationCompleted;

    Cell[,] boardBuffer1;
    Cell[,] boardBuffer2;
    Cell[,] publicBoard;
    Cell[,] backgroundBoard;
    Size size;

    bool doAutoMode;
    Thread autoModeThread;
    object boardLock = new object();
    int msPerGeneration;
    int nrOfGeneration;

    public GameOfLife(Size size) {
        this.size = size;
        doAutoMode = false;
        msPerGeneration = 5000;
        nrOfGeneration = 0;
        CreateBoard(size);
    }

    public Cell[,] Board {
        get {
            return this.publicBoard;
        }
    }

    public Size Size {
        get {
            return this.size;
        }
    }

    public int NrOfGeneration {
        get {
            return nrOfGeneration;
        }
    }

    private void switchBuffer() {
        // Both references flip between the two buffers, so they keep pointing at different arrays
        // as long as they did before the call.
        publicBoard = (publicBoard == boardBuffer1) ? boardBuffer2 : boardBuffer1;
        backgroundBoard = (backgroundBoard == boardBuffer1) ? boardBuffer2 : boardBuffer1;
    }

    private void CreateBoard(Size size) {
        this.size = size;
        // Fresh Cell objects start dead with zero neighbours, which is the reset background state
        // that BuildNextGeneration needs.
        boardBuffer1 = new Cell[size.Height, size.Width];
        boardBuffer2 = new Cell[size.Height, size.Width];
        for (int y = 0; y < size.Height; y++) {
            for (int x = 0; x < size.Width; x++) {
                boardBuffer1[y, x] = new Cell();
                boardBuffer2[y, x] = new Cell();
            }
        }
        publicBoard = boardBuffer1;
        backgroundBoard = boardBuffer2;
    }

    public void LoadPattern(string filename) {
        if (GOLXml.ValidateXml(filename)) {
            XmlDocument doc = GOLXml.OpenXmlDoc(filename);
            Size size = GOLXml.GetBoardSize(doc);
            Point[] cells = GOLXml.GetLivingCells(doc);

            lock (boardLock) {
                CreateBoard(size);
                for (int i = 0; i < cells.Length; i++) {
                    backgroundBoard[cells[i].Y, cells[i].X].IsAlive = true;
                }

                // After the swap the loaded cells are public, and the other new buffer, still
                // untouched, becomes the background.
                switchBuffer();
            }

            if (NextGenerationCompleted != null) {
                NextGenerationCompleted();
            }
        }
    }

    public void SavePattern(string filename) {
        ArrayList cells = new ArrayList();
        lock (boardLock) {
            for (int i = 0; i < size.Height; i++) {
                for (int j = 0; j < size.Width; j++) {
                    if (publicBoard[i, j].IsAlive) {
                        cells.Add(new Point(j, i));
                    }
                }
            }
        }

        GOLXml.SaveBoardState(size, cells, filename);
    }

    /// <summary>
    /// Each start launches a new background thread, which loops until AutoModeStop clears
    /// doAutoMode or a later start replaces it. The thread can finish at most one more generation
    /// after the stop.
    /// </summary>
    public void AutoModeStart(int msPerGeneration) {
        this.msPerGeneration = msPerGeneration;
        doAutoMode = true;

        // new thread
        Thread thread = new Thread(new ThreadStart(this.AutoMode));
        thread.IsBackground = true;
        autoModeThread = thread;
        thread.Start();
    }

    public void AutoModeStop() {
        doAutoMode = false;
    }

    private void AutoMode() {
        while (doAutoMode && autoModeThread == Thread.CurrentThread) {
            BuildNextGeneration();
            // The flag is checked again only after the sleep returns, so a stop can take up to
            // msPerGeneration milliseconds to end the thread.
            Thread.Sleep(msPerGeneration);
        }
    }

    public void Clear() {
        lock (boardLock) {
            // Both buffers are reset, so the swap leaves a blank public board and a blank
            // background.
            ClearBoard(backgroundBoard);
            ClearBoard(publicBoard);
            switchBuffer();
            nrOfGeneration = 0;
        }

        if (NextGenerationCompleted != null) {
            NextGenerationCompleted();
        }

    }

    public void SetStartPattern(StartPatterns sp) {        
        lock (boardLock) {
            ClearBoard(backgroundBoard);
            ClearBoard(publicBoard);

            // Centres the 4 by 4 pattern; on the 80 by 80 board (80 - 4) / 2 = 38, so rows and
            // columns 38 to 41 are set.
            int offsetX = (size.Width - 4) / 2;
            int offsetY = (size.Height - 4) / 2;

            bool[,] pattern = GOLStartPattern.GetStartPattern(sp);

            for (int y = offsetY; y < offsetY + 4; y++) {
                for (int x = offsetX; x < offsetX + 4; x++) {
                    backgroundBoard[y, x].IsAlive = pattern[y - offsetY, x - offsetX];
                }
            }

            switchBuffer();
        }

        if (NextGenerationCompleted != null) {
            NextGenerationCompleted();
        }
    }

    private void ClearBoard(Cell[,] board) {
        for (int y = 0; y < size.Height; y++) {
            for (int x = 0; x < size.Width; x++) {
                board[y, x].Reset();
            }
        }
    }

    /// <summary>
    /// Adds one to the count of each in-bounds neighbour of a live cell, up to eight of them; a
    /// cell on an edge has fewer because the grid does not wrap.
    /// </summary>
    private void IncrementNeighbours(int y, int x) {
        for (int i = y - 1; i < y + 2; i++) {
            if (i >= 0 && i < size.Height) {
                for (int j = x - 1; j < x + 2; j++) {
                    if (j >= 0 && j < size.Width) {
                        if (j != x || i != y) {
                            backgroundBoard[i,j].NrOfNeighbours++;
                        }
                    }
                }
            }
        }
    }

    public void BuildNextGeneration() {
        lock (boardLock) {
            // First pass: counts live neighbours into the background buffer, which must start
            // reset so that each count begins at zero.
            for (int y = 0; y < size.Height; y++) {            
                for (int x = 0; x < size.Width; x++) {
                    if (publicBoard[y, x].IsAlive) {
                        IncrementNeighbours(y, x);
                    }
                }
            }

            for (int y = 0; y < size.Height; y++) {
                for (int x = 0; x < size.Width; x++) {
                    // Second pass applies the rules to cells that start dead. Under two or over
                    // three neighbours leaves a cell dead, exactly three brings it to life, and
                    // exactly two keeps it alive only if it is alive on the public board. So a
                    // live cell with one neighbour dies, and a dead cell next to three live ones
                    // is born.
                    if (backgroundBoard[y, x].NrOfNeighbours < 2) {
                        backgroundBoard[y, x].IsAlive = false;
                    }
                    if (backgroundBoard[y, x].NrOfNeighbours == 2 && publicBoard[y, x].IsAlive) {
                        backgroundBoard[y, x].IsAlive = true;
                    }

                    if (backgroundBoard[y, x].NrOfNeighbours > 3) {
                        backgroundBoard[y, x].IsAlive = false;
                    }
                    if (backgroundBoard[y, x].NrOfNeighbours == 3) {
                        backgroundBoard[y, x].IsAlive = true;
                    }
                }
            }
            // The new generation becomes public, and the old public board is reset to serve as the
            // next background.
            switchBuffer();
            ClearBoard(backgroundBoard);

            nrOfGeneration++;
        }
        // Raised after the lock is released, so the controller's blocking Invoke to the UI thread
        // never waits while the lock is held.
        if (NextGenerationCompleted != null) {
            NextGenerationCompleted();
        }
    }

    public void TouchCell(Point location) {
        lock (boardLock) {
            // turn all alive cells to background
            for (int y = 0; y < size.Height; y++) {
                for (int x = 0; x < size.Width; x++) {
                    // Only live cells are copied, because the background was reset after the last
                    // swap and is dead everywhere else.
                    if (publicBoard[y, x].IsAlive) {
                        backgroundBoard[y, x].IsAlive = true;
                    }
                }
            }
        
            // touched cell to start board
            backgroundBoard[location.Y, location.X].IsAlive = !backgroundBoard[location.Y, location.X].IsAlive;

            switchBuffer();
            ClearBoard(backgroundBoard);
        }
        // TouchCellCompleted => View.Invalidate
        if (NextGenerationCompleted != null) {
            NextGenerationCompleted();
        }
    }
}
