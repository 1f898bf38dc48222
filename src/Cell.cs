/// <summary>
/// Holds one board square: whether it is alive and a neighbour count that is rebuilt each
/// generation; Reset clears both but keeps the Id.
/// </summary>
class Cell {
    int id;
    public int NrOfNeighbours;
    public bool IsAlive;

    public Cell() {
        id = 0;
        NrOfNeighbours = 0;
        IsAlive = false;
    }

    public Cell(int Id) {
        id = Id;
        NrOfNeighbours = 0;
        IsAlive = false;
    }

    public int Id {
        get {
            return id;
        }
    }

    public void Reset() {
        NrOfNeighbours = 0;
        IsAlive = false;
    }
}
