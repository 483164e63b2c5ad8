/*
 * Wraps an AssetBundle handed in at construction in a public field.
 */
using UnityEngine;
using UnityEngine.Networking;

namespace AS
{
	public class	LoadedAssetBundle
	{
		public AssetBundle	_assetBundle;

		public LoadedAssetBundle(AssetBundle assetBundle)
		{
			_assetBundle = assetBundle;
		}
	}

}
