/*
 * Runs the game. A DispatcherTimer ticks every curFallStep seconds, and each tick either spawns
 * the waiting piece, when isCanCreateGeometry is set, or moves the current piece one row down.
 * Once that move is blocked, CalculateScore writes the piece into App.GameCanvas, ends the game if
 * row 0 is occupied, clears full rows, scores, may raise the level and spawns the next piece at
 * once. Key presses call the same Move and Rotation between ticks.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using Tetris.Blocks;

namespace Tetris
{
    public partial class MainPage : UserControl
    {
        DispatcherTimer timer = new DispatcherTimer();
        /// <summary>
        /// Set only by CreateBlockImmediately; the tick that sees it spawns a piece instead of
        /// moving one.
        /// </summary>
        bool isCanCreateGeometry;
        BlockGeometry curGeometry = null;
        BlockGeometry nextGeometry = null;
        Dictionary<int, string> dictBlocks = new Dictionary<int, string>();
        double initFallStep = 0.5; //Initial drop step 
        double curFallStep; //Current drop step
        /// <summary>
        /// Subtracted once per level, so after the eight possible level-ups the interval is 0.5 - 8
        /// × 0.05 = 0.1 seconds.
        /// </summary>
        double fallSpeedupStep = 0.05; //Drop acceleration step 
        /// <summary>
        /// Points for the first cleared row at level 1; doubled on each level-up.
        /// </summary>
        int initScoreStep = 100;
        int curScoreStep; //Current score step
        /// <summary>
        /// Score thresholds for leaving each level; curTollGate indexes them and the level shown is
        /// curTollGate + 1.
        /// </summary>
        int[] tollGate = { 1000, 5000, 15000, 35000, 75000, 150000, 300000, 600000, 1200000 };
        int curTollGate = 0;
        int totalScore = 0;
        App app;
        InputNameWindow win = new InputNameWindow();

        public MainPage()
        {
            InitializeComponent();
            dictBlocks.Add(1, "LineBlock");
            dictBlocks.Add(2, "LRightAngleBlock");
            dictBlocks.Add(3, "RRightAngleBlock");
            dictBlocks.Add(4, "LZBlock");
            dictBlocks.Add(5, "RZBlock");
            dictBlocks.Add(6, "SquareBlock");
            dictBlocks.Add(7, "TBlock");
            this.KeyDown += new KeyEventHandler(OnKeyDown);
            timer.Tick += new EventHandler(timer_Tick);
            app = Application.Current as App;
            this.lbRankingList.ItemsSource = app.GameRankingList;
            win.Closed += new EventHandler(win_Closed);
        }

        //Keyboard operations 
        void OnKeyDown(object sender, KeyEventArgs e)
        {
            // Start is enabled before the first game, while paused and after game over, so keys
            // are ignored then and curGeometry is never null when used below.
            if (btStart.IsEnabled == true)
                return;
            if (e.Key == Key.Up) //Rotation
            {
                curGeometry.Rotation();
            }
            if (e.Key == Key.Left) //Move left
            {
                curGeometry.Move(new Point(curGeometry.RelativelyPosition.X - 1,
                    curGeometry.RelativelyPosition.Y), false);
            }
            if (e.Key == Key.Right) //Move right
            {
                curGeometry.Move(new Point(curGeometry.RelativelyPosition.X + 1,
                    curGeometry.RelativelyPosition.Y), false);
            }
            if (e.Key == Key.Down) //Move down
            {
                // Two steps per press; once blocked, IsStop is set and the landing is handled on
                // the next timer tick.
                for (int i = 0; i < 2; i++)
                {
                    curGeometry.Move(new Point(curGeometry.RelativelyPosition.X,
                        curGeometry.RelativelyPosition.Y + 1), true);
                }
            }
            if (e.Key == Key.Space) //Drop to the bottom
            {
                // Twenty steps cover the full 20-row height, so the piece always reaches its
                // resting place.
                for (int i = 0; i < 20; i++)
                {
                    curGeometry.Move(new Point(curGeometry.RelativelyPosition.X,
                        curGeometry.RelativelyPosition.Y + 1), true);
                }
            }
        }

        //Click Start button 
        private void btStart_Click(object sender, RoutedEventArgs e)
        {
            //Set button status
            btStart.IsEnabled = false;
            this.btClearRankingList.IsEnabled = false;

            //Set score rules
            curTollGate = 0;
            totalScore = 0;
            lbTollGate.Text = (curTollGate + 1).ToString();
            lbScore.Text = totalScore.ToString();
            curFallStep = initFallStep;
            curScoreStep = initScoreStep;

            #region [Clear the grid]
            //Clear the grid 
            for (int i = 0; i < 10; i++)
            {
                for (int j = 0; j < 20; j++)
                {
                    // Every cell of the 10 × 20 board gets a null entry, which the move checks
                    // treat as free.
                    App.GameCanvas[new Point(i, j)] = null;
                }
            }
            //Clear the screen
            gameArea.Children.Clear();
            // The next piece is set to a line below, so every game starts with a LineBlock.
            previewArea.Children.Clear();
            //Prepare the next block 
            nextGeometry = new LineBlock();
            //Start timer 
            timer.Interval = TimeSpan.FromSeconds(curFallStep);
            timer.Start();
            //Set button status 
            btStart.Content = "开始";
            // The pause button's label doubles as its running or paused state, which btPause_Click
            // compares against.
            btPause.IsEnabled = true;
            btPause.Content = "暂停";
            btPause.IsEnabled = true;
            #endregion

            CreateBlockImmediately();
        }

        //Click Empty Ranking list button 
        private void btClearRankingList_Click(object sender, RoutedEventArgs e)
        {
            app.ClearRankingList();
            BindRankingList();
        }

        //Click Pause button 
        private void btPause_Click(object sender, RoutedEventArgs e)
        {
            // The label tells the two states apart: pausing stops the timer and enables Start,
            // which also makes OnKeyDown ignore keys; resuming does the reverse.
            if (btPause.Content.ToString() == "暂停")
            {
                timer.Stop(); //Stop the timer 
                this.btPause.Content = "继续";
                this.btStart.Content = "重新开始";
                this.btStart.IsEnabled = true;
            }
            else
            {
                timer.Start(); //Restart the timer 
                btPause.Content = "暂停";
                btStart.Content = "开始";
                this.btStart.IsEnabled = false;
            }
        }

        /// <summary>
        /// Sets the spawn flag and runs a tick directly, so the new piece appears now instead of
        /// one interval later.
        /// </summary>
        void CreateBlockImmediately()
        {
            //Create a block if and only if the current block stays; 
            //Immediate handling below dispatches (ie compose an event trigger) 
            //Perform dispatch to create a block 
            isCanCreateGeometry = true;
            timer_Tick(timer, new EventArgs());
        }

        private void CreateBlock()
        {
            // The flag is cleared here so the following ticks move the piece rather than spawning
            // again.
            if (!isCanCreateGeometry)
                return;
            else
                isCanCreateGeometry = false;
            // The waiting piece becomes current and is moved from preview coordinates to its spawn
            // cell.
            curGeometry = nextGeometry;
            //Initialize the block's position 
            curGeometry.SetPosition();
            //Randomly creating a next block
            Random rd = new Random();
            // Next(1, 8) returns 1 to 7, each a key of dictBlocks, so every draw picks one of the
            // seven shapes.
            int i = rd.Next(1, 8);
            switch (dictBlocks[i])
            {
                case "LineBlock":
                    nextGeometry = new LineBlock();
                    break;
                case "LRightAngleBlock":
                    nextGeometry = new LRightAngleBlock();
                    break;
                case "RRightAngleBlock":
                    nextGeometry = new RRightAngleBlock();
                    break;
                case "LZBlock":
                    nextGeometry = new LZBlock();
                    break;
                case "RZBlock":
                    nextGeometry = new RZBlock();
                    break;
                case "SquareBlock":
                    nextGeometry = new SquareBlock();
                    break;
                case "TBlock":
                    nextGeometry = new TBlock();
                    break;
                default:
                    break;
            }
            //Initialize the next block 
            nextGeometry.SetPriviewPosition();
            previewArea.Children.Clear();
            foreach (SingleBlock block in nextGeometry.Blocks)
            {
                previewArea.Children.Add(block);
            }
            //Draw the block
            foreach (SingleBlock block in curGeometry.Blocks)
            {
                // These controls stay on the game area after landing; CalculateScore removes them
                // only when their row is cleared.
                this.gameArea.Children.Add(block);
            }
        }

        void timer_Tick(object sender, EventArgs e) //work every intervals 
        {
            // A spawning tick does not also move the piece, so a new piece first falls on the
            // following tick.
            if (isCanCreateGeometry)
            {
                CreateBlock();
            }
            else
            {
                curGeometry.Move(new Point(curGeometry.RelativelyPosition.X,
                    curGeometry.RelativelyPosition.Y + 1), true);
                CalculateScore();
            }
        }

        void CalculateScore() //Calculate scores 
        {
            if (curGeometry.IsStop == false) //Continue if the block stays; otherwise calculate scores 
                return;
            //The Sinale blocks composed of a block who stay 
            foreach (SingleBlock block in curGeometry.Blocks)
            {
                double x = block.AbsolutePosition.X + curGeometry.RelativelyPosition.X;
                double y = block.AbsolutePosition.Y + curGeometry.RelativelyPosition.Y;
                // Each landed block is stored under its absolute cell, making it an obstacle for
                // later pieces.
                App.GameCanvas[new Point(x, y)] = block;
            }

            if (curGeometry.IsStop)
            {
                for (int i = 0; i < 10; i++)
                {
                    Point p = new Point(i, 0);
                    // Any settled block in the top row ends the game before rows are cleared or
                    // scored.
                    if (App.GameCanvas[p] != null)
                    {
                        GameOver();
                        return;
                    }
                }
            }
            //Record the line of elimination 
            List<int> lineList = new List<int>();
            // Rows are scanned bottom-up, so lineList holds full row numbers in descending order.
            for (int j = 20 - 1; j >= 0; j--)
            {
                bool isCanDelete = true;
                for (int i = 0; i < 10; i++)
                {
                    Point p = new Point(i, j);
                    if (App.GameCanvas[p] == null)
                    {
                        isCanDelete = false;
                        break;
                    }
                }
                if (isCanDelete == false)
                    continue;
                else
                    lineList.Add(j);
            }
            //If no scores should be created directly record the line of elimination, then calculate scores 
            if (lineList.Count == 0)
            {
                //Open up other blocks 
                CreateBlockImmediately();
            }
            else
            {
                // blockDelN counts the cleared rows below the current one, and each kept row moves
                // down by that many. With rows 19 and 17 full, row 19 is cleared, row 18 moves to
                // 19, row 17 is cleared and row 16 moves to 18. Working bottom-up means each
                // target row has already been emptied.
                int blockDelN = 0;
                for (int j = 20 - 1; j >= 0; j--)
                {
                    if (lineList.Contains(j))
                    {
                        for (int i = 0; i < 10; i++)
                        {
                            Point p = new Point(i, j);
                            this.gameArea.Children.Remove(App.GameCanvas[p]);
                            App.GameCanvas[p] = null;
                        }
                        blockDelN++;
                    }
                    else
                    {
                        if (blockDelN == 0)
                            continue;
                        else
                        {
                            for (int i = 0; i < 10; i++)
                            {
                                Point p = new Point(i, j);
                                if (App.GameCanvas[p] == null)
                                    continue;
                                double blockNewY = j * 1.0 + blockDelN;
                                App.GameCanvas[p].SetValue(Canvas.TopProperty,
                                    blockNewY * App.GameCanvas[p].Height);
                                App.GameCanvas[new Point(p.X, blockNewY)] = App.GameCanvas[p];
                                App.GameCanvas[p] = null;
                            }
                        }
                    }
                }
                for (int i = 0; i < lineList.Count; i++)
                {
                    // The i-th cleared row is worth (i + 1) steps, so n rows give step × n(n+1)/2:
                    // three rows at 100 give 100 + 200 + 300 = 600.
                    totalScore += curScoreStep + (curScoreStep * i);
                }
                lbScore.Text = totalScore.ToString();
                // No advance once curTollGate reaches 8, so the level shown tops out at 9; at most
                // one level is gained per landing, even if the score passes several thresholds.
                if (curTollGate < tollGate.Length - 1)
                {
                    if (totalScore >= tollGate[curTollGate])
                    {
                        // Each level-up doubles the points per row and cuts 0.05 seconds from the
                        // tick interval.
                        curTollGate++;
                        curScoreStep *= 2;
                        lbTollGate.Text = (curTollGate + 1).ToString();
                        curFallStep -= fallSpeedupStep;
                        timer.Interval = TimeSpan.FromSeconds(curFallStep);
                    }
                }
                //Open up other blocks 
                CreateBlockImmediately();
            }
        }

        void GameOver() //Game Over 
        {
            btPause.IsEnabled = false;
            timer.Stop();
            // Show returns without waiting; the score is saved later in win_Closed.
            win.Show();
            btStart.IsEnabled = true;
            btClearRankingList.IsEnabled = true;
        }

        void win_Closed(object sender, EventArgs e)
        {
            InputNameWindow win = sender as InputNameWindow;
            //Put the user's points into a collection
            GamesMan gMan = new GamesMan();
            // Reading the name clears the box for the next game; totalScore still holds this
            // game's score because only Start resets it.
            gMan.Name = win.GamesManName;
            gMan.Score = totalScore;
            app.SaveRankingList(gMan);
            BindRankingList();
        }

        void BindRankingList()
        {
            // Swapping in a throwaway list first makes the list box re-read app.GameRankingList
            // after it changed.
            this.lbRankingList.ItemsSource = new List<GamesMan>();
            this.lbRankingList.ItemsSource = app.GameRankingList;
        }
    }
}
