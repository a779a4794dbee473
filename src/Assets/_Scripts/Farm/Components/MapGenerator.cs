/*
 * Generates a block island of tile prefabs inside Bounds and can record every placed part for
 * saving. BuildAll runs a fixed pipeline: clear children, allocate the grid, stamp random
 * rectangular plateaus into a height map, put grass on each non-zero column top, lay water in
 * columns below GroundHeight, turn exposed grass into rock, paint dirt patches over grass, scatter
 * trees on grass, then instantiate one prefab per filled tile. Each step reads earlier results
 * through the shared values and heights arrays, so the order matters. The nav mesh is rebuilt half
 * a second later.
 */
namespace Fenvatec.Farm.Components
{
    using System.Collections;
    using System;
    using Codes.Elnevan.IntVectors;
    using UI;
    using UnityEngine;
	using UnityEngine.AI;
	using Random = UnityEngine.Random;

	public class MapGenerator : MonoBehaviour
	{
        [Header("WARNING!!!!")]
        public bool canSave;
        [Header("WARNING!!!!")]
        public NavMeshSurface navMeshSurface;
		[Header("Prefabs")]
		public GameObject Grass;
		public GameObject Dirt;
		public GameObject Rock;
		public GameObject Water;
		public GameObject Tree;

		[Header("Size")]
		public Vector3i Bounds;

		[Header("Params")]
		public int GroundHeight = 3;
		public Amount DirtDensity = Amount.Medium;
		public Amount TreeDensity = Amount.Medium;
		public Amount MountainDensity = Amount.Medium;
		public float TreeMinScale = 1f;
		public float TreeMaxScale = 1f;

		/// <summary>
		/// values is indexed [x, y, z] with each cell's tile type; heights is indexed [x, z] with
		/// each column's top y.
		/// </summary>
		private Tile[,,] values;
		private int[,] heights;
		private float[,] density;
        /// <summary>
        /// These counters are never reset, so names keep counting up across repeated BuildAll calls
        /// on the same component.
        /// </summary>
        private int treeIndex;
        private int blockIndex;

        public enum Amount { VeryLow, Low, Medium, High, VeryHigh }
		public enum Tile { None, Grass, Dirt, Rock, Water }

		/// <summary>
		/// Highest valid y index in the grid.
		/// </summary>
		public int MaxHeight { get { return Bounds.y - 1; } }

		public void BuildAll()
		{
			ClearAll();
			Prepare();
			GenHeightMap();
			GenGrass();
			GenWaterFloor();
			GenRockBorder();
			GenDirt();
			GenTrees();
			Build();

            //wait for async fuctions to happen then rebake the navmesh
            StartCoroutine(SetNavMesh());

        }

        public IEnumerator SetNavMesh()
        {
            // Scaled-time wait, so the bake does not happen while Time.timeScale is 0.
            yield return new WaitForSeconds(0.5f);
            navMeshSurface.BuildNavMesh();
        }

        private void Start()
        {
            // Replaces any inspector reference with this object's NavMeshSurface, or with null if
            // it has none.
            navMeshSurface = GetComponent<NavMeshSurface>();
        }

        public void ClearAll()
		{
			// Runs childCount times but always destroys child 0; DestroyImmediate removes it at
			// once, so the next child moves into index 0.
			for (int i = transform.childCount; i > 0; --i)
			{
				DestroyImmediate(transform.GetChild(0).gameObject);
			}
		}

		void Prepare()
		{
			values = new Tile[Bounds.x, Bounds.y, Bounds.z];

			heights = new int[Bounds.x, Bounds.z];
		}

		void GenHeightMap()
		{
			int[,] gens = new int[Bounds.x, Bounds.z];

			// Example: on a 40×40 map the plateau count is drawn from [80, 160) before the density
			// multiplier.
			int maxMounts      = (Bounds.x * Bounds.z) / 10;
			int mounts         = Random.Range((Bounds.x * Bounds.z) / 20, maxMounts);

			mounts             = AmountMultiplier(mounts, MountainDensity);

			for (int i = 0; i < mounts; i++)
			{
				int width = Random.Range(2, Bounds.x / 3);
				int depth = Random.Range(2, Bounds.z / 3);

				// Range(0, 4) yields 0–3, so half the plateaus sit at GroundHeight and the rest
				// get a height from GroundHeight to MaxHeight - 1.
				int height = Random.Range(0, 4) > 1 ? GroundHeight : Random.Range(GroundHeight, MaxHeight);

				int cursor_x = Random.Range(0, Bounds.x);
				int cursor_z = Random.Range(0, Bounds.z);

				for (int x = cursor_x; x < cursor_x + width; x++)
				{
					for (int z = cursor_z; z < cursor_z + depth; z++)
					{

						// Plateaus may overhang the edge; those cells are skipped. Later plateaus
						// overwrite earlier ones, and cells that no plateau touches stay at height
						// 0.
						if (OutOfBounds(x, 0, z)) { continue; }

						gens[x, z]  = height;
					}
				}
			}

			heights = gens;
		}

		void GenWaterFloor()
		{
			for (int x = 0; x < Bounds.x; x++)
			for (int z = 0; z < Bounds.z; z++)
			{
				if (heights[x, z] >= GroundHeight) { continue; }

				// Low edge columns are filled with water from y 0 to GroundHeight - 1. Low
				// interior columns get a single water tile at GroundHeight - 1, which can
				// overwrite grass placed at that height.
				if (x == 0 || x == Bounds.x - 1 || z == 0 || z == Bounds.z - 1)
				{
					for (int y = 0; y < GroundHeight; y++)
					{
						values[x, y, z] = Tile.Water;
					}
				}
				else
				{
					values[x, GroundHeight - 1, z] = Tile.Water;
				}
			}
		}

		void GenTrees()
		{
            // Tree attempts equal half the tile count times the density factor. Each attempt
            // places a tree only on a grass column top where Perlin noise exceeds 0.5, so trees
            // gather in noise blobs.
            int mult = Bounds.x * Bounds.z / 2;
			mult = AmountMultiplier(mult, TreeDensity);

			for (int i = 0; i < mult; i++)
			{
				int x = Random.Range(0, Bounds.x);
				int z = Random.Range(0, Bounds.z);

				float jit_x = x + Random.Range(-0.4f, 0.4f);
				float jit_z = z + Random.Range(-0.4f, 0.4f);

				float calc_height = heights[x, z] + 0.4f;

				float perlin = Mathf.PerlinNoise(jit_x * 0.1f, jit_z * 0.1f);
                

                if (values[x, heights[x, z], z] == Tile.Grass && perlin > 0.5f)
				{
					GameObject tree = Instantiate(Tree, new Vector3(jit_x, calc_height, jit_z), Quaternion.identity);

					// Keeps the generator's own rotation and randomises only the yaw.
					Vector3 rot = transform.eulerAngles;
					rot.y = Random.Range(0f, 360f);

					tree.transform.localScale = Vector3.one * Random.Range(TreeMinScale, TreeMaxScale);

					tree.transform.eulerAngles = rot;

					tree.transform.SetParent(transform);
                    tree.layer = LayerMask.NameToLayer("MAP");
                    tree.name = "Tree " + treeIndex;

                    if (canSave) {
                        MapSave.instance.mapPartsToSaveList.Add(new MapPartsToSave {
                        
                            positon = new Vector3(jit_x, calc_height, jit_z),
                            prefName = this.Tree.name,
                            newName = "Tree " + treeIndex
                        
                        });
                    }
                    treeIndex++;
				}
			}
		}

		void GenRockBorder()
		{
			for (int x = 0; x < Bounds.x; x++)
			for (int z = 0; z < Bounds.z; z++)
			{
				int  height = heights[x, z];

				// Only grass tops are tested. A column counts as enclosed only when all nine cells
				// of its 3×3 neighbourhood at its own height, itself included, are in bounds and
				// filled.
				if (values[x, height, z] != Tile.Grass) { continue; }

				int sides = 0;

				for (int i = x - 1; i <= x + 1; i++)
				for (int j = z - 1; j <= z + 1; j++)
				{
					if (OutOfBounds(i, height, j) || values[i, height, j] == Tile.None) { continue; }
					sides++;
				}

				if (sides >= 9) { continue; }

				// Edge columns turn to rock from y 0. Interior columns turn to rock from
				// GroundHeight up to their top, so those lower than GroundHeight keep their grass.
				if (x == 0 || x == Bounds.x - 1 || z == 0 || z == Bounds.z - 1)
				{
					for (int y = 0; y <= height; y++)
					{
						values[x, y, z] = Tile.Rock;
					}
				}
				else
				{
					for (int y = GroundHeight; y <= height; y++)
					{
						values[x, y, z] = Tile.Rock;
					}
				}
			}
		}

		void GenGrass()
		{
			for (int x = 0; x < Bounds.x; x++)
			for (int z = 0; z < Bounds.z; z++)
			{
				// Height-0 columns get no grass and hold at most water.
				if (heights[x, z] == 0) { continue; }

				values[x, heights[x, z], z] = Tile.Grass;
			}
		}

		void GenDirt()
		{
			// Example: on a 40×40 map the patch count is drawn from [13, 20) before the density
			// multiplier.
			int maxPatches      = (Bounds.x * Bounds.z) / 80;
			int patches         = Random.Range((Bounds.x * Bounds.z) / 120, maxPatches);

			patches             = AmountMultiplier(patches, DirtDensity);

			for (int i = 0; i < patches; i++)
			{
				// Below 15 tiles per axis the upper bound is at most 2, and Unity's int Range then
				// returns the minimum, 2.
				int width = Random.Range(2, Bounds.x / 5);
				int depth = Random.Range(2, Bounds.z / 5);

				int cursor_x = Random.Range(0, Bounds.x);
				int cursor_z = Random.Range(0, Bounds.z);

				for (int x = cursor_x; x < cursor_x + width; x++)
				{
					for (int z = cursor_z; z < cursor_z + depth; z++)
					{
						if (OutOfBounds(x, 0, z)) { continue; }

						int height = heights[x, z];

                        // Dirt replaces only grass, so rock borders and water stay.
                        if (values[x, height, z] != Tile.Grass) { continue; }

						values[x, height, z] = Tile.Dirt;
					}
				}
			}
		}

		void Build()
		{
			for (int x = 0; x < Bounds.x; x++)
			for (int z = 0; z < Bounds.z; z++)
			for (int y = 0; y < Bounds.y; y++)
			{
				if (values[x, y, z] == Tile.None) { continue; }

				GameObject block = Instantiate(EnumToObject(values[x, y, z]), new Vector3(x, y, z), Quaternion.identity);
				block.transform.SetParent(transform);

                    // These branches match on prefab names, so the prefabs must be named exactly
                    // Grass, Dirt, Rock and Water.
                    if (EnumToObject(values[x, y, z]).name == "Grass")
                    {
                            // Grass and dirt objects are named after the running blockIndex, so
                            // the saved entry and the scene object share that name.
                            block.name = ""+blockIndex;

                        // An empty Tiers array gives each grass Crop no stage models.
                        block.GetComponentInChildren<Crop>().Tiers = new Crop.Tier[0];
                        if (canSave) {
                            MapSave.instance.mapPartsToSaveList.Add(new MapPartsToSave {
                            
                                positon = block.transform.localPosition,
                                prefName = EnumToObject(values[x, y, z]).name,
                                newName = "" + blockIndex

                            });
                        }
                        blockIndex++;
                    }
                    if (EnumToObject(values[x, y, z]).name == "Dirt")
                    {
                        block.name = "" + blockIndex;
                        if (canSave) {
                            MapSave.instance.mapPartsToSaveList.Add(new MapPartsToSave {
                            
                                positon = block.transform.localPosition,
                                prefName = EnumToObject(values[x, y, z]).name,
                                newName = "" + blockIndex

                            });
                        }
                        blockIndex++;
                    }
                    if (EnumToObject(values[x, y, z]).name == "Rock" || EnumToObject(values[x, y, z]).name == "Water")
                    {
                        // Rock and water keep the prefab name minus the clone suffix, so many
                        // share one name, while blockIndex still advances.
                        block.name = block.name.Replace("(Clone)", "");

                        if (canSave) {
                            MapSave.instance.mapPartsToSaveList.Add(new MapPartsToSave {
                            
                                positon = block.transform.localPosition,
                                prefName = EnumToObject(values[x, y, z]).name,
                                newName = "" + block.name.Replace("(Clone)", "")

                            });
                        }
                        blockIndex++;
                    }
                    block.layer = LayerMask.NameToLayer("MAP");

                }
            if(canSave)
            MapSave.instance.SaveGeneratedMap();

        }

		int AmountMultiplier(int value, Amount amount)
		{
			switch (amount)
			{
				// Rounds after scaling; for example, 80 at VeryLow gives RoundToInt(26.4) = 26.
				case Amount.VeryLow:        return Mathf.RoundToInt(value * 0.33f);
				case Amount.Low:            return Mathf.RoundToInt(value * 0.66f);
				case Amount.Medium:         return Mathf.RoundToInt(value * 1); // Mutliplied just for readability
				case Amount.High:           return Mathf.RoundToInt(value * 2);
				case Amount.VeryHigh:       return Mathf.RoundToInt(value * 4);
				default:                    return value;
			}
		}

		GameObject EnumToObject(Tile tile)
		{
			switch (tile)
			{
				case Tile.Grass:    return Grass;
				case Tile.Dirt:     return Dirt;
				case Tile.Rock:     return Rock;
				case Tile.Water:    return Water;
				default:            return null;
			}
		}

		int[,] Flatten(float[,] heights)
		{
			int[,] flat = new int[Bounds.x, Bounds.z];

			for (int x = 0; x < Bounds.x; x++)
			for(int z = 0; z < Bounds.z; z++)
			{
				// Rounds each float height and clamps it to 0..MaxHeight.
				flat[x, z] = Mathf.Clamp(Mathf.RoundToInt(heights[x, z]), 0, MaxHeight);
			}

			return flat;
		}

		public bool OutOfBounds(int x, int y, int z)
		{
			return x < 0 || x >= Bounds.x || y < 0 || y >= Bounds.y || z < 0 || z >= Bounds.z;
		}
	}
}
