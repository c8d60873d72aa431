/*
 * Holds a chains grid as jagged arrays indexed by column and then row, whose cell values add up to
 * the live chain count, along with a display record that lists the grid points whose chains should
 * break.
 */
using System.Collections.Generic;
using Engine;

namespace Engine
{
    public class ChainLayout
    {
        public ChainLayout()
        {
            
        }
        
        /// <summary>
        /// Allocates Width columns of Height cells, all starting at 0.
        /// </summary>
        public ChainLayout(int width, int height)
        {
            Width = width;
            Height = height;
            Grid = new int[Width][];
            for(int i=0;i<Width;i++)
            {
                Grid[i]=new int[Height];
            }
        }
        
        public int Width { get; set; }

        public int Height { get; set; }

        public int[][] Grid { get; set; }

        public int TotalChainCount { get; set; }

        /// <summary>
        /// Copies the cell values into a newly allocated grid of the same size, so later changes to
        /// the copy leave this grid unchanged.
        /// </summary>
        public ChainLayout DeepCopy()
        {
            ChainLayout chainLayout = new ChainLayout(this.Width, this.Height);

            for (var x = 0; x < chainLayout.Width; ++x)
            {
                for (var y = 0; y < chainLayout.Height; ++y)
                {
                    chainLayout.Grid[x][y] = this.Grid[x][y];
                }
            }

            return chainLayout;
        }

        // calculate the current number of live chains.
        public int CurrentChainCount
        {
            // Adds up every cell, so one cell can count more than one chain; e.g. a 2x2 grid
            // holding 1, 0, 2, 1 returns 4. A layout built with the empty constructor has no grid
            // and returns 0.
            get
            {
                if (Grid == null || Width == 0 || Height == 0)
                {
                    return 0;
                }

                int count = 0;
                for (int i = 0; i < Width; ++i)
                {
                    for (int j = 0; j < Height; ++j)
                    {
                        count += Grid[i][j];
                    }
                }

                return count;
            }
        }
    }

    public class ChainsDisplayMechanic : DisplayMechanic
    {
        public List<Point2> ChainsToBreak = new List<Point2>();
        
        public ChainsDisplayMechanic()
        {
            
        }
    }
}
