/*
 * Lays out a right-hand panel of controls stacked top to bottom, each placed a margin below the
 * Bottom of the one before, and turns their clicks into calls on the game. Load and save call the
 * GameOfLife directly through file dialogs, while clear, next, start pattern and auto mode raise
 * events that the owning form connects to the game. The doingAutoMode flag decides which half of
 * the auto-mode toggle a click performs, and next and clear are disabled while a run is active.
 * The generation label is refreshed through InvokeNrOfGeneration, which may be called from the
 * game's worker thread.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using GameOfLifeNS;

class GOLController : Panel {

    GameOfLife gol;
    Button load;
    Button save;
    Button next;
    Button clear;
    ComboBox startPattern;
    StartPatterns[] availablePatterns;
    Button autoMode;
    TextBox msPerGeneration;
    bool doingAutoMode;
    Label nrOfGeneration;

    public event CommandHandler Clear;
    public event CommandHandler Next;   
    public event StartPatternHandler SetStartPattern;
    public event StartAutoModeCommandHandler StartAutoMode;
    public event CommandHandler StopAutoMode;
 

    public GOLController(GameOfLife gol) : base() {
        this.gol = gol;
        doingAutoMode = false;

        int margin = 5;
        int width = 100;    

        // Load Button
        load = new Button();
        load.Text = "Load Pattern";
        load.Location = new Point(margin, margin);
        load.Width = width;
        load.Click += new EventHandler(load_Click);
        this.Controls.Add(load);
        
        // Save Button
        save = new Button();
        save.Text = "Save Pattern";
        save.Location = new Point(margin, load.Bottom + margin);
        save.Width = width;
        save.Click += new EventHandler(save_Click);
        this.Controls.Add(save);

        // Clear
        clear = new Button();
        clear.Text = "Clear";
        clear.Location = new Point(margin, save.Bottom + margin);
        clear.Width = width;
        clear.Click += new EventHandler(clear_Click);
        this.Controls.Add(clear);

        // Next
        next = new Button();
        next.Text = "Next";
        next.Location = new Point(margin, clear.Bottom + margin);
        next.Width = width;
        next.Click += new EventHandler(next_Click);
        this.Controls.Add(next);

        // Start pattern
        startPattern = new ComboBox();
        startPattern.DropDownStyle = ComboBoxStyle.DropDownList;
        startPattern.Location = new Point(margin, next.Bottom + margin);
        startPattern.Width = width;
        startPattern.SelectedIndexChanged += new EventHandler(startPattern_SelectedIndexChanged);
        // Enum.GetNames and Enum.Parse fill availablePatterns and the combo box items in one pass,
        // so index i of both names the same pattern.
        string[] names = Enum.GetNames(typeof(StartPatterns));
        availablePatterns = new StartPatterns[names.Length];
        for (int i = 0; i < names.Length; i++) {
            availablePatterns[i] = (StartPatterns)Enum.Parse(typeof(StartPatterns), names[i]);
            startPattern.Items.Add(names[i]);
        }
        this.Controls.Add(startPattern);

        // AutoMode
        autoMode = new Button();
        autoMode.Text = "Start Automode";
        autoMode.Location = new Point(margin, startPattern.Bottom + margin);
        autoMode.Width = width;
        autoMode.Click += new EventHandler(autoMode_Click);
        this.Controls.Add(autoMode);

        msPerGeneration = new TextBox();
        msPerGeneration.TextAlign = HorizontalAlignment.Right;
        // Default delay between generations in milliseconds; it is parsed only when auto mode
        // starts, so an edit during a run takes effect at the next start.
        msPerGeneration.Text = "1000";
        msPerGeneration.Location = new Point(margin, autoMode.Bottom + margin);
        msPerGeneration.Width = width - 25;
        this.Controls.Add(msPerGeneration);

        Label ms = new Label();
        ms.Text = "ms";
        ms.Location = new Point(msPerGeneration.Right + margin, msPerGeneration.Top);
        ms.Width = 20;
        ms.Height = msPerGeneration.Height;
        this.Controls.Add(ms);

        // Nr of gereation
        nrOfGeneration = new Label();
        nrOfGeneration.Text = "Generation: #0";
        nrOfGeneration.Location = new Point(margin, ms.Bottom + margin);
        nrOfGeneration.Width = width;

        this.Controls.Add(nrOfGeneration);
    }

    private void load_Click(object sender, EventArgs e) {
        OpenFileDialog o = new OpenFileDialog();
        o.Filter = "XML files (*.xml)|*.xml|All files (*.*)|*.*";
        // Cancelling the dialog leaves the board untouched.
        if (o.ShowDialog() != DialogResult.OK) {
            return;
        }
        gol.LoadPattern(o.FileName);
    }

    private void save_Click(object sender, EventArgs e) {
        SaveFileDialog s = new SaveFileDialog();
        s.Filter = "XML files (*.xml)|*.xml|All files (*.*)|*.*";
        if (s.ShowDialog() != DialogResult.OK) {
            return;
        }
        gol.SavePattern(s.FileName);
    }

    private void clear_Click(object sender, EventArgs e) {
        if (Clear != null) {
            Clear();
        }
    }

    private void next_Click(object sender, EventArgs e) {
        if (Next != null) {
            Next();
        }
    }

    private void startPattern_SelectedIndexChanged(object sender, EventArgs e) {
        if (SetStartPattern != null) {
            // A DropDownList selection comes from the listed items, so its index is looked up
            // directly in availablePatterns.
            SetStartPattern(availablePatterns[startPattern.SelectedIndex]);
        }
    }

    private void autoMode_Click(object sender, EventArgs e) {
        int sleep;
        // Starting: the text is parsed first, so a bad value leaves the buttons, the flag and the
        // game unchanged, because each catch returns before the toggle at the end.
        if (!doingAutoMode) {            
            try {
                // int.Parse throws FormatException for non-numeric text and OverflowException for
                // values outside int, for example 3000000000; both are caught below.
                sleep = int.Parse(msPerGeneration.Text);
                autoMode.Text = "Stop Automode";
                next.Enabled = false;
                clear.Enabled = false;
                // The start event is raised only when both the start and the stop events have
                // handlers; the button state switches either way.
                if (StartAutoMode != null && StopAutoMode != null) {
                    StartAutoMode(sleep);
                }                
            } catch(ArgumentException) {
                MessageBox.Show("Der Wert fuer die Anzahl der Millisekunden / Generation ist fehlerhaft.", "Game Of Life", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return;
            } catch (FormatException) {
                MessageBox.Show("Der Wert fuer die Anzahl der Millisekunden / Generation ist fehlerhaft.", "Game Of Life", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return;
            } catch (OverflowException) {
                MessageBox.Show("Der Wert fuer die Anzahl der Millisekunden / Generation ist fehlerhaft.", "Game Of Life", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return;
            }
            
        } else {
            autoMode.Text = "Start Automode";
            next.Enabled = true;
            clear.Enabled = true;
            if (StartAutoMode != null && StopAutoMode != null) {
                StopAutoMode();
            }                
        }
        // Reached only after a successful start or after a stop, so the flag follows the button
        // text.
        doingAutoMode = !doingAutoMode;
    }

    public void InvokeNrOfGeneration() {
        // Control.Invoke runs SetNrOfGeneration on the thread that owns the panel and waits for it
        // to finish, so a call from the auto-mode thread still updates the label on the UI thread.
        // The count is read from the game at the time of this call.
        this.Invoke(new SetNrOfGenerationHandler(this.SetNrOfGeneration), new object[] { gol.NrOfGeneration });
    }

    private void SetNrOfGeneration(int nr) {
        nrOfGeneration.Text = "Generation: #" + nr.ToString();
    }
}
