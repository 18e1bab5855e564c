using System.Collections.Generic;
using GARRETRA.MiniGame.Maze.Class;
using UnityEngine;

namespace GARRETRA.MiniGame.Maze
{
    /// <summary>
    /// Places the level's goals on free cells of the field when the level is set, then, while the
    /// game's timer runs, brings each pickup and the moving obstacle onto the field every
    /// SpawnInterval seconds: power-ups on a free cell, space cats moving between two free cells
    /// and asteroids crossing the field from one side to the other.
    /// </summary>
    public class SpawnManager : MonoBehaviour
    {
        [SerializeField]
        private LevelGenerator _levelGenerator;

        /// <summary>
        /// Radius around a cell that must hold no collider (wall, pattern or item) for it to be
        /// free; a cell is tried this many times before the spot is used anyway.
        /// </summary>
        private const float FreeRadius = 1f;
        private const int Tries = 50;

        private readonly List<SpawnedItem> _items = new List<SpawnedItem>();
        private readonly List<float> _countDowns = new List<float>();
        private SpawnedItem _movingObstacle;

        public void SetSpawnables(LevelConfiguration configuration)
        {
            for (int i = 0; i < configuration.TargetItemCount; i++)
            {
                IntVector2 cell = FreeCell();
                GameObject goal = Instantiate(configuration.Goal, CellPosition(cell), Quaternion.identity);
                goal.GetComponent<GoalItem>().Coordinate = cell;
            }

            _movingObstacle = configuration.MovingObstacle;
            foreach (SpawnedItem item in new[] { configuration.Haste, configuration.Slow, configuration.Expand,
                configuration.Shrink, configuration.Bonus, configuration.MovingObstacle })
            {
                if (item != null && item.Prefab != null)
                {
                    _items.Add(item);
                    _countDowns.Add(item.SpawnInterval);
                }
            }
        }

        private void Update()
        {
            if (!MazeGameManager.Instance.GetTimerStatus())
            {
                return;
            }

            for (int i = 0; i < _items.Count; i++)
            {
                _countDowns[i] -= Time.deltaTime;
                if (_countDowns[i] <= 0f)
                {
                    _countDowns[i] = _items[i].SpawnInterval;
                    Spawn(_items[i]);
                }
            }
        }

        private void OnDestroy()
        {
            _levelGenerator = null;
            _movingObstacle = null;
        }

        private void Spawn(SpawnedItem item)
        {
            if (item == _movingObstacle)
            {
                // Crosses the field through its middle area, from a random point on one side to
                // the mirrored point on the other.
                float half = _levelGenerator.Width * 0.5f;
                float along = Random.Range(-half * 0.5f, half * 0.5f);
                bool horizontal = Random.Range(0, 2) == 0;
                Vector3 start = horizontal ? new Vector3(-half, along) : new Vector3(along, -half);
                Asteroid asteroid = Instantiate(item.Prefab, start, Quaternion.identity).GetComponent<Asteroid>();
                asteroid.StartPosition = start;
                asteroid.EndPosition = -start;
                return;
            }

            Vector3 position = CellPosition(FreeCell());
            GameObject spawned = Instantiate(item.Prefab, position, Quaternion.identity);
            SpaceCat cat = spawned.GetComponent<SpaceCat>();
            if (cat != null)
            {
                cat.StartPosition = position;
                cat.EndPosition = CellPosition(FreeCell());
            }
        }

        /// <summary>
        /// A random cell inside the boundary ring whose spot no collider covers.
        /// </summary>
        private IntVector2 FreeCell()
        {
            IntVector2 cell = new IntVector2();
            for (int i = 0; i < Tries; i++)
            {
                cell = new IntVector2(Random.Range(1, (int)_levelGenerator.Width - 1), Random.Range(1, (int)_levelGenerator.Height - 1));
                if (Physics2D.OverlapCircleAll(CellPosition(cell), FreeRadius).Length == 0)
                {
                    break;
                }
            }
            return cell;
        }

        /// <summary>
        /// The cell's center in the generator's space, as LevelGenerator places its walls.
        /// </summary>
        private Vector3 CellPosition(IntVector2 cell)
        {
            return _levelGenerator.transform.TransformPoint(new Vector3(
                cell.x - _levelGenerator.Width * 0.5f + 0.5f,
                cell.y - _levelGenerator.Height * 0.5f + 0.5f));
        }
    }
}
