/*
 * Holds the game's shared grid and keeps the players' ranking list as XML in the application's
 * isolated storage. Each get of GameRankingList reads the file anew. SaveRankingList reads the
 * saved list, adds the player, sorts it by score from highest down and writes the whole list back.
 * ClearRankingList writes an empty list in its place.
 */
using System.Collections.Generic;
using System.IO;
using System.IO.IsolatedStorage;
using System.Linq;
using System.Windows;
using System.Xml.Serialization;
using Tetris.Blocks;

namespace Tetris
{
    public partial class App : Application
    {
        //The grid of the game area: the fixed block in each cell, or null 
        public static Dictionary<Point, SingleBlock> GameCanvas = new Dictionary<Point, SingleBlock>();
        const string RankingListFile = "RankingList.xml";
        XmlSerializer serializer = new XmlSerializer(typeof(List<GamesMan>));

        public App()
        {
            this.Startup += this.Application_Startup;
            InitializeComponent();
        }

        private void Application_Startup(object sender, StartupEventArgs e)
        {
            this.RootVisual = new MainPage();
        }

        //The saved players, highest score first 
        public List<GamesMan> GameRankingList
        {
            get
            {
                using (IsolatedStorageFile store = IsolatedStorageFile.GetUserStoreForApplication())
                {
                    // Before any list has been saved there is no file, so the list is empty rather
                    // than an error.
                    if (!store.FileExists(RankingListFile))
                        return new List<GamesMan>();
                    using (IsolatedStorageFileStream stream = store.OpenFile(RankingListFile, FileMode.Open))
                    {
                        return (List<GamesMan>)serializer.Deserialize(stream);
                    }
                }
            }
        }

        public void SaveRankingList(GamesMan gMan)
        {
            List<GamesMan> rankingList = GameRankingList;
            rankingList.Add(gMan);
            // OrderByDescending is a stable sort, so a new player whose score equals a saved one
            // goes after it.
            WriteRankingList(rankingList.OrderByDescending(man => man.Score).ToList());
        }

        public void ClearRankingList()
        {
            WriteRankingList(new List<GamesMan>());
        }

        void WriteRankingList(List<GamesMan> rankingList)
        {
            // CreateFile replaces any file of that name, so the file holds only the list written
            // here.
            using (IsolatedStorageFile store = IsolatedStorageFile.GetUserStoreForApplication())
            using (IsolatedStorageFileStream stream = store.CreateFile(RankingListFile))
            {
                serializer.Serialize(stream, rankingList);
            }
        }
    }
}
