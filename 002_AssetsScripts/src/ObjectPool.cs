/*
 * Keeps reusable copies of a template GameObject and registers the pool by its object name in a
 * static lookup. Awake creates the pool's copies up front. getObject hands out an inactive copy,
 * which the caller then activates, and PoolableObject.remove deactivates a copy to return it to
 * the pool.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class ObjectPool : MonoBehaviour
{
	public GameObject m_object;
	public int m_pool_amount = 20;
	public Transform m_object_parent;
	public bool m_grows = true;

	public event Action<GameObject> OnCreate = delegate { };

	public IEnumerable<GameObject> Objects { get { return m_pool; } }

	private List<GameObject> m_pool;
	private int m_pool_pos;

	void Awake()
	{
		PoolManager<string>.registerPool(gameObject.name, this);
		m_pool = new List<GameObject>(m_pool_amount);
		// The template is deactivated so clones are created inactive and count as free; OnDestroy
		// reactivates it.
		m_object.SetActive(false);
		for(int i = 0; i < m_pool_amount; i++)
		{
			spawnObect();
		}
	}

	public GameObject getObject()
	{
		for(int i = 0; i < m_pool.Count; i++)
		{
			// Scans round-robin from the last handed-out slot: with 20 objects, position 18 and
			// slots 18, 19 and 0 in use, i = 3 gives slot 1.
			if(m_pool[(m_pool_pos+i) % m_pool.Count].activeInHierarchy == false)
			{
				m_pool_pos = (m_pool_pos + i) % m_pool.Count;
				return m_pool[m_pool_pos];
			}
		}
		if(m_grows)
			return spawnObect();
		else
			return null;
	}

	GameObject spawnObect()
	{
		GameObject ret = Instantiate(m_object);
		m_pool.Add(ret);
		if(m_object_parent != null)
		{
			ret.transform.SetParent(m_object_parent.transform, false);
		}
		OnCreate(ret);
		return ret;
	}

	protected void OnDestroy()
	{
		m_object.SetActive(true);
		PoolManager<string>.unregisterPool(gameObject.name);
	}
}

public static class PoolManager<T>
{	
	static Dictionary<T, ObjectPool> m_pools = new Dictionary<T, ObjectPool>();

	public static void registerPool(T t, ObjectPool pool)
	{
		// Dictionary.Add throws ArgumentException if a pool with the same key is already
		// registered.
		m_pools.Add(t, pool);
	}

	public static void unregisterPool(T t)
	{
		m_pools.Remove(t);
	}

	public static ObjectPool getPool(T t)
	{
		if(m_pools.ContainsKey(t))
			return m_pools[t];
		else
			return null;
	}
}


public class PoolableObject : MonoBehaviour
{
	protected bool m_awaking = true;
	protected Renderer[] m_renderers;

	protected virtual void Awake()
	{
		m_renderers = GetComponentsInChildren<Renderer>();
	}

	void OnEnable()
	{
		setup();
		// m_awaking is true during the first setup call after activation and false for every later
		// one.
		m_awaking = false;
	}

	public virtual void setup()
	{
	}

	protected virtual void Update()
	{
	}

	public bool isVisible()
	{
		foreach (Renderer r in m_renderers)
		{
			if(r.isVisible)
			{
				return true;
			}
		}
		return false;
	}

	public virtual void remove()
	{
		gameObject.SetActive(false);
	}
}
