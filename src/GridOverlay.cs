/*
 * Draws a per-cell color overlay over a grid as one quad covering the grid's diamond footprint,
 * shaded by a material that samples a colors texture holding one pixel per cell. Awake builds the
 * colors texture, finding the Grid component on the same object, and Start builds the child
 * object, mesh and material only if that Grid was found. SetColor writes pixels and marks them
 * dirty, and LateUpdate uploads them to the GPU at most once per frame. GetColor and SetColor
 * create the texture themselves if it does not exist yet, and OnDestroy releases the mesh,
 * material and texture.
 */
using UnityEngine;


namespace LanvoRix
{
	public class GridOverlay: MonoBehaviour
	{
		public Texture2D tileTexture;
		protected Grid grid;
		protected GameObject overlayObject;
		protected Texture2D overlayColorsTexture;
		/// <summary>
		/// Set by SetColor and cleared in LateUpdate after the upload, so many SetColor calls in
		/// one frame cost a single Apply.
		/// </summary>
		protected bool overlayColorsChanged;
		protected MeshFilter overlayMeshFilter;
		protected MeshRenderer overlayMeshRenderer;
		protected Mesh overlayMesh;
		protected Shader overlayShader;
		protected Material overlayMaterial;


		#region Properties

		public static Color TransparentColor
		{
			get { return transparentColor; }
		}

		#endregion

		#region MonoBehaviour

		protected virtual void Awake()
		{
			InitializeColorsTexture();
		}

		protected virtual void Start()
		{
			// grid is only assigned by InitializeColorsTexture; when no Grid component exists, no
			// overlay object is built.
			if (grid == null)
			{
				return;
			}

			// Create object.
			overlayObject = new GameObject("Overlay");
			// Zero local position puts the mesh's vertex 0 at this object's origin.
			overlayObject.transform.parent = transform;
			overlayObject.transform.localPosition = Vector3.zero;
			overlayMeshFilter = overlayObject.AddComponent<MeshFilter>();
			overlayMeshRenderer = overlayObject.AddComponent<MeshRenderer>();

			// Create mesh.
			overlayMesh = CreateMesh(grid);
			overlayMeshFilter.sharedMesh = overlayMesh;

			// Create material & shader.
			overlayShader = CreateShader();
			overlayMaterial = CreateMaterial(overlayShader, grid, tileTexture, overlayColorsTexture);
			overlayMeshRenderer.material = overlayMaterial;
			overlayMeshRenderer.receiveShadows = false;
			overlayMeshRenderer.shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off;
		}

		protected virtual void LateUpdate()
		{
			if (overlayColorsChanged)
			{
				// No mipmaps, and the texture stays readable so GetPixel keeps working afterwards.
				overlayColorsTexture.Apply(false, false);
				overlayColorsChanged = false;
			}
		}

		protected virtual void OnDestroy()
		{
			// Meshes, materials and textures made with new are not released with the GameObject,
			// so they are destroyed explicitly.
			Destroy(overlayMesh);
			Destroy(overlayMaterial);
			Destroy(overlayColorsTexture);
		}

		#endregion


		public Color GetColor(GridIndex index)
		{
			// Creation is only attempted when the texture is missing; without a Grid the cell
			// reads as transparent.
			if (overlayColorsTexture == null && !InitializeColorsTexture())
			{
				return transparentColor;
			}
			return overlayColorsTexture.GetPixel(index.u, index.v);
		}

		public void SetColor(GridIndex index, Color color)
		{
			if (overlayColorsTexture == null && !InitializeColorsTexture())
			{
				return;
			}
			overlayColorsTexture.SetPixel(index.u, index.v, color);
			overlayColorsChanged = true;
		}


		#region Protected

		protected virtual Texture2D CreateColorsTexture(Grid grid)
		{
			// One pixel per cell; point filtering stops neighbouring cells' colors from blending
			// when sampled.
			Texture2D texture = new Texture2D(grid.Size.u, grid.Size.v, TextureFormat.RGBA32, false);
			texture.filterMode = FilterMode.Point;
			GridSize size = grid.Size;
			for (int v = 0; v < size.v; ++v)
			{
				for (int u = 0; u < size.u; ++u)
				{
					texture.SetPixel(u, v, transparentColor);
				}
			}
			// Uploads the all-transparent starting state.
			texture.Apply(false, false);
			return texture;
		}

		protected virtual Mesh CreateMesh(Grid grid)
		{
			Mesh mesh = new Mesh();
			// Moving along u goes right and down by half an element, along v left and down.
			// Example: size 4x2, element 4x2 gives (0,0), (8,-4), (4,-6), (-4,-2).
			Vector3[] vertices = new Vector3[4]
			{
				new Vector3(0, 0, 0),
				new Vector3(grid.Size.u * (grid.elementSize.x / 2), -grid.Size.u * (grid.elementSize.y / 2), 0),
				new Vector3((grid.Size.u - grid.Size.v) * (grid.elementSize.x / 2), -(grid.Size.u + grid.Size.v) * (grid.elementSize.y / 2), 0),
				new Vector3(-grid.Size.v * (grid.elementSize.x / 2), -grid.Size.v * (grid.elementSize.y / 2), 0)
			};
			// UV u runs from vertex 0 to vertex 1 and v from vertex 0 to vertex 3, matching the
			// grid axes used for the vertices.
			Vector2[] uv = new Vector2[4]
			{
				new Vector2(0, 0),
				new Vector2(1, 0),
				new Vector2(1, 1),
				new Vector2(0, 1)
			};
			// Two triangles, 0-1-2 and 2-3-0, forming the quad.
			int[] triangles = new int[6]
			{
				0, 1, 2,
				2, 3, 0
			};
			mesh.vertices = vertices;
			mesh.uv = uv;
			mesh.triangles = triangles;
			mesh.RecalculateNormals();
			return mesh;
		}

		protected virtual Shader CreateShader()
		{
			// Looked up by name at runtime, so the shader must be included in the build for Find
			// to return it.
			return Shader.Find("Engine/GridOverlay");
		}

		protected virtual Material CreateMaterial(Shader shader, Grid grid, Texture2D tileTexture, Texture2D colorsTexture)
		{
			Material material = new Material(shader);
			material.mainTexture = tileTexture;
			// These property names must match those declared by the shader.
			material.SetTexture("_ColorsTex", colorsTexture);
			material.SetFloat("_GridU", grid.Size.u);
			material.SetFloat("_GridV", grid.Size.v);
			return material;
		}

		#endregion

		#region Private

		/// <summary>
		/// Returns true when the texture exists or was just created, and false only when no Grid is
		/// on this same GameObject.
		/// </summary>
		private bool InitializeColorsTexture()
		{
			if (overlayColorsTexture == null)
			{
				if (grid == null)
				{
					grid = GetComponent<Grid>();
					if (grid == null)
					{
						Debug.LogError("GridOverlay could not find an attached Grid.");
						return false;
					}
				}
				overlayColorsTexture = CreateColorsTexture(grid);
			}
			return true;
		}

		/// <summary>
		/// Shared by all overlays; all channels zero, including alpha.
		/// </summary>
		private static Color transparentColor = new Color(0, 0, 0, 0);

		#endregion

	}

}
