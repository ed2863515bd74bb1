/*
 * Plays Tetris end to end through the Plugin class: each test starts a fresh app, clicks buttons,
 * presses keys and lets time pass, then checks the game area, labels and ranking list. Helpers
 * read a block's cell from its Canvas Left and Top at 20 pixels a cell. They also place fixed
 * blocks straight into App.GameCanvas and the game area, so a test can build a board without
 * playing it. Falling tells the moving block from fixed ones by whether the grid holds it, and
 * FixedCells also checks that each grid key matches where its block is drawn.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Tetris.Blocks;
using Xunit;

//The board and the timers are static: one test at a time
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tetris.Tests
{
    public class GameTests
    {
        /// <summary>
        /// xUnit creates a new instance of this class for each test, so each test gets its own
        /// Plugin and, through the constructor, a freshly started app.
        /// </summary>
        Plugin plugin = new Plugin();

        public GameTests()
        {
            //A new plug-in instance starts with a new board too
            App.GameCanvas.Clear();
            plugin.Start();
        }

        App App
        {
            get { return (App)plugin.App; }
        }

        Canvas GameArea
        {
            get { return plugin.Find<Canvas>("gameArea"); }
        }

        string Score
        {
            get { return plugin.Find<TextBlock>("lbScore").Text; }
        }

        string TollGate
        {
            get { return plugin.Find<TextBlock>("lbTollGate").Text; }
        }

        IEnumerable<string> RankingList()
        {
            // Gives each row of the shown ranking list as the name, a space and the score.
            return plugin.Find<ListBox>("lbRankingList").ItemsSource.Cast<GamesMan>().Select(man => man.Name + " " + man.Score);
        }

        void Press(Key key, int times = 1)
        {
            for (int i = 0; i < times; i++)
                plugin.Key(key);
        }

        //Fixes a block in a cell, the way the game does when a block stops
        void Fix(int x, int y)
        {
            SingleBlock block = new SingleBlock();
            // Fix multiplies by the block's own size and Position divides by 20, so the two agree
            // only while a SingleBlock is 20 pixels wide and high.
            block.SetValue(Canvas.LeftProperty, x * block.Width);
            block.SetValue(Canvas.TopProperty, y * block.Height);
            App.GameCanvas[new Point(x, y)] = block;
            GameArea.Children.Add(block);
        }

        void FillRow(int y, params int[] gaps)
        {
            // Ten columns, 0 to 9, with each x listed in gaps left empty; FillRow(19, 9) fills x 0
            // to 8 of the bottom row, and FillRow(1) fills all of row 1.
            for (int x = 0; x < 10; x++)
            {
                if (!gaps.Contains(x))
                    Fix(x, y);
            }
        }

        static Point Position(UIElement block)
        {
            // Left 60 and Top 380, for example, give the cell (3, 19).
            return new Point((double)block.GetValue(Canvas.LeftProperty) / 20, (double)block.GetValue(Canvas.TopProperty) / 20);
        }

        static Point[] Sorted(IEnumerable<Point> cells)
        {
            // Ordering by row and then column lets two sets of cells be compared with Assert.Equal
            // whatever order they were gathered in.
            return cells.OrderBy(cell => cell.Y).ThenBy(cell => cell.X).ToArray();
        }

        //"x,y x,y ..."
        static Point[] Cells(string cells)
        {
            return Sorted(cells.Split(' ').Select(cell => cell.Split(','))
                .Select(xy => new Point(double.Parse(xy[0]), double.Parse(xy[1]))));
        }

        //Where the moving block stands in the game area
        Point[] Falling()
        {
            // Every child of the game area that is not a value in the grid counts as part of the
            // moving block; the cast needs every child to be a SingleBlock.
            return Sorted(GameArea.Children.Where(block => !App.GameCanvas.ContainsValue((SingleBlock)block)).Select(Position));
        }

        //The cells of the grid that hold a block, each shown where the grid has it
        Point[] FixedCells()
        {
            // A cell can stay in the grid with a null value, as after a start, so only cells
            // holding a block count.
            List<KeyValuePair<Point, SingleBlock>> cells = App.GameCanvas.Where(cell => cell.Value != null).ToList();
            // Moving rows down must change both the key and the block's Canvas position, or this
            // fails.
            Assert.All(cells, cell => Assert.Equal(cell.Key, Position(cell.Value)));
            return Sorted(cells.Select(cell => cell.Key));
        }

        [Fact]
        public void StartShowsAnEmptyGameAreaAndTheSavedRankingList()
        {
            App.ClearRankingList();
            App.SaveRankingList(new GamesMan { Name = "甲", Score = 300 });
            // The list is saved before this Start, so the page loaded anew must read it back from
            // isolated storage.
            plugin.Start();

            Assert.True(plugin.Find<Button>("btStart").IsEnabled);
            Assert.False(plugin.Find<Button>("btPause").IsEnabled);
            Assert.Equal("1", TollGate);
            Assert.Equal("0", Score);
            Assert.Empty(GameArea.Children);
            Assert.Equal(new[] { "甲 300" }, RankingList());
        }

        [Fact]
        public void StartingAGameClearsTheGridAndShowsTheBlockAndTheNext()
        {
            Fix(0, 19);
            plugin.Click("btStart");

            // The block fixed at 0,19 before the game no longer stands in any grid cell.
            Assert.All(App.GameCanvas.Values, Assert.Null);
            Assert.Equal(Cells("3,0 4,0 5,0 6,0"), Falling());
            // Only the moving block's four cells remain, so the block fixed before the start has
            // left the game area too.
            Assert.Equal(4, GameArea.Children.Count);
            Assert.Equal(4, plugin.Find<Canvas>("previewArea").Children.Count);
            Assert.Equal("1", TollGate);
            Assert.Equal("0", Score);
            Assert.True(plugin.Find<Button>("btPause").IsEnabled);
            Assert.False(plugin.Find<Button>("btStart").IsEnabled);
            Assert.False(plugin.Find<Button>("btClearRankingList").IsEnabled);
        }

        [Fact]
        public void TheBlockFallsARowATickAndStaysWhenItStops()
        {
            plugin.Click("btStart");
            List<UIElement> next = plugin.Find<Canvas>("previewArea").Children.ToList();

            // At level 1 the block falls a row every 0.5 s, so after 0.4 s it has not moved and
            // after 0.5 s it is on row 1.
            plugin.Wait(0.4);
            Assert.Equal(Cells("3,0 4,0 5,0 6,0"), Falling());
            plugin.Wait(0.1);
            Assert.Equal(Cells("3,1 4,1 5,1 6,1"), Falling());
            // 9 s more is 18 more ticks, 9.5 s in all, taking it from row 1 to row 19, the bottom.
            plugin.Wait(9);
            Assert.Equal(Cells("3,19 4,19 5,19 6,19"), Falling());
            // The next tick finds no row below, so the block is fixed in the grid where it stands.
            plugin.Wait(0.5);
            Assert.Equal(Cells("3,19 4,19 5,19 6,19"), FixedCells());
            // The blocks that were in the preview now follow the four fixed ones in the game area
            // as the new moving block.
            Assert.Equal(next, GameArea.Children.Skip(4));
        }

        [Fact]
        public void KeysMoveAndTurnTheBlockUntilAWallOrAFixedBlockStopsIt()
        {
            plugin.Click("btStart");
            Fix(3, 2);
            // Turned upright, the line would take column 3, rows 0 to 3, over the block fixed at
            // 3,2, so it stays as it is.
            Press(Key.Up);
            Assert.Equal(Cells("3,0 4,0 5,0 6,0"), Falling());
            // Only three of the four presses move it, from columns 3–6 to 6–9; the fourth would
            // put a cell past column 9.
            Press(Key.Right, 4);
            Assert.Equal(Cells("6,0 7,0 8,0 9,0"), Falling());
            // Upright, the line takes the column of its leftmost cell, 6.
            Press(Key.Up);
            Assert.Equal(Cells("6,0 6,1 6,2 6,3"), Falling());
            // Three presses reach column 9 and the fourth is refused; the turn there is refused
            // too, so the line stays upright in column 9.
            Press(Key.Right, 4);
            Press(Key.Up);
            Assert.Equal(Cells("9,0 9,1 9,2 9,3"), Falling());
            // The block at 8,1 is beside the line's second cell, so moving left is refused.
            Fix(8, 1);
            Press(Key.Left);
            Assert.Equal(Cells("9,0 9,1 9,2 9,3"), Falling());
            // One Down press moves the line two rows, past 8,1, so the next Left is allowed.
            Press(Key.Down);
            Assert.Equal(Cells("9,2 9,3 9,4 9,5"), Falling());
            Press(Key.Left);
            Assert.Equal(Cells("8,2 8,3 8,4 8,5"), Falling());
            // Space drops the line as far as it can go; column 8 is empty below it, so it ends on
            // rows 16 to 19.
            Press(Key.Space);
            Assert.Equal(Cells("8,16 8,17 8,18 8,19"), Falling());
        }

        [Theory]
        [InlineData(typeof(LineBlock), "0,0 0,1 0,2 0,3")]
        [InlineData(typeof(LRightAngleBlock), "-1,-1 -1,0 0,0 1,0")]
        [InlineData(typeof(RRightAngleBlock), "-1,0 0,0 1,0 -1,1")]
        [InlineData(typeof(LZBlock), "0,-1 0,0 1,0 1,1")]
        [InlineData(typeof(RZBlock), "0,-1 -1,0 0,0 -1,1")]
        [InlineData(typeof(SquareBlock), "0,0 1,0 0,1 1,1")]
        [InlineData(typeof(TBlock), "0,-1 0,0 1,0 0,1")]
        public void EachShapeTurns(Type shape, string turned)
        {
            plugin.Click("btStart");
            BlockGeometry geometry = (BlockGeometry)Activator.CreateInstance(shape);
            geometry.Move(new Point(4, 5), false);
            geometry.Rotation();
            Assert.Equal(Cells(turned), Sorted(geometry.Blocks.Select(block => block.AbsolutePosition)));
        }

        [Fact]
        public void FourRowsGiveAThousandPointsAndTheNextLevel()
        {
            plugin.Click("btStart");
            // Upright in column 3, then six steps right put the line in column 9, over the gap
            // left in rows 16 to 19.
            Press(Key.Up);
            Press(Key.Right, 6);
            for (int y = 16; y < 20; y++)
                FillRow(y, 9);
            Press(Key.Space);
            // The drop lands the line in the gap, and the next tick fixes it and clears the four
            // rows at once.
            plugin.Wait(0.5);
            Assert.Equal("1000", Score);
            Assert.Equal("2", TollGate);
            Assert.Empty(FixedCells());

            //At level 2 a block falls a row in 0.45 s, and a row gives 200 points
            Point[] falling = Falling();
            plugin.Wait(0.45);
            Assert.Equal(falling.Select(cell => new Point(cell.X, cell.Y + 1)), Falling());
            Press(Key.Space);
            plugin.Wait(0.45);
            // The full row counts once the next dropped block is fixed: 1000 plus 200 at level 2
            // gives 1200.
            for (int x = 0; x < 10; x++)
            {
                if (App.GameCanvas[new Point(x, 19)] == null)
                    Fix(x, 19);
            }
            Press(Key.Space);
            plugin.Wait(0.45);
            Assert.Equal("1200", Score);
        }

        [Fact]
        public void RowsClearedApartMoveEachRowAboveDownByTheRowsClearedBelowIt()
        {
            plugin.Click("btStart");
            Press(Key.Up);
            Press(Key.Right, 6);
            FillRow(19, 9);
            FillRow(17, 9);
            Fix(0, 18);
            Fix(1, 16);
            // The line drops into column 9 rows 16 to 19, completing rows 17 and 19, which give
            // 300 together.
            Press(Key.Space);
            plugin.Wait(0.5);
            Assert.Equal("300", Score);
            // Row 18 has one cleared row below it and moves to 19, while row 16 has two and moves
            // to 18. The four fixed cells and the new moving block's four make 8 children.
            Assert.Equal(Cells("1,18 9,18 0,19 9,19"), FixedCells());
            Assert.Equal(8, GameArea.Children.Count);
        }

        [Fact]
        public void PauseStopsTheGameAndRestartBeginsANewOne()
        {
            // A key before any game has begun must change nothing and raise no error.
            Press(Key.Left);
            plugin.Click("btStart");
            // Row 19 is left open in columns 3 to 6, where the first line drops to complete it for
            // 100 points.
            FillRow(19, 3, 4, 5, 6);
            Press(Key.Space);
            plugin.Wait(0.5);
            Assert.Equal("100", Score);

            Point[] falling = Falling();
            plugin.Click("btPause");
            Assert.Equal("继续", plugin.Find<Button>("btPause").Content);
            Assert.Equal("重新开始", plugin.Find<Button>("btStart").Content);
            plugin.Wait(2);
            // While paused, neither the time that passes nor the keys move the block.
            Press(Key.Left);
            Press(Key.Space);
            Assert.Equal(falling, Falling());

            plugin.Click("btPause");
            Assert.Equal("暂停", plugin.Find<Button>("btPause").Content);
            Assert.False(plugin.Find<Button>("btStart").IsEnabled);
            plugin.Wait(0.5);
            // Resumed, the block falls again a row each 0.5 s.
            Assert.Equal(falling.Select(cell => new Point(cell.X, cell.Y + 1)), Falling());

            plugin.Click("btPause");
            // Pausing enables the start button, and clicking it then begins a new game at score 0
            // with a new first block.
            plugin.Click("btStart");
            Assert.Equal("开始", plugin.Find<Button>("btStart").Content);
            Assert.Equal("0", Score);
            Assert.Equal(Cells("3,0 4,0 5,0 6,0"), Falling());
        }

        [Fact]
        public void GameOverPutsTheNameAndScoreInTheRankingListHighestFirst()
        {
            // The ranking file in isolated storage outlives each test's app, so it is emptied
            // first.
            App.ClearRankingList();
            plugin.Click("btStart");
            // A full row 1 right under the new block at row 0 leaves it no room to fall, so the
            // next tick ends the game.
            FillRow(1);
            plugin.Wait(0.5);
            Assert.Contains("=== 游戏结束 ===", plugin.Show());
            Assert.False(plugin.Find<Button>("btPause").IsEnabled);
            Assert.True(plugin.Find<Button>("btClearRankingList").IsEnabled);
            plugin.Type("tbName", "甲");
            // Type gave the name box the focus, so Enter goes to it and confirms the name.
            Press(Key.Enter);
            Assert.Equal(new[] { "甲 0" }, RankingList());

            plugin.Click("btStart");
            FillRow(19, 3, 4, 5, 6);
            Press(Key.Space);
            plugin.Wait(0.5);
            FillRow(1);
            plugin.Wait(0.5);
            plugin.Type("tbName", "乙");
            plugin.Click("OKButton");
            Assert.Equal(new[] { "乙 100", "甲 0" }, RankingList());

            // A fresh start reads the list back from isolated storage, so both entries, highest
            // first, outlive the app.
            plugin.Start();
            Assert.Equal(new[] { "乙 100", "甲 0" }, RankingList());
        }

        [Fact]
        public void ClearingTheRankingListKeepsItEmpty()
        {
            // The list is not cleared first, so it may also hold entries left by other tests; the
            // clear must remove them all.
            App.SaveRankingList(new GamesMan { Name = "甲", Score = 100 });
            plugin.Start();
            plugin.Click("btClearRankingList");
            Assert.Empty(RankingList());

            // Starting again shows that the empty list was written to the file and not only shown
            // on the page.
            plugin.Start();
            Assert.Empty(RankingList());
        }
    }
}
