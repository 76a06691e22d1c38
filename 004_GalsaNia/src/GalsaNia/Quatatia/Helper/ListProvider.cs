/*
 * Binds a sequence of data items to a pool of view components under a layout group, one item per
 * index. The pool starts with the group's existing children that carry the component and grows
 * from the prefab on demand. Each update passes every component and its item to whichever of the
 * two delegates are set.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace GalsaNia.Quatatia.Helper
{
	public class ListProvider<TType, Comp> where Comp : Component
	{
		ListConfig _config;
		public delegate void UpdateViewModel(Comp comp, TType data);
		public UpdateViewModel UpdateDelegate;
		
		public delegate void UpdateIndexViewModel(Comp comp, TType data, int index);
		public UpdateIndexViewModel UpdateWithIndexDelegate;
		
		List<Comp> _viewModels;
		
		public ListProvider(ListConfig config)
		{
			_config = config;
			_viewModels = new List<Comp>();
			// Children without the component are skipped; the rest bind to items in child order.
			foreach (Transform child in config.LayoutGroup.transform)
			{
				Comp comp = child.gameObject.GetComponent<Comp>();
				if (comp != null)
				{
					_viewModels.Add(comp);
				}
			}
		}

		public IEnumerable<Comp> DataProvider
		{
			get { return _viewModels; }
		}

		public void UpdateData(IEnumerable<TType> datas)
		{
			int dataCount = datas.Count();
			int componentCount = _viewModels.Count;
			// Covers the larger side: with 3 components and 5 items, 2 are instantiated; with 5
			// and 2, indexes 2 to 4 get default(TType).
			int totalCount = Mathf.Max(dataCount, componentCount);
			
			TType[] dataArray = datas.ToArray();

			for (int i = 0; i < totalCount; i++)
			{
				Comp comp = null;
				if (i < componentCount)
				{
					comp = _viewModels[i];
				}
				else
				{
					GameObject go = GameObject.Instantiate(_config.Prefab);
					go.transform.SetParent(_config.LayoutGroup.transform, false);
					comp = go.GetComponent<Comp>();
					
					_viewModels.Add(comp);
				}
				
				TType data = default(TType);
				if (i < dataCount)
				{
					data = dataArray[i];
				}
				
				if (UpdateDelegate != null)
				{
					UpdateDelegate(comp, data);
				}
				
				if (UpdateWithIndexDelegate != null)
				{
					UpdateWithIndexDelegate(comp, data, i);
				}
			}
		}
	
		public IEnumerable<Comp> Components
		{
			get
			{
				foreach (Comp comp in _viewModels)
				{
					yield return comp;
				}
			}
		} 
	}
}
