/*
 * Draws the board as a grid of squares scaled to the panel, and maps mouse clicks back to cells so
 * the clicked one is toggled through the game.
 */
using System.Windows.Forms;
using System.Drawing;

class GOLView : Panel {

    GameOfLife gol;
    int cellSize;
    int margin;

    public GOLView(GameOfLife gol) : base() {
        this.gol = gol;
        this.BorderStyle = BorderStyle.FixedSingle;
        this.margin = 5;        
        this.DoubleBuffered = true;
    }

    protected override void OnPaint(PaintEventArgs e) {
        base.OnPaint(e);

        int width;
        int height;
        int size;
        Brush liveBrush;
        Brush backgroundBrush;
        int cellX;
        int cellY;
        int x;
        int y;

        width = gol.Size.Width;
        height = gol.Size.Height;

        size = width > height ? width : height;
        // Fits the larger board side into the smaller panel side, leaving one pixel per cell for
        // the gaps. For an 80 by 80 board in a panel 560 pixels high, (560 - 80) / 80 gives 6.
        this.cellSize = (((this.Width > this.Height ? this.Height : this.Width) - size) / size);

        liveBrush = new SolidBrush(Color.CornflowerBlue);
        backgroundBrush = new SolidBrush(Color.LightGray);
        for (y = 0; y < height; y++) {
            for (x = 0; x < width; x++) {
                cellX = (x * cellSize) + x + margin;
                cellY = (y * cellSize) + y + margin;

                if (gol.Board[y, x].IsAlive) {
                    e.Graphics.FillRectangle(liveBrush, cellX, cellY, cellSize, cellSize);
                } else {
                    e.Graphics.FillRectangle(backgroundBrush, cellX, cellY, cellSize, cellSize);
                }
            }
        }
        liveBrush.Dispose();
        backgroundBrush.Dispose();
    }

    protected override void OnMouseDown(MouseEventArgs e) {
        base.OnMouseDown(e);
        
        // Inverts the drawing formula using the step cellSize + 1 from the last paint; the range
        // check drops clicks past the grid.
        int x = (e.X - margin) / (cellSize + 1);
        int y = (e.Y - margin) / (cellSize + 1);
        if (x > -1 && x < gol.Size.Width && y > -1 && y < gol.Size.Height) {
            gol.TouchCell(new Point(x, y));
        }
    }
}
