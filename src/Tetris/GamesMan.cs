/*
 * Name and score pair stored in the ranking list after a game.
 */
using System.Windows;

namespace Tetris
{
    public class GamesMan
    {
        public string Name { get; set; }
        public int Score { get; set; }
    }
}
