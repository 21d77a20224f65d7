/*
 * Keeps inactive instances of one prefab as children of this object, hands them out and takes them
 * back. Initialize (run from Awake when m_AutoInit is set) or SetPoolData fills the queue through
 * PopulatePool, either at once or spread over frames. PoolTake moves an object from the queue into
 * m_TakenObjects and activates it, growing the pool when the queue is empty. PoolReturn reverses
 * that. OnObjectAdded fires for every instance created, including instances added when the pool
 * grows at runtime.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Sytavio.Module.Pooling
{
	public class ObjectPool : MonoBehaviour
	{
		public enum ExtensionMethod
		{
			Add,
			Double,
		}

		public event Action<GameObject> OnObjectAdded;

		[SerializeField] bool m_AutoInit = true;

		[SerializeField] GameObject m_PooledObject;
		[SerializeField] int       m_InitialCount;
		[SerializeField] ExtensionMethod m_ExtensionMethod;
		[SerializeField] int             m_ProgressiveInstantiationPerFrame;

		Queue<GameObject> m_Pool;
		List<GameObject>  m_TakenObjects;

		public IReadOnlyCollection<GameObject> Pool => m_Pool;

		void Awake()
		{
			if ( m_AutoInit )
			{
				Initialize();
			}
		}

		public void Initialize()
		{
			m_Pool = new Queue<GameObject>( m_InitialCount );
			m_TakenObjects = new List<GameObject>( 0 );

			StartCoroutine( PopulatePool() );
		}

		public void SetPoolData( GameObject pooledObject, int initialCount, ExtensionMethod extensionMethod = ExtensionMethod.Add )
		{
			m_PooledObject = pooledObject;
			m_InitialCount = initialCount;
			m_ExtensionMethod = extensionMethod;
			if ( m_Pool == null )
			{
				m_Pool = new Queue<GameObject>( m_InitialCount );
				m_TakenObjects = new List<GameObject>( 0 );
			}
			// Returns and destroys everything created under the old settings before the new prefab
			// is instantiated.
			HardClear();

			StartCoroutine( PopulatePool() );
		}

		IEnumerator PopulatePool()
		{
			// With 0 the loop never yields, so the whole pool is built inside the StartCoroutine
			// call.
			if ( m_ProgressiveInstantiationPerFrame == 0 )
			{
				for ( int i = 0; i < m_InitialCount; ++i )
				{
					AddToPool();
				}
			}
			else
			{
				for ( int i = 0; i < m_InitialCount; ++i )
				{
					AddToPool();
					// With a step of 3 and 7 objects, the coroutine yields after indexes 0, 3 and
					// 6. Filling therefore takes several frames, and PoolTake may grow the pool in
					// the meantime.
					if ( i % m_ProgressiveInstantiationPerFrame == 0 )
					{
						yield return null;
					}
				}
			}
		}

		void AddToPool()
		{
			var go = Instantiate( m_PooledObject, transform );
			go.SetActive( false );
			m_Pool.Enqueue( go );

			OnObjectAdded?.Invoke( go );
		}

		public int AvailableCount => m_Pool.Count;
		public int BusyCount => m_TakenObjects.Count;
		public int InitialCount => m_InitialCount;

		public GameObject PoolTake()
		{
			// Create a new instance if the pool is empty
			if ( m_Pool.Count == 0 )
			{
				Debug.LogWarning( "Instanciating at runtime, you might want to increase initial count" );
				switch ( m_ExtensionMethod )
				{
					case ExtensionMethod.Add:
						AddToPool();
						break;
					case ExtensionMethod.Double:
						// Double adds m_InitialCount more objects, at least one, so an initial
						// count of 0 still produces an object to take.
						for ( int i = 0; i < Mathf.Max( 1, m_InitialCount ); ++i )
						{
							AddToPool();
						}
						break;
				}
			}

			var item = m_Pool.Dequeue();
			item.SetActive( true );
			m_TakenObjects.Add( item );
			return item.gameObject;
		}

		public void PoolReturn( GameObject o )
		{
			m_TakenObjects.Remove( o );
			o.SetActive( false );
			m_Pool.Enqueue( o );
		}

		public void Clear()
		{
			// Walks backwards because PoolReturn removes each entry from m_TakenObjects.
			for ( int i = m_TakenObjects.Count - 1; i >= 0; --i )
			{
				PoolReturn( m_TakenObjects[i] );
			}
		}

		public void HardClear()
		{
			Clear();

			while ( m_Pool.Count > 0 )
			{
				Destroy( m_Pool.Dequeue() );
			}
		}
	}
}
