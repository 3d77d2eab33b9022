/*
 * Holds the battlefield as an m-by-n grid of Building references, where a building covering
 * several tiles is stored in each cell it covers, and maps grid cells to pixel positions on a 1600
 * by 900 area. The constructor seeds one master grave and a set of graves with random gold and
 * vampire contents through addBuildingToTheMap. That method checks bounds, asks BuildingFactory
 * for the building and marks its square of cells. GetCoords searches for a free square for a new
 * building, switching its scan direction on each call, and removeBuilding clears every cell that
 * refers to a given building.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Rise_of_the_Sava_Savanovic.Sprite;

namespace Rise_of_the_Sava_Savanovic
{
    public enum BuildingType
    {
        Grave,
        Chapel,
        Church,
        MasterGrave
    }
    public class Map 
    {
        private Game1 game;
        /// <summary>
        /// Indexed [row, column]; a cell is null when empty, and one building object fills a
        /// tileN-by-tileN square of cells.
        /// </summary>
        public Building[,] buildings;
        public int m;
        public int n;
        /// <summary>
        /// Defaults give 24 rows and 16 columns, which the later pixel math turns into cells of 100
        /// by 37.5 pixels.
        /// </summary>
        public Map(Game1 game, int rows=24, int colls=16)
        {
            this.game = game;
            this.m = rows; //24
            this.n = colls; //16
            buildings = new Building[m, n];
            for (int i = 0; i < m; i++)
                for (int j = 0; j < n; j++)
                    buildings[i, j] = null;

            // Each seeded grave holds 10 to 19 gold (Next(10) + 10) and 1 or 2 vampires (Next(2) +
            // 1); the master grave holds neither.
            Random random = new Random();
            addBuildingToTheMap(1, 1, BuildingType.MasterGrave, 100, 5, 3,0,0);
            addBuildingToTheMap(1, 5, BuildingType.Grave, 20, 5, 5, random.Next(10) + 10, random.Next(2) + 1);
            addBuildingToTheMap(4, 13, BuildingType.Grave, 20, 5, 5, random.Next(10) + 10, random.Next(2) + 1);
            addBuildingToTheMap(5, 6, BuildingType.Grave, 20, 5, 5, random.Next(10) + 10, random.Next(2) + 1);
            addBuildingToTheMap(4, 10, BuildingType.Grave, 20, 5, 5, random.Next(10) + 10, random.Next(2) + 1);
            addBuildingToTheMap(8, 2, BuildingType.Grave, 20, 5, 5, random.Next(10) + 10, random.Next(2) + 1);
            addBuildingToTheMap(10, 7, BuildingType.Grave, 20, 5, 5, random.Next(10) + 10, random.Next(2) + 1);
            addBuildingToTheMap(13, 3, BuildingType.Grave, 20, 5, 5, random.Next(10) + 10, random.Next(2) + 1);
            addBuildingToTheMap(11, 13, BuildingType.Grave, 20, 5, 5, random.Next(10) + 10, random.Next(2) + 1);
            addBuildingToTheMap(13, 1, BuildingType.Grave, 20, 5, 5, random.Next(10) + 10, random.Next(2) + 1);
            addBuildingToTheMap(19, 1, BuildingType.Grave, 20, 5, 5, random.Next(10) + 10, random.Next(2) + 1);
            addBuildingToTheMap(19, 5, BuildingType.Grave, 20, 5, 5, random.Next(10) + 10, random.Next(2) + 1);
            addBuildingToTheMap(18, 10, BuildingType.Grave, 20, 5, 5, random.Next(10) + 10, random.Next(2) + 1);
            addBuildingToTheMap(18, 13, BuildingType.Grave, 20, 5, 5, random.Next(10) + 10, random.Next(2) + 1);
            addBuildingToTheMap(16, 8, BuildingType.Grave, 20, 5, 5, random.Next(10) + 10, random.Next(2) + 1);
            addBuildingToTheMap(16, 8, BuildingType.Grave, 20, 5, 5, random.Next(10) + 10, random.Next(2) + 1);
            addBuildingToTheMap(11, 5, BuildingType.Grave, 20, 5, 5, random.Next(10) + 10, random.Next(2) + 1);
            addBuildingToTheMap(4, 13, BuildingType.Grave, 20, 5, 5, random.Next(10) + 10, random.Next(2) + 1);
            addBuildingToTheMap(6, 8, BuildingType.Grave, 20, 5, 5, random.Next(10) + 10, random.Next(2) + 1);



        }
        /// <summary>
        /// Places a building with its top-left cell at row x, column y and returns it, or returns
        /// null without creating anything when its square would run past the grid.
        /// </summary>
        public Building addBuildingToTheMap(int x, int y, BuildingType type, int maxHealth, int maxVampires, int maxMinions,float goldInside=0,float vampiresInside=0)
        {
            var tileN = NumTiles(type);
            // Cell size in pixels; x is the row and so sets the vertical position, y the
            // horizontal one, so a building at row 1, column 5 is drawn at (500, 37.5).
            float width = 1600 / (float)this.n;
            float height = 900 / (float)this.m;

            // A 2-tile grave at row 22 fits, since 22 + 2 = 24 is not above 24, while one at row
            // 23 is rejected; only the far edges are tested.
            if (x+tileN>m || y+tileN>n)
                return null;

            var building = BuildingFactory.CreateBuilding(
                game,
                new Vector2(y * width, x * height),
                type, maxHealth, maxVampires, maxMinions, goldInside, vampiresInside
                );
            // Every covered cell gets the same reference, which is what lets removeBuilding clear
            // the whole footprint by reference; whatever those cells held before is replaced.
            for (int i = 0; i < tileN; i++)
            {
                for (int j= 0; j< tileN; j++)
                    buildings[x+i, y+j] = building;
            }

            return building;
        }
        /// <summary>
        /// Side length in cells of a building's square footprint: 3 for chapels, churches and the
        /// master grave, and 2 for graves and any other value.
        /// </summary>
        private int NumTiles(BuildingType type)
        {
            switch (type)
            {
                case BuildingType.Chapel:
                    return 3;
                case BuildingType.Church:
                    return 3;
                case BuildingType.Grave:
                    return 2;
                case BuildingType.MasterGrave:
                    return 3;
            }
            return 2;
        }
        /// <summary>
        /// Toggled on each GetCoords call to switch between the two scan orders.
        /// </summary>
        private bool flipflop;
        /// <summary>
        /// Returns a free origin as Point(row, column), matching the x and y of
        /// addBuildingToTheMap. The tested square is one cell larger than the building, so a
        /// building placed at the returned origin leaves at least one free row below it and one
        /// free column to its right.
        /// </summary>
        public Point GetCoords(BuildingType type)
        {
            var tileN = NumTiles(type) + 1;
            flipflop = !flipflop;
            // This branch walks columns in the outer loop, taking the leftmost free spot and
            // scanning top to bottom; the other branch walks rows first and takes the topmost free
            // spot.
            if (flipflop)
            {
                for (int j = 0; j <= n - tileN; j++)
                {
                    // Origins are limited to rows 0 to m-8 (0 to 16 with 24 rows), so the bottom
                    // rows never receive a placed building; this also keeps i + k inside the grid.
                    for (int i = 0; i < m-7; i++)
                    {
                        bool freePlace = true;
                        for (int k = 0; k < tileN; k++)
                        {
                            for (int l = 0; l < tileN; l++)
                                freePlace = freePlace && buildings[i + k, j + l] == null;
                        }

                        if (freePlace)
                            return new Point(i, j);
                    }
                }
            }
            else
            {
                for (int i = 0; i < m - 7; i++)
                {
                    for (int j = 0; j <= n - tileN; j++)
                    {
                        bool freePlace = true;
                        for (int k = 0; k < tileN; k++)
                        {
                            for (int l = 0; l < tileN; l++)
                                freePlace = freePlace && buildings[i + k, j + l] == null;
                        }

                        if (freePlace)
                            return new Point(i, j);
                    }
                }
            }

            // Reached only when neither scan finds a free square.
            throw new System.Exception();
        }
        /// <summary>
        /// Compares by reference across the whole grid, so every cell of a multi-tile building is
        /// cleared in one call.
        /// </summary>
        public void removeBuilding(Building B)
        {
            for (int i = 0; i < m; i++)
                for (int j = 0; j < n; j++)
                    if (buildings[i,j] == B)
                        buildings[i,j] = null;
        }
    }
}
