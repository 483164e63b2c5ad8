/*
 * Moves a set of canvases and sprite, particle and mesh renderers onto one configured sorting
 * layer, raises their orders by a value the current scene reports for that layer, and registers
 * each object with the scene. Start works out one offset, adds it to each component's own
 * sortingOrder and records the result. OnDestroy unregisters every component under the layer it
 * currently has. With the fixed flag set, each component keeps its own layer and order and is only
 * registered.
 */
using UnityEngine;

namespace AS
{
	public class SortingLayerController : CommonBehaviour
	{
		//여러개의 SortingLayer 및 Order-in-Layer를 설정할 수 있음

		[SerializeField, Header("[현재 Layer와 Order를 유지]")]
		private bool _fixLayerAndOrder = false;

		[Header("[변경되는 Layer Object]")]
		public Canvas[]	 		 _canvas;
		[SerializeField] public SpriteRenderer[] 		 _spriteRenderer;
		[SerializeField] public ParticleSystemRenderer[] _particleSystemRenderer;
		[SerializeField] public MeshRenderer[] 			 _meshRenderer;

		[SerializeField]
		private string _sortingLayerName = "Forward";
		public string SortingLayerName
		{
			get { return _sortingLayerName; }
			set { _sortingLayerName = value; }
		}

		public bool FixLayerAndOrder
		{
			get { return _fixLayerAndOrder; }
		}

		void Start()
		{
			// This lookup happens once. In fixed mode each loop replaces the value per component,
			// so the configured name has no effect there.
			int layerID = SortingLayer.NameToID(_sortingLayerName);
			int order = 0;

			//현재 layerName 에서 최고 order 찾기
			if(!_fixLayerAndOrder)
			{
				SceneBase scene = GameManager.SceneCtr.GetScene<SceneBase>();
				if(scene)
				{
					// The reported value is an offset added to every component's own order, which
					// keeps the relative order inside the group. For example, a sprite at order 3
					// with 12 reported ends at 15. With no scene the offset stays 0.
					order = scene.GetMaxSortingOrder(layerID);
				}
			}

			for (int i = 0; i < _canvas.Length; ++i)
			{
				if (_fixLayerAndOrder)
				{
					layerID = _canvas[i].sortingLayerID;
				}

				GameObject go = _canvas[i].gameObject;
				int newOrder = _canvas[i].sortingOrder + order;
				_canvas[i].sortingLayerID = layerID;
				_canvas[i].sortingOrder = newOrder;

				// The scene gets the values just applied. OnDestroy removes entries using the
				// layer read back from each component, so it depends on that layer not changing
				// after Start.
				AddSortingLayerInfo(go, layerID, newOrder);
			}
			for (int i = 0; i < _spriteRenderer.Length; ++i)
			{
				if (_fixLayerAndOrder)
				{
					layerID = _spriteRenderer[i].sortingLayerID;
				}

				GameObject go = _spriteRenderer[i].gameObject;
				int newOrder = _spriteRenderer[i].sortingOrder + order;
				_spriteRenderer[i].sortingLayerID = layerID;
				_spriteRenderer[i].sortingOrder = newOrder;

				AddSortingLayerInfo(go, layerID, newOrder);
			}
			for (int i = 0; i < _particleSystemRenderer.Length; ++i)
			{
				if (_fixLayerAndOrder)
				{
					layerID = _particleSystemRenderer[i].sortingLayerID;
				}

				GameObject go = _particleSystemRenderer[i].gameObject;
				int newOrder = _particleSystemRenderer[i].sortingOrder + order;
				_particleSystemRenderer[i].sortingLayerID = layerID;
				_particleSystemRenderer[i].sortingOrder = newOrder;

				AddSortingLayerInfo(go, layerID, newOrder);
			}
			for (int i = 0; i < _meshRenderer.Length; ++i)
			{
				if (_fixLayerAndOrder)
				{
					layerID = _meshRenderer[i].sortingLayerID;
				}

				GameObject go = _meshRenderer[i].gameObject;
				int newOrder = _meshRenderer[i].sortingOrder + order;
				_meshRenderer[i].sortingLayerID = layerID;
				_meshRenderer[i].sortingOrder = newOrder;

				AddSortingLayerInfo(go, layerID, newOrder);
			}
		}

		void OnDestroy()
		{
			for (int i = 0; i < _canvas.Length; ++i)
			{
				RemoveSortingLayerInfo(_canvas[i].gameObject, _canvas[i].sortingLayerID);
			}
			for (int i = 0; i < _spriteRenderer.Length; ++i)
			{
				RemoveSortingLayerInfo(_spriteRenderer[i].gameObject, _spriteRenderer[i].sortingLayerID);
			}
			for (int i = 0; i < _particleSystemRenderer.Length; ++i)
			{
				RemoveSortingLayerInfo(_particleSystemRenderer[i].gameObject, _particleSystemRenderer[i].sortingLayerID);
			}
			for (int i = 0; i < _meshRenderer.Length; ++i)
			{
				RemoveSortingLayerInfo(_meshRenderer[i].gameObject, _meshRenderer[i].sortingLayerID);
			}
		}

		/// <summary>
		/// Add Sorting Order List in Current Scene
		/// </summary>
		void AddSortingLayerInfo(GameObject obj, int sortingLayerID, int sortingOrder)
		{
			// The scene is fetched on every call. When GetScene yields nothing, or a destroyed
			// object, the call is skipped without error.
			SceneBase scene = GameManager.SceneCtr.GetScene<SceneBase>();
			if (scene)
			{
				scene.AddSortingLayerAndOrder(obj, sortingLayerID, sortingOrder);
			}
		}

		/// <summary>
		/// Remove Sorting Order List in Current Scene
		/// </summary>
		void RemoveSortingLayerInfo(GameObject obj, int sortingLayerID)
		{
			SceneBase scene = GameManager.SceneCtr.GetScene<SceneBase>();
			if (scene)
			{
				scene.RemoveSortingLayerAndOrder(obj, sortingLayerID);
			}
		}
	}
}
