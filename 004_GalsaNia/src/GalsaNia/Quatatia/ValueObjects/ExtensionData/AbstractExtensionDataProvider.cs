/*
 * Base for objects that carry typed extension data in one list. Adding keeps at most one entry per
 * exact runtime type. Lookups match by assignability, so asking for a base type or an interface
 * returns the first compatible entry in insertion order.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace GalsaNia.Quatatia.ValueObjects.ExtensionData
{
	[Serializable]
	public abstract class AbstractExtensionDataProvider<TData> : IExtensionDataProvider where TData : IExtensionData
	{
		protected AbstractExtensionDataProvider()
		{
		}

		private readonly List<IExtensionData> _data = new List<IExtensionData>();

		/// <summary>
		/// Throws if an entry of exactly the same runtime type exists. An entry of a subclass or
		/// sibling type is still accepted.
		/// </summary>
		public virtual void AddExtensionData( TData data )
		{
			if ( !_data.Any( d => d.GetType() == data.GetType() ) )
				_data.Add( data );
			else
				throw new Exception( string.Format( "already added extension data of type: {0}", data.GetType() ) );
		}

		private bool DataTypeExists( TData data )
		{
			foreach ( var vo in _data )
			{
				if ( vo.GetType() == data.GetType() )
					return true;
			}
			return false;
		}

		public bool HasExtensionData<T>()
		{
			foreach ( var data in _data )
			{
				if( typeof ( T ).IsInstanceOfType( data ) )
					return true;
			}
			return false;
		}

		/// <summary>
		/// Returns default(T) when nothing matches, which is null for reference types. If entries A
		/// and B both implement IFoo, asking for IFoo returns whichever was added first.
		/// </summary>
		public T GetExtensionData<T>()
		{
			foreach ( var data in _data )
			{
				if ( typeof( T ).IsInstanceOfType( data ) )
					return (T)data;
			}
			return default(T);
		}
	}
}
