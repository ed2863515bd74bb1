using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using Xunit;

//The board and the timers are static: one test at a time
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tetris.Tests
{
    public class GameTests
    {
        Plugin plugin = new Plugin();

        public GameTests()
        {
            plugin.Start();
        }

        App App
        {
            get { return (App)plugin.App; }
        }

        IEnumerable<string> RankingList()
        {
            return plugin.Find<ListBox>("lbRankingList").ItemsSource.Cast<GamesMan>().Select(man => man.Name + " " + man.Score);
        }

        [Fact]
        public void StartShowsAnEmptyGameAreaAndTheSavedRankingList()
        {
            App.ClearRankingList();
            App.SaveRankingList(new GamesMan { Name = "甲", Score = 300 });
            plugin.Start();

            Assert.True(plugin.Find<Button>("btStart").IsEnabled);
            Assert.False(plugin.Find<Button>("btPause").IsEnabled);
            Assert.Equal("1", plugin.Find<TextBlock>("lbTollGate").Text);
            Assert.Equal("0", plugin.Find<TextBlock>("lbScore").Text);
            Assert.Empty(plugin.Find<Canvas>("gameArea").Children);
            Assert.Equal(new[] { "甲 300" }, RankingList());
        }
    }
}
