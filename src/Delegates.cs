/*
 * Declares the callback signatures, for parameterless commands, a generation count, a chosen start
 * pattern and an auto-mode interval, plus the enum listing the selectable start patterns.
 */
using System.Windows.Forms;

namespace GameOfLifeNS {
    public delegate void CommandHandler();
    public delegate void NextGenerationCompletedHandler();
    public delegate void SetNrOfGenerationHandler(int nrOfGeneration);
    public delegate void StartPatternHandler(StartPatterns sp);
    public enum StartPatterns { Block, Snake, Bowl, Ship, Pool, LongShip, Ferry, Beehive, Blinker, Clock, Eight, Glider };
    public delegate void StartAutoModeCommandHandler(int msPerGeneration);
}
