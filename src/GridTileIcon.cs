/*
 * Shows one icon above a tile, chosen by priority from several keyed requests. Callers add or
 * replace a request with SetIcon and drop it with RemoveIcon; when the shown choice may change,
 * RefreshCurrentIcon picks the highest-priority entry, and if the prefab or action differs it
 * destroys the old icon object and instantiates the new prefab as a child. The new icon gets the
 * click action and sits on top of the tile's renderer bounds. Instance gets or adds the component,
 * and the icon follows the tile's hidden state through GridTile's OnGridTileHiddenChanged message.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace LanvoRix
{

	public class GridTileIcon: MonoBehaviour
	{
		#region Constants

		/// <summary>
		/// Higher priority wins; these are suggested levels, and any int is accepted.
		/// </summary>
		public const int HighestPriority = 1000;
		public const int HighPriority = 100;
		public const int NormalPriority = 0;
		public const int LowPriority = -100;
		public const int LowestPriority = -1000;

		#endregion


		/// <summary>
		/// The instantiated icon object, or null when nothing is shown.
		/// </summary>
		protected GameObject icon;

		private Renderer _renderer;

		protected class IconInfo
		{
			public string Key;
			public GameObject Prefab;
			public int Priority;
			public Clickable.ClickAction Action;
			
			public IconInfo(string key, GameObject prefab, int priority, Clickable.ClickAction action)
			{
				Key = key;
				Prefab = prefab;
				Priority = priority;
				Action = action;
			}
		}

		protected Dictionary<string, GridTileIcon.IconInfo> iconInfos = new Dictionary<string, IconInfo>();

		/// <summary>
		/// Entry being displayed; its prefab may be null, in which case no object exists.
		/// </summary>
		protected GridTileIcon.IconInfo currentIconInfo;


		public static GridTileIcon Instance(GameObject gameObject)
		{
			var instance = gameObject.GetComponent<GridTileIcon>();
			if (instance == null)
			{
				instance = gameObject.AddComponent<GridTileIcon>();
			}
			return instance;
		}

		public static GridTileIcon Instance(Component component)
		{
			return Instance(component.gameObject);
		}


		#region MonoBehaviour

		protected virtual void Awake()
		{
			_renderer = GetComponent<Renderer>();
		}

		protected virtual void Start()
		{
		}

		#endregion

		#region Public

		public virtual void SetIcon(string key, GameObject prefab, int priority)
		{
			SetIcon(key, prefab, priority, null);
		}

		public virtual void SetIcon(string key, GameObject prefab, int priority, Clickable.ClickAction action)
		{
			if (string.IsNullOrEmpty(key))
			{
				throw new ArgumentException("Key can't be null or empty.", "key");
			}

			bool changed = false;
			GridTileIcon.IconInfo iconInfo;
			if (iconInfos.TryGetValue(key, out iconInfo))
			{
				// Prefabs are compared by reference, so only a real change to prefab, priority or
				// action triggers work.
				if (!object.ReferenceEquals(prefab, iconInfo.Prefab) || priority != iconInfo.Priority || action != iconInfo.Action)
				{
					// Refresh when the edited entry is the displayed one or its new priority could
					// beat it. Entries are replaced, not mutated, so currentIconInfo still holds
					// the old object until the refresh.
					changed = (currentIconInfo == iconInfo || priority >= currentIconInfo.Priority);
					iconInfos[key] = new IconInfo(key, prefab, priority, action);
				}
			}
			else
			{
				iconInfo = new IconInfo(key, prefab, priority, action);
				iconInfos[key] = iconInfo;
				// A new entry with equal priority also triggers a refresh, though the tie is
				// settled by dictionary order there.
				if (currentIconInfo == null || priority >= currentIconInfo.Priority)
				{
					changed = true;
				}
			}
			if (changed)
			{
				RefreshCurrentIcon();
			}
		}

		public virtual void RemoveIcon(string key)
		{
			if (string.IsNullOrEmpty(key))
			{
				throw new ArgumentException("Key can't be null or empty.", "key");
			}

			// Removing an entry that is not displayed needs no refresh.
			if (iconInfos.Remove(key) && currentIconInfo != null && key.Equals(currentIconInfo.Key))
			{
				RefreshCurrentIcon();
			}
		}

		#endregion

		#region Protected

		protected virtual void RefreshCurrentIcon()
		{
			// Out of all the registered icon infos, find the one with the highest priority.
			GridTileIcon.IconInfo winner = null;
			foreach (GridTileIcon.IconInfo iconInfo in iconInfos.Values)
			{
				// Strict comparison keeps the earlier entry in dictionary enumeration on ties, and
				// a warning is logged.
				if (winner == null || iconInfo.Priority > winner.Priority)
				{
					winner = iconInfo;
				}
				else if (iconInfo.Priority == winner.Priority)
				{
					Debug.LogWarning("Multiple icons with the same priority are set on tile " + GetComponent<GridTile>());
				}
			}

			// The same winning entry means nothing to do.
			if (winner != currentIconInfo)
			{
				if (winner == null)
				{
					DestroyCurrentIcon();
				}
				// Destroy the current icon first if changing prefabs or actions because SetActive on parent doesn't process child activation until end of frame.
				// (There's a chance this could become a performance issue, but this is not likely to happen frequently.)
				else if (currentIconInfo == null && winner.Prefab != null || (currentIconInfo != null && (!object.ReferenceEquals(winner.Prefab, currentIconInfo.Prefab) || winner.Action != currentIconInfo.Action)))
				{
					DestroyCurrentIcon();

					// Instantiate new icon.
					if (winner.Prefab != null)
					{
						icon = UnityEngine.Object.Instantiate<GameObject>(winner.Prefab);
						icon.transform.parent = transform;
						if (winner.Action != null)
						{
							// The winner's action is subscribed to the icon's click event.
							Clickable.Instance(icon).OnClickEvent += winner.Action;
						}
						var gridTile = GetComponent<GridTile>();
						if (_renderer == null)
						{
							icon.transform.localPosition = Vector3.zero;
						}
						else
						{
							var bounds = _renderer.bounds;
							var iconPosition = bounds.center;
							// Icon is centred horizontally on the tile and placed at the top of
							// its bounds.
							iconPosition.y = bounds.max.y;
							if (gridTile != null)
							{
								var element = gridTile.element;
								if (element != null)
								{
									var grid = element.Grid;
									// Example: zNear 10, zFar 0, size 4x6 adds 10 / 10 * 0.5 = 0.5
									// to z.
									iconPosition.z += (grid.zNear - grid.zFar) / (grid.Size.u + grid.Size.v) * 0.5f;
								}
							}
							icon.transform.position = iconPosition;
						}
						// The hidden message only fires on change, so an icon created on an
						// already hidden tile must start disabled here.
						if (gridTile != null && gridTile.hidden)
						{
							var iconRenderer = icon.GetComponent<Renderer>();
							var iconCollider = icon.GetComponent<Collider2D>();
							if (iconRenderer != null)
							{
								iconRenderer.enabled = false;
							}
							if (iconCollider != null)
							{
								iconCollider.enabled = false;
							}
						}
					}
				}
				currentIconInfo = winner;
			}
		}

		protected virtual void DestroyCurrentIcon()
		{
			if (icon != null)
			{
				Destroy(icon);
				// Cleared at once because Destroy is deferred to the end of the frame.
				icon = null;
			}
		}

		protected virtual void OnGridTileHiddenChanged()
		{
			// Runs on GridTile's hidden message and expects a GridTile on this object.
			var visible = !GetComponent<GridTile>().hidden;
			if (icon != null)
			{
				var iconRenderer = icon.GetComponent<Renderer>();
				var iconCollider = icon.GetComponent<Collider2D>();
				if (iconRenderer != null)
				{
					iconRenderer.enabled = visible;
				}
				if (iconCollider != null)
				{
					iconCollider.enabled = visible;
				}
			}
		}

		#endregion
	}

}
