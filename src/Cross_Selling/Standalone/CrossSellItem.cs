/*
 * Holds one cross-sell game entry parsed by CrossSellLoader: its store data, a weight factor and
 * lazily loaded textures whose setters raise IconLoaded or ImageLoaded. Opening the store and
 * checking installation both go back through the owning loader.
 */
using System;
using System.Collections.Generic;
using IXBERO.Cloud.Boomlagoon.JSON;
using IXBERO.Storage;
using IXBERO.Storage.Web;
using UnityEngine;


namespace CrossSelling
{
	[System.Obsolete]
	public class CrossSellItem
	{
		public string ApplicationId;
		public string PackageName;
		public string Link;
		public string IconUrl;
		public string Name;
		public bool Active;
		public int Factor;

		private Texture2D _imageTexture;
		private CrossSellLoader _crossSell;
		private Texture2D _iconTexture;

		/// <summary>
		/// -1 means not yet checked; 1 and 0 cache the loader's answer so the platform is asked at
		/// most once.
		/// </summary>
		int installed = -1;

		public CrossSellItem(CrossSellLoader crossSell, string AppId, string URLScheme, string link, string icon, string name, string factor)
		{
			_crossSell = crossSell;
			ApplicationId = AppId;
			PackageName = URLScheme;
			Link = link;
			IconUrl = icon;
			Name = name;
			Active = true;
			// A factor that fails to convert, such as "abc", logs a warning and falls back to 1;
			// "3" gives 3.
			try
			{
				Factor = Convert.ToInt32(factor);
			}
			catch (Exception) 
			{
				Debug.LogWarning("Invalid XSellItem Factor passed: " + factor);
				Factor = 1;
			}
		}

		public Texture2D ImageTexture
		{
			get 
			{ 
				return _imageTexture; 
			}
			set 
			{ 
				_imageTexture = value; 
				// Raised on every assignment, including null, after the field is updated so
				// handlers read the new texture.
				if (ImageLoaded != null) 
					ImageLoaded(this, EventArgs.Empty); 
			}
		}

		public Texture2D IconTexture
		{
			get 
			{ 
				return _iconTexture; 
			}
			set 
			{ 
				_iconTexture = value; 
				if (IconLoaded != null) 
					IconLoaded(this, EventArgs.Empty); 
			}
		}

		public event EventHandler IconLoaded;

		public event EventHandler ImageLoaded;

		public void OpenAppStore(string campaign)
		{
			_crossSell.OpenInStore(ApplicationId, Link, _crossSell.Referrer(campaign));
		}

		public bool Installed
		{
			get {
				if(installed<0)
				{
					if(_crossSell.IsAppInstalled(PackageName)) 
					{
						installed = 1;
					}
					else
					{
						installed = 0;
					}
				}
				return installed != 0;
			}
		}

		public bool IsSelf
		{
			// Both ids are lower-cased first, so "App.One" matches "app.one".
			get { return _crossSell.ThisApplicationId.ToLower() == this.ApplicationId.ToLower();}
		}
	}

	[System.Obsolete]
	public class CrossSellLoadingEventArgs : EventArgs
	{
		public CrossSellLoadingEventArgs(List<CrossSellItem> items)
		{
			Items = items;
		}

		public List<CrossSellItem> Items;
	}

}
