/*
 * Tiles this object's sprite when the scene starts: Start checks the settings, clones the whole
 * object across a grid, removes scripts from each clone, and then parents all clones under the
 * original.
 */
using System;
using System.Collections;
using UnityEngine;

namespace LanvoRix
{
	public class WaterTiler : MonoBehaviour
	{
		public bool reverseX;
		public bool reverseY;
		public int tilesX = 1;
		public int tilesY = 1;

		public bool doNotCopyScripts = true;

		void Start()
		{
			if (tilesX < 1 || tilesY < 1)
				throw new ArgumentException("Number of tiles must be at least 1", tilesX < 1 ? "tilesX" : "tilesY");

			var renderer = GetComponent<SpriteRenderer>();
			if (renderer == null)
				throw new InvalidOperationException("Can't tile this game object because it has no SpriteRenderer.");

			var sprite = renderer.sprite;
			if (sprite == null)
				throw new InvalidOperationException("Can't tile this game object because its SpriteRenderer has no sprite.");

			var gameObject = this.gameObject;

			var originalName = gameObject.name;
			var scriptIndex = Array.IndexOf(GetComponents(typeof(Component)), this);
			var allClones = new ArrayList();
			var position = gameObject.transform.position;

			// Negating the step for reverseX or reverseY lays clones out leftward or downward
			// instead.
			float sizeX = 580;
			if (reverseX) sizeX = -sizeX;
			float sizeY = 580;
			if (reverseY) sizeY = -sizeY;

			for (var y = 0; y < tilesY; y++)
			{
				// Cell (0,0) is the original; cells with y below x/2, by integer division, are
				// skipped, so column 4 starts at row 2.
				for (var x = 0; x < tilesX; x++)
				{
					if (x == 0 && y == 0) continue;

					// We don't want to double paint every floor tile
					if (y < (x / 2)) continue;

					// Each column also shifts down 279, so cell (2,1) sits 1160 right and 580 -
					// 558 = 22 up.
					var clone = (GameObject)Instantiate(gameObject, new Vector3(position.x + x * sizeX, position.y + y * sizeY - ( 279 * x ), position.z), Quaternion.identity);

					if (doNotCopyScripts)
					{
						foreach (var script in clone.GetComponents<MonoBehaviour>())
							Destroy(script);
					}
					else
					{
						var componentsWithScripts = clone.GetComponents(typeof(Component));
						// Relies on the clone listing its components in the original's order, so
						// this index finds the copied tiler.
						Destroy(componentsWithScripts[scriptIndex]);
					}
					clone.name = string.Format("{0} ({1}, {2})", originalName, x, y);
					allClones.Add(clone);
				}
			}
			// Parenting waits until all clones exist, because Instantiate copies children and
			// would otherwise copy earlier clones too.
			foreach (GameObject clone in allClones)
			{
				clone.transform.parent = gameObject.transform;
			}
		}


	}
}
